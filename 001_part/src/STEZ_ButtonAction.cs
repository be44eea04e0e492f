using UnityEngine;

/// <summary>
/// コントローラインターフェイス
/// </summary>
public interface STEZ_IController {

	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iButton">ボタンアクション</param>
	/// <returns>正常に実行終了ならTrue、そうでなければFalse</returns>
	bool OnButtonPressed( STEZ_ButtonAction iButton );

}

/// <summary>
/// STEZ_Button用サウンド
/// </summary>
public interface STEZ_IButtonSound {

	/// <summary>
	/// SE名を取得
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>SE名</returns>
	int GetPressedSE();

}

/// <summary>
/// ボタンクラス
/// </summary>
public class STEZ_ButtonAction : STEZ_UIBase {

	//======================================================================
	//	public 変数宣言
	//======================================================================
	public SystemType Type = SystemType.NONE;	//!< 特殊処理の指定
	/// <summary>
	/// When true, SetUp runs inside Awake, before any derived class code that follows base.Awake.
	/// </summary>
	public bool SetUpOnAwake = false;			//!< Awake時に初期化を行うか


	//======================================================================
	//	private 変数宣言
	//======================================================================
	private STEZ_IController mController;		//!< コントローラー
	private object mParameter;					//!< ボタン毎のパラメーター
	private STEZ_IButtonSound mSound;			//!< ボタン毎のSE


	//======================================================================
	//	public 列挙定義
	//======================================================================
	/// <summary>
	/// 特殊処理の指定
	/// </summary>
	public enum SystemType {
		NONE,	//!< なし
		BACK,	//!< 戻る
		ESCAPE,	//!< バックキー
	}


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// 初期化
	/// </summary>
	/// <exception cref="">なし</exception>
	public virtual void SetUp() {
		// Searches ancestors from the nearest one outward, and the first component implementing
		// the controller wins. The button's own object is not searched.
		for( Transform lTransform = transform.parent; lTransform != null; lTransform = lTransform.parent ) {
			Component[] lComponents = lTransform.GetComponents<Component>();
			foreach( Component lComponent in lComponents ) {
				mController = lComponent as STEZ_IController;
				if( mController != null ) {
					break;
				}
			}
			if( mController != null ) {
				break;
			}
		}
		if( mController == null ) {
			// This only warns. Presses then log an error and return false.
			Debug.LogWarning( name + " Button: Controller is Missing" );
		}
		// サウンドを取得
		GetSound();
		// ボタン状態を初期化
		ChangeState( STEZ_UIState.USUALLY );
	}

	/// <summary>
    /// ボタン毎のパラメーターが指定の型か
    /// </summary>
    /// <exception cref="">なし</exception>
    /// <returns>ボタン毎のパラメーターが指定の型ならTrue、そうでなければFalse</returns>
    public bool IsParameter<T_TYPE>() {
        return mParameter is T_TYPE;
    }

    /// <summary>
    /// ボタン毎のパラメーターを設定
    /// </summary>
    /// <exception cref="">なし</exception>
    /// <param name="iParameter">ボタン毎のパラメーター</param>
    public void SetParameter<T_TYPE>( T_TYPE iParameter ) {
        mParameter = iParameter;
    }

    /// <summary>
    /// ボタン毎のパラメーターを取得
    /// </summary>
    /// <exception cref="">なし</exception>
    /// <returns>ボタン毎のパラメーターを</returns>
    public T_TYPE GetParameter<T_TYPE>() {
        // Throws InvalidCastException when the stored type differs, and NullReferenceException
        // when null is read as a value type.
        return (T_TYPE)mParameter;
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

		mController = null;
		mParameter = null;
		mSound = null;

		// ダミーでボタン状態で初期化
		foreach( STEZ_UIState lState in System.Enum.GetValues( typeof( STEZ_UIState ) ) ) {
			SetState( lState, new STEZ_ButtonState_Dummy() );
		}

		if( SetUpOnAwake ) {
			SetUp();
		}
	}
	
	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <returns>正常に実行終了ならTrue、そうでなければFalse</returns>
	protected virtual bool OnPressed() {

		if( mController != null ) {
			STEZ_UIState lState = GetState();
			// 通常か押下中
			if( lState == STEZ_UIState.USUALLY || lState == STEZ_UIState.HOLD ) {
				// 親コントローラーに通知してＯＫならTrue
				if( mController.OnButtonPressed( this ) ) {
					// 決定状態へ
					ChangeState( STEZ_UIState.DECISION );
					// 押下したSEを再生
					STEZ_IButtonSound lSound = GetSound();
					if( lSound != null ) {
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( lSound.GetPressedSE() );
					}	
					return true;
				}
			}
		} else {
			Debug.LogError( name + " Button: Controller is Missing" );
		}

		return false;
	}


	//======================================================================
	//	private メソッド
	//======================================================================
	/// <summary>
	/// サウンドを取得
	/// </summary>
	/// <returns>サウンド未設定ならNULL、設定済みなら設定済みのサウンド</returns>
	private STEZ_IButtonSound GetSound() {
		// The result is cached, but while nothing is found the search repeats on every call.
		if( mSound == null ) {
			Component[] lComponents = GetComponents<Component>();
			foreach( Component lComponent in lComponents ) {
				mSound = lComponent as STEZ_IButtonSound;
				if( mSound != null ) {
					break;
				}
			}
		}
		return mSound;
	}

}
