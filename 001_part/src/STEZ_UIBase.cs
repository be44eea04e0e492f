/*
 * Base class for UI that runs an ST_FSM keyed by STEZ_UIState. Each entry point calls Awake if the
 * FSM is null, so calls made before Awake or after OnDestroy create a new FSM. BringIn and Dismiss
 * request their states, and subclasses register state objects through SetState.
 */
using UnityEngine;

/**
 *	全UIのスーパークラス
 */
public class STEZ_UIBase : MonoBehaviour {

	private ST_FSM<STEZ_UIState, STEZ_UIBase> mFSM;

	/**
	 *	現在のステートを取得する。
	 */
	public STEZ_UIState GetState()
	{
		if (mFSM == null) Awake();

		return mFSM.GetRequestState();
	}

	/**
	 *	状態を変更する。 引数 iState により変更できる状態は決まる。
	 */
	public virtual bool ChangeState(STEZ_UIState iState)
	{
		if (mFSM == null) Awake();

		// Returns false without changing anything when the FSM does not offer the requested state.
		if (!mFSM.IsAvailableState(iState)) return false;

		return mFSM.ChangeState(iState);
	}
	
	/**
	 *	演出に従い、UIを表示する。
	 */
	public virtual void BringIn()
	{
		if (mFSM == null) Awake();

		ChangeState(STEZ_UIState.BRING_IN);
	}
	
	/**
	 *	演出に従い、UIを非表示にする。
	 */
	public virtual void Dismiss()
	{
		if (mFSM == null) Awake();

		ChangeState(STEZ_UIState.DISMISS);
	}

	protected virtual void SetState(STEZ_UIState iStateID, STEZ_UIStateCore iState)
	{
		if (mFSM == null) Awake();

		mFSM.SwapState(iStateID, iState);
	}

	protected virtual void Awake()
	{
		mFSM			= new ST_FSM<STEZ_UIState, STEZ_UIBase>().Initialize(this);
	}

	protected virtual void OnDestroy()
	{
		if (mFSM != null) {
			// The FSM is terminated and dropped, so a later call builds a new one through Awake.
			mFSM.Terminate();
			mFSM		= null;
		}
	}

	protected virtual void Update()
	{
		if (mFSM == null) Awake();

		mFSM.Update();
	}

}
