using UnityEngine;


/// <summary>
/// モーションが特化するボタンクラス
/// </summary>
[RequireComponent( typeof( UIButton ) )]
[AddComponentMenu( "ST Framework (EZ)/Controls/Button" )]
public class STEZ_Button : STEZ_ButtonAction {

	//======================================================================
	//	public 変数宣言
	//======================================================================
	public const float HOLD_SECONDS = 1.0f / 15.0f;		//!< 押下状態の時間
	/// <summary>
	/// Shrink takes 1/15 s and the return takes 1/30 s. The states divide by these to get a
	/// per-second speed, so neither may be zero.
	/// </summary>
	public const float USUALLY_SECONDS = 1.0f / 30.0f;	//!< 通常状態の時間


	//======================================================================
	//	public 変数宣言
	//======================================================================
	public static readonly Vector3 HOLD_SCALE = new Vector3( 0.8f, 0.8f, 1.0f );			//!< 押下時の拡縮値
	public static readonly Color HOLD_COLOR = Color.white;									//!< 押下時の色
	public static readonly Vector3 USUALLY_SCALE = new Vector3( 1.0f, 1.0f, 1.0f );			//!< 通常時の拡縮値
	public static readonly Color USUALLY_COLOR = Color.gray;								//!< 通常時の色
	public static readonly Vector3 DISABLE_SCALE = new Vector3( 1.0f, 1.0f, 1.0f );			//!< 使用不可時の拡縮値
	public static readonly Color DISABLE_COLOR = new Color( 0.25f, 0.25f, 0.25f, 1.0f );	//!< 使用不可時の色


	//======================================================================
	//	public 変数宣言
	//======================================================================
	public bool IsAutoFeedback;		//!< 自動フィードバック可否
	public bool IsDisableColor;		//!< カラー使用不可
	public bool IsRepeat;			//!< 長押しリピート可否
	public float RepeatStartSeconds;//!< 長押しからリピート開始までの時間


	//======================================================================
	//	private 変数宣言
	//======================================================================
	private UIButton mButton;		//!< ボタン
	private BoxCollider mCollider;  //!< コライダー
	private System.DateTime mPress;	//!< 押下日時
	private bool mIsRepeat;			//!< リピート長押し可否
	private bool mIsRepeatStart;	//!< リピート長押しが開始したか


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <remarks>
	/// コードで初期化を行っている為、ボタンを作成者自信が派生して独自の初期化を行う必要がある
	/// </remarks>
	/// <exception cref="">なし</exception>
	/// <see cref="ST.EZ.ButtonAction.SetUp()">ボタンアクション初期化</see>
	public override void SetUp() {

		base.SetUp();

		// Guards against SetUp being called before Awake has cached the button.
		if( mButton == null ) {
			mButton = GetComponent<UIButton>();
		}
		// インスペクター上でイベントを設定できない為、ボタンクラスに
		// コードで自アクションを通知するように記述する
		mButton.scriptWithMethodToInvoke = this;		// 通知するクラス
		mButton.methodToInvoke = "OnPressed";			// クラス内のメソッド名
	}

	/// <summary>
	/// 使用可否を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iEnable">使用可</param>
	public void SetEnable( bool iEnable ) {
		if( mButton != null ) {
			// 使用可能なエリア
			mButton.controlIsEnabled = iEnable;
		}
	}

	/// <summary>
	/// 使用可否を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>使用可能ならTrue、そうでなければFalse</returns>
	public bool IsEnable() {
		return mButton != null ? mButton.controlIsEnabled : false;
	}

	/// <summary>
	/// 操作可否を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iEnable">操作可</param>
	public void SetControl( bool iEnable ) {
		Collider lCollider = GetCollider();
		if( lCollider == null ) {
			return;
		}
		lCollider.enabled = iEnable;
	}

	/// <summary>
	/// 操作可否を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>操作可能ならTrue、そうでなければFalse</returns>
	public bool IsControl() {
		// Unlike SetControl, this has no null check and needs a BoxCollider on the object.
		return GetCollider().enabled;
	}

	/// <summary>
	/// 非表示設定
	/// </summary>
	/// <param name="iIsHide">非表示</param>
	public void SetHide( bool iIsHide ) {
		mButton.Hide( iIsHide );
	}

	/// <summary>
	/// 非表示か
	/// </summary>
	/// <returns>非表示ならTrue、そうでなければFalse</returns>
	public bool IsHidden() {
		return mButton.IsHidden();
	}

