using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// コントローラクラス
/// </summary>
[AddComponentMenu( "ST Framework (EZ)/Controllers/Controller" )]
public class STEZ_Controller : MonoBehaviour, STEZ_IController {

	//======================================================================
	//	private 変数宣言
	//======================================================================
	private bool mIsDispachMessage;				//!< メッセージ送信中
	private List<STEZ_Tween> mTweens = new List<STEZ_Tween>();	//!< トゥイン管理


	//======================================================================
	//	public メソッド
	//======================================================================
	/// <summary>
	/// ボタン押下時
	/// </summary>
	/// <remarks>
	/// メッセージでButtonActionから返却したクラスが取得できる
	/// </remarks>
	/// <exception cref="">なし</exception>
	/// <param name="iButton">ボタンアクション</param>
	/// <returns>正常に実行終了ならTrue、そうでなければFalse</returns>
	/// <see cref="ST.EZ.STEZ_IController.OnButtonPressed()">ボタン押下時</see>
	public virtual bool OnButtonPressed( STEZ_ButtonAction iButton ) {
		// SendMessage also reaches this same method on this object. The flag makes that re-entry
		// return false instead of looping.
		if( ! mIsDispachMessage ) {
			mIsDispachMessage = true;
			gameObject.SendMessage( "OnButtonPressed", iButton );
			mIsDispachMessage = false;
			return true;
		}
		return false;
	}

	/// <summary>
	/// トゥインを登録
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iTween">トゥイン</param>
	public void AddTween( STEZ_Tween iTween ) {
		mTweens.Add( iTween );
	}

	/// <summary>
	/// トゥインを登録解除
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iTween">トゥイン</param>
	public void RemoveTween( STEZ_Tween iTween ) {
		mTweens.Remove( iTween );
	}

	/// <summary>
	/// トゥインを実行
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iActionID">アクションID</param>
	public void ExecuteTween( string iActionID ) {
		ExecuteTween( iActionID, null );
	}

	/// <summary>
	/// トゥインを実行
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iActionID">アクションID</param>
	/// <param name="iParameter">パラメーター</param>
	public void ExecuteTween( string iActionID, object iParameter ) {
		// Destroyed tweens compare equal to null and are skipped. The list must not change during
		// this loop.
		foreach( STEZ_Tween lTween in mTweens ) {
			if( lTween != null ) {
				lTween.OnAction( iActionID, iParameter );
			}
		}
	}

	/// <summary>
	/// トゥイン実行中か
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <param name="iActionID">アクションID</param>
	public bool IsExecutingTween( string iActionID ) {
		foreach( STEZ_Tween lTween in mTweens ) {
			if( lTween != null && lTween.IsInAction( iActionID ) ) {
				return true;
			}
		}
		return false;
	}


	//======================================================================
	//	Unity メソッド
	//======================================================================
	/// <summary>
	/// 起動処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.Awake()">Awake</see>
	protected virtual void Awake() {

		mIsDispachMessage = false;

		// Inactive tween objects are switched on so their scripts run.
		STEZ_Tween[] lTweens = GetComponentsInChildren<STEZ_Tween>( true );
		foreach( STEZ_Tween lTween in lTweens ) {
			if( ! lTween.gameObject.activeSelf ) {
				lTween.gameObject.SetActive( true );
			}
		}
	}

	/// <summary>
	/// オブジェクト破棄処理
	/// </summary>
	/// <exception cref="">なし</exception>
	/// <see cref="UnityEngine.MonoBehaviour.OnDestroy()">OnDestroy</see>
	protected virtual void OnDestroy() {
		// After this the list is null, so AddTween or ExecuteTween would throw.
		mTweens.Clear();
		mTweens = null;
	}

}
