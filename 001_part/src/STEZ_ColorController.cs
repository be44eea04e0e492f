using UnityEngine;

/// <summary>
/// 色コントローラー
/// </summary>
#if UNITY_EDITOR
[ExecuteInEditMode]
#endif // UNITY_EDITOR
[AddComponentMenu( "ST Framework (EZ)/Utitlities/Color Controller" )]
public class STEZ_ColorController : MonoBehaviour {

	//======================================================================
	//	public 変数宣言
	//======================================================================
	public int Hierarchy;									//!< 階層数(0 - 無限)
	public Color Color = new Color( 1.0f, 1.0f, 1.0f );		//!< カラー値


	//======================================================================
	//	Unity メソッド
	//======================================================================
	/// <summary>
	/// 最後更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.LateUpdate()">LateUpdate</see>
	void LateUpdate() {
		UpdateChildren( transform, 0 );
	}


	//======================================================================
	//	private メソッド
	//======================================================================
	/// <summary>
	/// 子オブジェクトを更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iTransform">対象のトランスフォーム</param>
	/// <param name="iHierarchy">現在の階層数</param>
	private void UpdateChildren( Transform iTransform, int iHierarchy ) {
		
		if( iTransform == null ) {
			return;
		}

		UIButton lButton = iTransform.GetComponent<UIButton>();
		if( lButton != null ) {
			lButton.SetColor( Color );
		}
		
		iHierarchy++;

		if( Hierarchy == 0 || iHierarchy < Hierarchy ) {
			foreach( Transform lChild in iTransform ) {
				UpdateChildren( lChild, iHierarchy );
			}
		}
	}
	
}
