// Stand-in for EZ GUI's UIPanelBase: a panel brought in and dismissed by transitions; temporary
// delegates hear the next transition that completes; deactivateAllOnDismiss deactivates the panel
// when a dismiss completes and reactivates it on a bring-in.
using UnityEngine;

public abstract class UIPanelBase : MonoBehaviour
{
	public delegate void TransitionCompleteDelegate(UIPanelBase panel, EZTransition transition);

	public bool deactivateAllOnDismiss;

	// One transition per UIPanelManager.SHOW_MODE.
	public EZTransition bringInForward = new EZTransition();
	public EZTransition dismissForward = new EZTransition();

	[SerializeField]
	private bool mControlIsEnabled = true;

	private EZTransition mPrevTransition;
	private TransitionCompleteDelegate mTempTransitionDelegate;

	public virtual bool controlIsEnabled
	{
		get { return mControlIsEnabled; }
		set { mControlIsEnabled = value; }
	}

	public EZTransition GetTransition(UIPanelManager.SHOW_MODE transition)
	{
		return transition == UIPanelManager.SHOW_MODE.BringInForward ? bringInForward : dismissForward;
	}

	public virtual void BringIn()
	{
		StartTransition(UIPanelManager.SHOW_MODE.BringInForward);
	}

	public virtual void Dismiss()
	{
		StartTransition(UIPanelManager.SHOW_MODE.DismissForward);
	}

	public virtual void StartTransition(UIPanelManager.SHOW_MODE mode)
	{
		// A transition still running is ended before the next one starts.
		if(mPrevTransition != null)
		{
			mPrevTransition.End();
		}
		bool aIsBringIn = (mode == UIPanelManager.SHOW_MODE.BringInForward);
		if(aIsBringIn && deactivateAllOnDismiss)
		{
			gameObject.SetActiveRecursively(true);
		}
		mPrevTransition = GetTransition(mode);
		mPrevTransition.RemoveTransitionEndDelegate(TransitionCompleted);
		mPrevTransition.AddTransitionEndDelegate(TransitionCompleted);
		mPrevTransition.Start();
	}

	/// <summary>
	/// The delegate is called once, when the next transition completes.
	/// </summary>
	public void AddTempTransitionDelegate(TransitionCompleteDelegate del)
	{
		mTempTransitionDelegate += del;
	}

	private void TransitionCompleted(EZTransition iTransition)
	{
		iTransition.RemoveTransitionEndDelegate(TransitionCompleted);
		// A panel destroyed while its transition ran hears nothing more.
		if(this == null)
		{
			return;
		}
		if(mPrevTransition == iTransition)
		{
			mPrevTransition = null;
		}
		// Deactivated first, so a delegate that brings the panel straight back in leaves it active.
		if(deactivateAllOnDismiss && iTransition == dismissForward)
		{
			gameObject.SetActiveRecursively(false);
		}
		TransitionCompleteDelegate aDelegate = mTempTransitionDelegate;
		mTempTransitionDelegate = null;
		if(aDelegate != null)
		{
			aDelegate(this, iTransition);
		}
	}
}
