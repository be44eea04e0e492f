// Stand-in for EZ GUI's EZTransition: a panel transition that runs for its delay + duration
// (real time, as EZ GUI's animator runs while the game is paused) and then calls its end delegates.
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class EZTransition
{
	public delegate void OnTransitionEndDelegate(EZTransition transition);

	public float duration = 0.25f;
	public float delay;

	[NonSerialized]
	private bool mIsRunning;
	[NonSerialized]
	private float mStartTime;
	[NonSerialized]
	private List<OnTransitionEndDelegate> mEndDelegates;

	public bool IsRunning()
	{
		return mIsRunning;
	}

	public void AddTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		if(mEndDelegates == null)
		{
			mEndDelegates = new List<OnTransitionEndDelegate>();
		}
		mEndDelegates.Add(del);
	}

	public void RemoveTransitionEndDelegate(OnTransitionEndDelegate del)
	{
		if(mEndDelegates != null)
		{
			mEndDelegates.Remove(del);
		}
	}

	/// <summary>
	/// Starts the transition; it ends in the animator's Update once delay + duration have passed.
	/// </summary>
	public void Start()
	{
		mIsRunning = true;
		mStartTime = Time.realtimeSinceStartup;
		EZAnimator.Add(this);
	}

	/// <summary>
	/// Jumps a running transition to its end.
	/// </summary>
	public void End()
	{
		if(!mIsRunning)
		{
			return;
		}
		mIsRunning = false;
		if(mEndDelegates == null)
		{
			return;
		}
		foreach(OnTransitionEndDelegate aDelegate in mEndDelegates.ToArray())
		{
			aDelegate(this);
		}
	}

	// Called by the animator each frame; returns false once the transition no longer runs.
	internal bool Step()
	{
		if(mIsRunning && Time.realtimeSinceStartup - mStartTime >= delay + duration)
		{
			End();
		}
		return mIsRunning;
	}
}
