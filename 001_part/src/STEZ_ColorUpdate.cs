using UnityEngine;

/// <summary>
/// 色更新クラス
/// </summary>
#if UNITY_EDITOR
[ExecuteInEditMode]
#endif // UNITY_EDITOR
[RequireComponent( typeof( STEZ_Color ) )]
[AddComponentMenu( "ST Framework (EZ)/Utitlities/Color Update" )]
public class STEZ_ColorUpdate : MonoBehaviour {


	/// <summary>
	/// 更新モード
	/// </summary>
	public enum UpdateMode {
		NONE,	//!< 更新なし
		FULL,	//!< ARGB値を設定
		RGB,	//!< Color.aは無視し、現在のAlpha値を使用する
		ALPHA,	//!< A値を設定
		RED,	//!< R値を設定
		GREEN,	//!< G値を設定
		BLUE,	//!< B値を設定
	}

	//======================================================================
	//	public 変数宣言
	//======================================================================
	public STEZ_ColorUpdate.UpdateMode Mode;	//!< 更新モード
	public Color Value = Color.white;			//!< カラー値


	/// <summary>
	/// 更新処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Update()">Update</see>
	void Update() {
		STEZ_Color lColor = GetComponent<STEZ_Color>();
		switch( Mode ) {
			case UpdateMode.FULL:	lColor.SetColor( Value );			break;
			case UpdateMode.RGB:	lColor.SetRGB( Value );				break;
			case UpdateMode.ALPHA:	lColor.SetAlpha( Value.a );			break;
			case UpdateMode.RED:	lColor.SetRed( Value.r );			break;
			case UpdateMode.GREEN:	lColor.SetGreen( Value.g );			break;
			case UpdateMode.BLUE:	lColor.SetBlue( Value.b );			break;
		}
	}

}
