using UnityEngine;
using System.Collections;

/// <summary>
/// メニュー。
/// </summary>
[RequireComponent(typeof(UIPanel))]
[AddComponentMenu("ST Framework (EZ)/Controllers/Menu")]
public class STEZ_Menu : STEZ_Controller
{
	//----- const -----

	private const string MESSAGE_ON_BRING_IN			= "OnBringIn";
	private const string MESSAGE_ON_BRING_IN_FINISH		= "OnBringInFinish";
	private const string MESSAGE_ON_DISMISS				= "OnDismiss";
	private const string MESSAGE_ON_DISMISS_FINISH		= "OnDismissFinish";

	//----- params -----

	public bool DismissOnStart;

	//----- field -----

	private UIPanel			mPanel;
	private EZTransition	mBringIn;
	private EZTransition	mDismiss;
	private bool			mIsStart;
	/// <summary>
	/// Boot and terminate flags are cleared only when the matching transition completes, so each
	/// rejects repeat calls while its transition runs.
	/// </summary>
	private bool			mIsBoot;
	private bool			mIsTerminate;
	private GameObject		mResumeObject;
	private STEZ_Menu		mChild;
	private bool			mIsEscape;

	//----- method -----

	/// <summary>
	/// 起動する。
	/// </summary>
	/// <param name="iResumeObject">終了メッセージを送信するゲームオブジェクト。</param>
	public virtual void Boot(GameObject iResumeObject)
	{
		// 起動済みなら、無視する。
		if(IsBoot() == true)
		{
			return;
		}

		// フラグを立てる。
		mIsBoot = true;
		// 終了メッセージを送信するゲームオブジェクトを保管する。
		mResumeObject = iResumeObject;
		// 開始処理が終わっていたら、表示する。
		if(mIsStart == true)
		{
			// Before Start, Boot only records the request; Start then brings the panel in.
			BringIn(mResumeObject);
		}
	}
	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="iResumeObject">再開メッセージを送信するゲームオブジェクト。</param>
	protected virtual void BringIn(GameObject iResumeObject)
	{
		// 再開メッセージを送信するゲームオブジェクトを保管する。
		mResumeObject = iResumeObject;

		// デリゲートを追加する。
		mPanel.BringIn();
		// The temporary delegate is added after BringIn, so it is attached to the transition that
		// call started.
		mPanel.AddTempTransitionDelegate(OnTransitionComplete);
		// ブラインド効果を再生する。
		SetBlind(!IsEnable(), false);
		// 表示を開始した。
		CallbackMessage(MESSAGE_ON_BRING_IN);
		// トランジションが無い。
		if(mBringIn.IsRunning() == false)
		{
			// With no running transition no completion would arrive, so it is raised at once to
			// finish the boot.
			OnTransitionComplete(null, mBringIn);
		}
	}

	/// <summary>
	/// 終了する。
	/// </summary>
	/// <param name="iResumeObject">再開メッセージを送信するゲームオブジェクト。</param>
	public void Terminate(GameObject iResumeObject)
	{
		// 終了済みなら、無視する。
		if(IsTerminate() == true)
		{
			return;
		}

		// 再開メッセージを送信するゲームオブジェクトを保管する。
		mResumeObject = iResumeObject;

		// 終了する。
		Terminate();
	}
	/// <summary>
	/// 終了する。
	/// </summary>
	public virtual void Terminate()
	{
		// 終了済みなら、無視する。
		if(IsTerminate() == true)
		{
			return;
		}

		// フラグを立てる。
		mIsTerminate = true;
		// 子メニューがあれば終了する。
		if(mChild != null)
		{
			// Closing a child first returns control to this menu before its own dismiss begins.
			mChild.Terminate();
			mChild = null;
			SetEnable(true, true);
		}
		// デリゲートを追加する。
		mPanel.Dismiss();
		mPanel.AddTempTransitionDelegate(OnTransitionComplete);
		// 終了のアニメーションを実行した。
		CallbackMessage(MESSAGE_ON_DISMISS);
		// トランジションが無い。
		if(mDismiss.IsRunning() == false)
		{
			OnTransitionComplete(null, mDismiss);
		}
	}

