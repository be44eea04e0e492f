/// <summary>
/// ページング音インターフェイス
/// </summary>
public interface STEZ_IPagingSound {

	/// <summary>
	/// ページが変わった時に再生するSEを取得
	/// </summary>
	/// <returns>SE番号</returns>
	int GetPagingSE();

}
