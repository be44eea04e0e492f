// Stand-in for the iTween tweening library: ValueTo, MoveTo and FadeTo over game time (or real time
// with "ignoretimescale"), eased, with onupdate/oncomplete messages sent by name. Each tween is an
// iTween component on its target that destroys itself when the tween ends.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInBack,
		easeOutBack
	}

	private enum TweenType
	{
		Value,
		Move,
		Fade
	}

	private TweenType mType;
	private Hashtable mArgs;
	private float mTime;
	private float mDelay;
	private EaseType mEaseType;
	private bool mIgnoreTimeScale;
	private bool mIsLocal;

	private bool mIsStarted;
	private bool mIsDone;
	private float mElapsed;
	private float mLastRealTime;

	private float mFromValue;
	private float mToValue;
	private Vector3 mFromPosition;
	private Vector3 mToPosition;
	private Renderer[] mRenderers;
	private float[] mFromAlphas;
	private float mToAlpha;

	#region API

	public static Hashtable Hash(params object[] args)
	{
		Hashtable aTable = new Hashtable();
		if(args.Length % 2 != 0)
		{
			Debug.LogError("iTween Error: Hash requires an even number of arguments!");
			return null;
		}
		for(int i = 0; i < args.Length; i += 2)
		{
			aTable.Add(args[i], args[i + 1]);
		}
		return aTable;
	}

	public static void ValueTo(GameObject target, Hashtable args)
	{
		Launch(target, args, TweenType.Value);
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Launch(target, args, TweenType.Move);
	}

	public static void FadeTo(GameObject target, Hashtable args)
	{
		Launch(target, args, TweenType.Fade);
	}

	/// <summary>
	/// Stops every tween on the object.
	/// </summary>
	public static void Stop(GameObject target)
	{
		foreach(iTween aTween in target.GetComponents<iTween>())
		{
			aTween.Dispose();
		}
	}

	#endregion

	#region Tween

	private static void Launch(GameObject iTarget, Hashtable iArgs, TweenType iType)
	{
		// Keys are read without regard to case ("isLocal" is "islocal").
		Hashtable aArgs = new Hashtable(StringComparer.OrdinalIgnoreCase);
		foreach(DictionaryEntry aEntry in iArgs)
		{
			aArgs[aEntry.Key] = aEntry.Value;
		}

		// A newer move or fade replaces one still running on the object.
		if(iType != TweenType.Value)
		{
			foreach(iTween aOld in iTarget.GetComponents<iTween>())
			{
				if(aOld.mType == iType)
				{
					aOld.Dispose();
				}
			}
		}

		iTween aTween = iTarget.AddComponent<iTween>();
		aTween.mType = iType;
		aTween.mArgs = aArgs;
		aTween.mTime = aArgs.Contains("time") ? ToFloat(aArgs["time"]) : 1.0f;
		aTween.mDelay = aArgs.Contains("delay") ? ToFloat(aArgs["delay"]) : 0.0f;
		// No easetype means a linear tween here, while iTween defaults to easeOutExpo.
		aTween.mEaseType = EaseType.linear;
		if(aArgs.Contains("easetype"))
		{
			object aEase = aArgs["easetype"];
			aTween.mEaseType = (aEase is EaseType) ? (EaseType)aEase : (EaseType)Enum.Parse(typeof(EaseType), aEase.ToString(), true);
		}
		aTween.mIgnoreTimeScale = aArgs.Contains("ignoretimescale") && (bool)aArgs["ignoretimescale"];
		aTween.mIsLocal = aArgs.Contains("islocal") && (bool)aArgs["islocal"];
		aTween.mLastRealTime = Time.realtimeSinceStartup;
	}

	private void Update()
	{
		if(mIsDone)
		{
			return;
		}
		float aRealTime = Time.realtimeSinceStartup;
		mElapsed += mIgnoreTimeScale ? (aRealTime - mLastRealTime) : Time.deltaTime;
		mLastRealTime = aRealTime;
		if(mElapsed < mDelay)
		{
			return;
		}
		if(!mIsStarted)
		{
			mIsStarted = true;
			// No onstart message is sent here, though iTween sends one when a tween begins.
			TweenStart();
		}
		float aPercentage = (mTime > 0.0f) ? Mathf.Clamp01((mElapsed - mDelay) / mTime) : 1.0f;
		Apply(Ease(mEaseType, aPercentage));
		if(aPercentage >= 1.0f)
		{
			Dispose();
			CallBack("oncomplete");
		}
	}

	// Takes the start values when the tween begins (after its delay).
	private void TweenStart()
	{
		switch(mType)
		{
			case TweenType.Value:
				// Values go through Convert.ToSingle, so only numbers tween here; iTween's ValueTo
				// also tweens vectors, colors and rects.
				mFromValue = ToFloat(mArgs["from"]);
				mToValue = ToFloat(mArgs["to"]);
				break;
			case TweenType.Move:
				mFromPosition = mIsLocal ? transform.localPosition : transform.position;
				// Only a Vector3 position is read; iTween also accepts a Transform, separate x, y
				// and z keys, or a path.
				mToPosition = (Vector3)mArgs["position"];
				break;
			case TweenType.Fade:
				// Children are always faded; iTween's includechildren key is not read.
				mRenderers = GetComponentsInChildren<Renderer>();
				mFromAlphas = new float[mRenderers.Length];
				for(int i = 0; i < mRenderers.Length; ++i)
				{
					mFromAlphas[i] = mRenderers[i].material.color.a;
				}
				mToAlpha = mArgs.Contains("alpha") ? ToFloat(mArgs["alpha"]) : 0.0f;
				break;
		}
	}

	private void Apply(float iFactor)
	{
		switch(mType)
		{
			case TweenType.Value:
				float aValue = mFromValue + (mToValue - mFromValue) * iFactor;
				// onupdate is sent only by value tweens here; iTween sends it each frame for moves
				// and fades too.
				if(mArgs.Contains("onupdate"))
				{
					GameObject aTarget = mArgs.Contains("onupdatetarget") ? (GameObject)mArgs["onupdatetarget"] : gameObject;
					aTarget.SendMessage((string)mArgs["onupdate"], aValue, SendMessageOptions.DontRequireReceiver);
				}
				break;
			case TweenType.Move:
				Vector3 aPosition = mFromPosition + (mToPosition - mFromPosition) * iFactor;
				if(mIsLocal)
				{
					transform.localPosition = aPosition;
				}
				else
				{
					transform.position = aPosition;
				}
				break;
			case TweenType.Fade:
				for(int i = 0; i < mRenderers.Length; ++i)
				{
					if(mRenderers[i] == null)
					{
						continue;
					}
					Color aColor = mRenderers[i].material.color;
					aColor.a = mFromAlphas[i] + (mToAlpha - mFromAlphas[i]) * iFactor;
					mRenderers[i].material.color = aColor;
				}
				break;
		}
	}

	private void CallBack(string iName)
	{
		if(!mArgs.Contains(iName))
		{
			return;
		}
		GameObject aTarget = mArgs.Contains(iName + "target") ? (GameObject)mArgs[iName + "target"] : gameObject;
		object aParams = mArgs.Contains(iName + "params") ? mArgs[iName + "params"] : null;
		aTarget.SendMessage((string)mArgs[iName], aParams, SendMessageOptions.DontRequireReceiver);
	}

	private void Dispose()
	{
		mIsDone = true;
		Destroy(this);
	}

	#endregion

	#region Easing

	// Eased progress for t in 0..1 (0 at the start, 1 at the end).
	private static float Ease(EaseType iType, float t)
	{
		const float s = 1.70158f;
		switch(iType)
		{
			case EaseType.easeInBack:
				return t * t * ((s + 1.0f) * t - s);
			case EaseType.easeOutBack:
				t -= 1.0f;
				return t * t * ((s + 1.0f) * t + s) + 1.0f;
			default:
				return t;
		}
	}

	private static float ToFloat(object iValue)
	{
		return Convert.ToSingle(iValue);
	}

	#endregion
}
