using UnityEngine;

/// <summary>
/// ダイアログクラス
/// </summary>
[AddComponentMenu( "ST Framework (EZ)/Controllers/Dialog" )]
public class STEZ_Dialog : STEZ_Menu {

	//======================================================================
	//	public 定義宣言
	//======================================================================
	public const int RESULT_NONE = -1;
	public enum Button { OK, CANCEL, NO, YES }	//!< 結果（Buttons の添字）

	//======================================================================
	//	private 定義宣言
	//======================================================================
	private const string MESSAGE_ON_DIALOG_FINISH = "OnDialogFinish";


	//======================================================================
	//	public 変数宣言
	//======================================================================
	public SpriteText Message;		//!< メッセージ
	public Transform[] Buttons;		//!< ボタン
	public Transform[] Locator_1;	//!< ボタンロケーター１
	public Transform[] Locator_2;	//!< ボタンロケーター２
	public Transform[] Locator_3;	//!< ボタンロケーター３


	//======================================================================
	//	private 変数宣言
	//======================================================================
	private Button[] mButtons;		//!< 使用するボタン
	private Button mResult;			//!< 実行結果


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// 実行結果を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>実行結果</returns>
	public Button GetResult() {
		return mResult;
	}

	/// <summary>
	/// ダイアログを構築
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iMessage">メッセージ</param>
	/// <param name="iButtons">表示するボタン</param>
	/// <returns>成功したならTrue、そうでなければFalse</returns>
	public bool SetUp( string iMessage, params Button[] iButtons ) {
		// Refused while the dialog is already booted.
		if( IsBoot() ) {
			return false;
		}
		Message.Text = iMessage;
		mButtons = iButtons;
		Transform[] lLocators = null;
		// Only 1 to 3 buttons are supported. Any other count returns false, but the message and
		// button list have already been replaced by then.
		switch( iButtons.Length ) {
			case 1:	lLocators = Locator_1;	break;
			case 2:	lLocators = Locator_2;	break;
			case 3:	lLocators = Locator_3;	break;
		}
		if( lLocators == null ) {
			return false;
		}
		for( int lno = 0; lno < lLocators.Length; lno++ ) {
			// Each Button value is used as an index into Buttons. The locator count must not
			// exceed the number of buttons passed in.
			Transform lButton = Buttons[(int)mButtons[lno]];
			// The scale is saved because reparenting changes localScale to keep the world scale.
			Vector3 lScale = lButton.localScale;
			lButton.parent = lLocators[lno];
			lButton.localPosition = Vector3.zero;
			lButton.localRotation = Quaternion.identity;
			lButton.localScale = lScale;
		}

		return true;
	}

	/// <summary>
	/// ダイアログ起動
	/// </summary>
	/// <remarks>
	/// 起動前に、<see cref="ST.EZ.SetUp()">SetUp</see> メソッドで表示するボタンを決定してください
	/// </remarks>
	/// <exception cref="">なし</exception>
	/// <param name="iResumeObject">復帰オブジェクト</param>
	/// <see cref="ST.EZ.STEZ_Menu.Boot()">起動</see>
	public override void Boot( GameObject iResumeObject ) {
		// The result defaults to CANCEL, so a close with no press reports CANCEL.
		mResult = Button.CANCEL;
		base.Boot( iResumeObject );
	}

	/// <summary>
	/// メニュー導入完了時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iResumeObject">復帰オブジェクト</param>
	/// <see cref="ST.EZ.STEZ_Menu.BringIn()">導入完了時</see>
	protected override void BringIn( GameObject iResumeObject ) {
		base.BringIn( iResumeObject );
		// Only the buttons listed in SetUp are shown; all others are hidden.
		for( int lno = 0; lno < Buttons.Length; lno++ ) {
			bool lActive = false;
			if( mButtons != null ) {
				foreach( int lIndex in mButtons ) {
					if( lIndex == lno ) {
						lActive = true;
						break;
					}
				}
			}
			if( Buttons[lno] != null ) {
				Buttons[lno].gameObject.SetActive( lActive );
			}
		}
	}

	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iButton">ボタンアクション</param>
	/// <returns>正常に実行終了ならTrue、そうでなければFalse</returns>
	/// <see cref="ST.EZ.STEZ_Contoller.OnButtonPressed()">ボタン押下時</see>
	public override bool OnButtonPressed( STEZ_ButtonAction iButton ) {
		for( int lno = 0; lno < Buttons.Length; lno++ ) {
			if( Buttons[lno] == null ) {
				continue;
			}
			// Buttons are matched by object name, so names in Buttons must be unique.
			if( iButton.name == Buttons[lno].name ) {
				mResult = (Button)lno;
				Terminate();
				return true;
			}
		}
		// Presses that match no dialog button go to the normal controller dispatch.
		return base.OnButtonPressed( iButton );
	}

	/// <summary>
	/// 退転終了時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="ST.EZ.STEZ_Menu.OnTerminateFinish()">退転終了時</see>
	protected override void OnTerminateFinish() {
		base.OnTerminateFinish();
		// The finish message is sent only after the base termination has completed.
		CallbackMessage( MESSAGE_ON_DIALOG_FINISH );
	}

	/// <summary>
	/// 起動処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Awake()">Awake</see>
	protected override void Awake() {
		base.Awake();
		mButtons = null;
		mResult = Button.CANCEL;
	}
}
