using UnityEngine;

/// <summary>
/// 色反映クラス
/// </summary>
[AddComponentMenu( "ST Framework (EZ)/Utitlities/Color Reflector" )]
public class STEZ_ColorReflector : MonoBehaviour {

	//======================================================================
	//	public 変数宣言
	//======================================================================
	public bool IsShared;		//!< 共通マテリアルの使用


	//======================================================================
	//	private 変数宣言
	//======================================================================
	private Renderer mRenderer;	//!< レンダラー


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// カラー値を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iColor">カラー値</param>
	public void SetColor( Color iColor ) {
		// material gives this renderer its own copy. sharedMaterial changes every renderer that
		// uses the material.
		if( mRenderer == null ) {
			mRenderer = GetComponent<Renderer>();
		}
		Material lMaterial = IsShared ? mRenderer.sharedMaterial : mRenderer.material;
		lMaterial.color = iColor;
	}

	/// <summary>
	/// カラー値を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>カラー値を返却</returns>
	public Color GetColor() {
		Material lMaterial = IsShared ? mRenderer.sharedMaterial : mRenderer.material;
		return lMaterial.color;
	}


	//======================================================================
	//	Unity メソッド
	//======================================================================
	/// <summary>
	/// 起動処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Awake()">Awake</see>
	void Awake() {
		// GetColor needs this, so it must not be called before Awake.
		mRenderer = GetComponent<Renderer>();
	}
}
