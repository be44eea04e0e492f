/// <summary>
/// サーバーから取得したステージの挑戦記録.
/// </summary>
public class StageInfo
{
	public int ID;
	public int SucceedCount;				// 自分の成功回数
	public int FailureCount;				// 自分の失敗回数
	public int WorldSucceedCount;			// 全体の成功回数
	public int WorldFailureCount;			// 全体の失敗回数
}
