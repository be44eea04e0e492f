using UnityEngine;

/// <summary>
/// アクショングループボタンクラス
/// </summary>
[AddComponentMenu( "ST Framework (EZ)/Controls/Button Group Button" )]
public class STEZ_ButtonGroupButton : STEZ_Button, STEZ_IController {

	//======================================================================
	//	private 変数宣言
	//======================================================================
	private STEZ_ButtonAction mCaller;			//!< コール用ボタン


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// コール用ボタンを取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>コール用ボタン</returns>
	public STEZ_ButtonAction GetCaller() {
		return mCaller;
	}

	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iButton">ボタンアクション</param>
	/// <returns>正常に実行終了ならTrue、そうでなければFalse</returns>
	/// <see cref="ST.EZ.STEZ_IController.OnButtonPressed()">ボタン押下時</see>
	public bool OnButtonPressed( STEZ_ButtonAction iButton ) {
		// The caller is saved and restored so that nested groups each see the right caller.
		// OnPressed then reports this button to its own controller.
		STEZ_ButtonAction lTmp = mCaller;
		mCaller = iButton;
		bool lResult = OnPressed();
		mCaller = lTmp;
		return lResult;
	}


	//======================================================================
	//	Unity メソッド
	//======================================================================
	/// <summary>
	/// 起動処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Awake()">Awake</see>
	protected override void Awake() {
		base.Awake();
		// Starts empty; a caller is only set during OnButtonPressed.
		mCaller = null;
	}

}