	/// <summary>
	/// 押下日時を設定
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iTime">日時</param>
	public void SetPress( System.DateTime iTime ) {

		// While a repeat is running, later presses keep the first press time, so the repeat is not
		// restarted.
		if( mIsRepeatStart ) {
			return;
		}

		// 押下開始日時を設定
		mPress = iTime;
		// リピート長押し初期化
		mIsRepeat = IsRepeat;
		mIsRepeatStart = false;
	}

	/// <summary>
	/// リピート長押しの時間を取得
	/// </summary>
	/// <returns>リピート長押しの時間</returns>
	public float GetRepeatSeconds() {

		if( ! mIsRepeatStart ) {
			return 0.0f;
		}

		// Counts time since the repeat began, not since the press. Example: pressed 1.5 s ago with
		// a 0.5 s start gives 1.0.
		return Mathf.Max( (float)( System.DateTime.Now - mPress ).TotalSeconds - RepeatStartSeconds, 0.0f );
	}

	/// <summary>
	/// リピート中か？
	/// </summary>
	/// <returns>リピート中ならTrue、そうでなければFalse</returns>
	public bool IsRepeating() {
		return mIsRepeat;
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

		// These must be set before base.Awake, because base.Awake may call SetUp when SetUpOnAwake
		// is set.
		mButton = GetComponent<UIButton>();
		mCollider = GetComponent<BoxCollider>();

		mPress = System.DateTime.Now;
		mIsRepeat = false;
		mIsRepeatStart = false;

		base.Awake();

		// ボタン状態を設定
		SetState( STEZ_UIState.USUALLY, new STEZ_ButtonState_Usually() );
		SetState( STEZ_UIState.HOLD, new STEZ_ButtonState_Hold() );
		SetState( STEZ_UIState.DECISION, new STEZ_ButtonState_Decision() );
		SetState( STEZ_UIState.DISABLE, new STEZ_ButtonState_Disable() );
	}

	/// <summary>
	/// 更新
	/// </summary>
	/// <remarks>
	/// 長押しリセットクラスの為、継承先で Update() が必要な場合は
	/// ボタンで必要な処理を完了させ base Update() を呼ぶようにしてください
	/// </remarks>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Update()">Update</see>
	protected override void Update() {

		if( mButton != null ) {
			if( IsEnable() ) {

				// 押下状態
				UIButton.CONTROL_STATE lState = mButton.controlState;
				// Other control states leave the current state unchanged.
				if( lState == UIButton.CONTROL_STATE.ACTIVE ) {
					// アクティブ状態
					ChangeState( STEZ_UIState.HOLD );
				} else if( lState == UIButton.CONTROL_STATE.NORMAL || lState == UIButton.CONTROL_STATE.OVER ) {
					// ノーマル状態
					ChangeState( STEZ_UIState.USUALLY );
				}

				// リピート長押しを行うか
				if( IsRepeat ) {
					ST_InputManager lManager = ST_Singleton<ST_InputManager>.GetInstance(); 
					ST_InputManager.Touch lTouch;
					// タッチしているか
					if( lManager.GetTouch( out lTouch ) ) {
						// mIsRepeat is copied from IsRepeat when HOLD is entered. Once it is
						// cleared, no repeat happens until the next press.
						if( mIsRepeat && ! mIsRepeatStart ) {
							// リピート長押し中
							if( GetState() == STEZ_UIState.HOLD ) {
								// リピート長押し開始
								float lRepeatSeconds = (float)( System.DateTime.Now - mPress ).TotalSeconds;
								// The repeat turns on only after the button has been held for
								// RepeatStartSeconds.
								if( IsRepeat && lRepeatSeconds >= RepeatStartSeconds ) {
									mButton.repeat = true;
									mIsRepeatStart = true;
								}
							} else {
								// リピートリセット
								mButton.repeat = false;
								mIsRepeat = false;
								mIsRepeatStart = false;
							}
						}
					} else {
						// リピートリセット
						mButton.repeat = false;
						mIsRepeat = false;
						mIsRepeatStart = false;
					}
				}
			} else {
				// 使用不可状態
				ChangeState( STEZ_UIState.DISABLE );

				// リピートリセット
				if( IsRepeat ) {
					mButton.repeat = false;
					mIsRepeat = false;
					mIsRepeatStart = false;
				}
			}
		}

		// The state machine runs after this frame's state has been chosen.
		base.Update();
	}


	//======================================================================
	//	private メソッド
	//======================================================================
	/// <summary>
	/// コライダーを取得
	/// </summary>
	/// <returns>コライダー</returns>
	private BoxCollider GetCollider() {
		if( mCollider == null ) {
			mCollider = GetComponent<BoxCollider>();
		}
		return mCollider;
	}
	

}