	/// <summary>
	/// 起動中か。
	/// </summary>
	/// <returns>起動中ならtrueを返す。</returns>
	public bool IsBoot()
	{
		return mIsBoot;
	}
	/// <summary>
	/// 終了したか。
	/// </summary>
	/// <returns>終了したならtrueを返す。</returns>
	public bool IsTerminate()
	{
		return mIsTerminate;
	}
	/// <summary>
	/// 操作できるか。
	/// </summary>
	/// <returns>操作できるならtrueを返す。</returns>
	public bool IsEnable()
	{
		return mPanel.controlIsEnabled;
	}
	/// <summary>
	/// 操作の設定を行う。
	/// </summary>
	/// <param name="iEnable">操作の有効か。</param>
	/// <param name="iIsBlind">ブラインド効果有効。</param>
	public virtual void SetEnable(bool iEnable, bool iIsBlind)
	{
		mPanel.controlIsEnabled = iEnable;

		// Children are collected on every call, so buttons added later are covered too.
		STEZ_Button[] rButtons = GetComponentsInChildren<STEZ_Button>();
		for(int i=0; i<rButtons.Length; ++i)
		{
			rButtons[i].SetControl(iEnable);
		}

		if(iIsBlind == true)
		{
			SetBlind(!iEnable, true);
		}
	}

