/*
 * Plays a wind alert. StartSignal works only on an active object: it flags playing and runs a
 * coroutine. The coroutine creates the alert object if there is none, plays the whiffle animation
 * for its full length, then plays the alert animation. StopSignal clears the flag and destroys the
 * alert object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UI_WindSignal : MonoBehaviour
{
	private	bool				mIsPlaying		= false;
	private GameObject			mSignal			= null;

	public bool IsPlaying() { return this.mIsPlaying; }

	public void StartSignal()
	{
		if( gameObject.activeInHierarchy == false ) { return; }

		mIsPlaying = true;
		StartCoroutine( SignalProcess() );
	}

	public void StopSignal()
	{
		mIsPlaying = false;
		if( mSignal != null ) {
			Destroy( mSignal );
			mSignal = null;
		}
	}

	IEnumerator SignalProcess()
	{
		yield return null;

		if( mSignal == null ) {
			Transform aSignal	= ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_WindAlert", transform );
			mSignal			= aSignal.gameObject;
		}

		Animation aAnimation = mSignal.GetComponent<Animation>();

		aAnimation.Play("UI_Production_WindWhiffleAlert");
		yield return new WaitForSeconds( aAnimation["UI_Production_WindWhiffleAlert"].length );

		yield return null;
		// StopSignal may destroy the alert during the wait; Unity's null check is true for
		// destroyed components.
		if( aAnimation == null ) { yield break; }
		aAnimation.Play("UI_Production_WindAlert");
	}
}
