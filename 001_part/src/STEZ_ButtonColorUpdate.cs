using UnityEngine;

/// <summary>
/// ボタン色更新クラス
/// </summary>
#if UNITY_EDITOR
[ExecuteInEditMode]
#endif // UNITY_EDITOR
[RequireComponent( typeof( UIButton ) )]
[AddComponentMenu( "ST Framework (EZ)/Utitlities/Button Color Update" )]
public class STEZ_ButtonColorUpdate : MonoBehaviour {

	//======================================================================
	//	Unity メソッド
	//======================================================================
	/// <summary>
	/// 更新
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Update()">Update</see>
	void Update() {
		UIButton lButton = GetComponent<UIButton>();
		lButton.SetColor( lButton.color );
    }
	
}