	/// <summary>
	/// ボタンが押された。
	/// </summary>
	/// <param name="iButton">ボタン。</param>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		switch(iButton.Type)
		{
			// 戻る。
			case STEZ_ButtonAction.SystemType.BACK:
				OnBack();
				return true;
			// エスケープ。
			case STEZ_ButtonAction.SystemType.ESCAPE:
				// エスケープ効果が有効なら、エスケープに対する処理を実行し、false なら戻る。
				if((mIsEscape == true) &&
				   (OnEscape() == false))
				{
					OnBack();
				}
				return true;
		}
		return false;
	}

	/// <summary>
	/// 子のメニューを起動する。
	/// </summary>
	/// <param name="iMenu">子にするメニュー。</param>
	public void BootChild(STEZ_Menu iMenu)
	{
		// 子が設定されていれば終了する。
		if(mChild != null)
		{
			// Only one child is kept; an open child is closed with no resume object, so its
			// dismiss callbacks reach no one.
			mChild.Terminate(null);
		}
		// 起動する。
		iMenu.Boot(gameObject);
		mChild = iMenu;
	}

	/// <summary>
	/// 状態を更新する。
	/// </summary>
	public virtual void UpdateStatus()
	{
	}

	/// <summary>
	/// エスケープの有効。
	/// </summary>
	public void SetEscape(bool iIs)
	{
		mIsEscape = iIs;
	}
	/// <summary>
	/// 戻る。
	/// </summary>
	protected virtual void OnBack()
	{
		Terminate();
	}
	/// <summary>
	/// エスケープ。
	/// </summary>
	protected virtual bool OnEscape()
	{
		return false;
	}

	/// <summary>
	/// メニューが起動した際に通知される。
	/// </summary>
	protected virtual void OnBootFinish()
	{
		// The terminate flag is cleared only once the bring-in finishes, so Terminate is ignored
		// until then.
		mIsTerminate = false;
		CallbackMessage(MESSAGE_ON_BRING_IN_FINISH);
	}
	/// <summary>
	/// メニューが終了した際に通知される。
	/// </summary>
	protected virtual void OnTerminateFinish()
	{
		mIsBoot = false;
		CallbackMessage(MESSAGE_ON_DISMISS_FINISH);
	}
	/// <summary>
	/// 表示される際に通知される。
	/// </summary>
	/// <param name="iMenu">メニューコントローラ。</param>
	protected virtual void OnBringIn(STEZ_Menu iMenu)
	{
		// A child starting to show disables this menu's controls and shows its blind.
		SetEnable(false, true);
	}
	/// <summary>
	/// 表示が終了した際に通知される。
	/// </summary>
	/// <param name="iMenu">メニューコントローラ。</param>
	protected virtual void OnBringInFinish(STEZ_Menu iMenu)
	{
	}
	/// <summary>
	/// 非表示になる際に通知される。
	/// </summary>
	/// <param name="iMenu">メニューコントローラ。</param>
	protected virtual void OnDismiss(STEZ_Menu iMenu)
	{
	}
	/// <summary>
	/// 非表示が終了した際に通知される。
	/// </summary>
	/// <param name="iMenu">メニューコントローラ。</param>
	protected virtual void OnDismissFinish(STEZ_Menu iMenu)
	{
		// A dismiss from any other menu still re-enables this one.
		if(mChild == iMenu)
		{
			mChild = null;
		}
		SetEnable(true, true);
	}

	/// <summary>
	/// メッセージを通知する。
	/// </summary>
	/// <param name="iFunction">メソッド名。</param>
	protected void CallbackMessage(string iFunction)
	{
		CallbackMessage(iFunction, this);
	}
	/// <summary>
	/// メッセージを通知する。
	/// </summary>
	/// <param name="iFunction">メソッド名。</param>
	/// <param name="iParameter">パラメータ。</param>
	protected void CallbackMessage(string iFunction, System.Object iParameter)
	{
		if(mResumeObject == null)
		{
			return;
		}
		// Receivers are optional; a missing handler is not an error.
		mResumeObject.SendMessage(iFunction, iParameter, SendMessageOptions.DontRequireReceiver);
	}
	/// <summary>
	/// 接頭辞から値を取得する。
	/// </summary>
	/// <param name="iString">文字列。</param>
	/// <param name="iPrefix">接頭辞。</param>
	/// <returns>値。無かった場合 null を返す。</returns>
	protected string GetValueFromPrefix(string iString, string iPrefix)
	{
		// The string must be longer than the prefix, so an exact match returns null, not an empty
		// string.
		if((iString.Length > iPrefix.Length) &&
		   (iString.Substring(0, iPrefix.Length) == iPrefix))
		{
			return iString.Substring(iPrefix.Length);
		}
		return null;
	}
	/// <summary>
	/// 再開メッセージを送信するゲームオブジェクト。
	/// </summary>
	/// <returns>再開メッセージを送信するゲームオブジェクト。</returns>
	protected GameObject GetResumeObject()
	{
		return mResumeObject;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		// コンポーネント。
		mPanel = GetComponent<UIPanel>();
		// トランジション。
		mBringIn = mPanel.GetTransition(UIPanelManager.SHOW_MODE.BringInForward);
		mDismiss = mPanel.GetTransition(UIPanelManager.SHOW_MODE.DismissForward);
		// フラグ。
		mIsStart = false;
		// A menu set to dismiss on start starts unbooted and counts as terminated.
		mIsBoot = !DismissOnStart;
		mIsTerminate = !mIsBoot;
		// 再開メッセージを送信するゲームオブジェクト。
		mResumeObject = null;
		// 子のメニュー。
		mChild = null;
		// エスケープ効果を有効にする。
		mIsEscape = true;
		// The base Awake runs last so the panel and transitions are ready before it.
		base.Awake();
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start()
	{
		// メニュー起動時のゲームオブジェクト。
		GameObject rResumeObject = mResumeObject;
		// 終了処理を行う。
		bool rDeactivateAllOnDismiss = mPanel.deactivateAllOnDismiss;
		if(DismissOnStart == true)
		{
			// 起動中なら、作用しない。
			if(mIsBoot == true)
			{
				// A Boot made before Start must not see this forced dismiss, so messages and full
				// deactivation are held back for the frame.
				mResumeObject = null;
				mPanel.deactivateAllOnDismiss = false;
			}

			// 終了のアニメーションを実行する。
			mPanel.Dismiss();
			// Jumps the dismiss to its end, so the panel starts hidden without animating.
			mDismiss.End();
		}
		// 開始処理が終了した。
		mIsStart = true;
		// 起動する。
		if(DismissOnStart == true)
		{
			if(mIsBoot == true)
			{
				// Showing is put off one frame so it does not clash with the dismiss just forced.
				StartCoroutine(StartOnBoot(rResumeObject, rDeactivateAllOnDismiss));
			}
		}
	}

	/// <summary>
	/// ブラインドのアニメーション中か。
	/// </summary>
	/// <returns></returns>
	protected bool IsBlindAnimation()
	{
		if(IsExecutingTween("OnBlindActive") == true)
		{
			return true;
		}
		if(IsExecutingTween("OnBlindDeactive") == true)
		{
			return true;
		}
		return false;
	}

	/// <summary>
	/// 起動を開始する。
	/// </summary>
	/// <returns></returns>
	private IEnumerator StartOnBoot(GameObject iResumeObject, bool iDeactivateAllOnDismiss)
	{
		yield return null;
		// The saved deactivate setting comes back only after the forced dismiss has taken effect.
		mPanel.deactivateAllOnDismiss = iDeactivateAllOnDismiss;
		// 表示する。
		BringIn(iResumeObject);
	}

	/// <summary>
	/// トランジションが完了した時に呼ばれるデリゲート。
	/// </summary>
	/// <param name="iPanel">表示（隠す）処理が終わったパネル。</param>
	/// <param name="iTransition">完了したトランジション情報。</param>
	private void OnTransitionComplete(UIPanelBase iPanel, EZTransition iTransition)
	{
		if(iTransition == mBringIn)
		{
			OnBootFinish();
		}
		else if(iTransition == mDismiss)
		{
			OnTerminateFinish();
		}
	}

	/// <summary>
	/// ブラインドの表示設定を行う。
	/// </summary>
	/// <param name="iIsActive">有効化。</param>
	/// <param name="iIsTween">トゥイーンを使用するか。</param>
	private void SetBlind(bool iIsActive, bool iIsTween)
	{
		ExecuteTween(iIsActive? "OnBlindActive": "OnBlindDeactive", iIsTween);
	}
}
