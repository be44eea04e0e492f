// Engine internals: runs coroutines and Invoke timers for EngineLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Coroutines
	{
		private sealed class Timer
		{
			public MonoBehaviour mOwner;
			public string mMethodName;
			public float mDue;
			public float mRepeat;
		}

		internal static List<Coroutine> sRunning = new List<Coroutine>();
		private static List<Timer> sTimers = new List<Timer>();

		internal static void Reset()
		{
			foreach (Coroutine aCoroutine in sRunning) { aCoroutine.mDone = true; }
			sRunning.Clear();
			sTimers.Clear();
		}

		#region Coroutines
		// Runs the routine at once up to its first yield, as Unity does.
		internal static Coroutine Start(MonoBehaviour iOwner, IEnumerator iRoutine, string iMethodName)
		{
			if (iRoutine == null) { return null; }
			if (iOwner.mDestroyed || !iOwner.gameObject.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + iOwner.name + "' is inactive!");
				return null;
			}
			Coroutine aCoroutine = new Coroutine();
			aCoroutine.mOwner = iOwner;
			aCoroutine.mMethodName = iMethodName;
			aCoroutine.mStack.Push(iRoutine);
			sRunning.Add(aCoroutine);
			Advance(aCoroutine);
			return aCoroutine;
		}

		// Resumes the innermost routine until it yields something to wait for, or ends.
		private static void Advance(Coroutine iCoroutine)
		{
			while (!iCoroutine.mDone)
			{
				IEnumerator aRoutine = iCoroutine.mStack.Peek();
				bool aMoved;
				try
				{
					aMoved = aRoutine.MoveNext();
				}
				catch (Exception aException)
				{
					Debug.LogException(aException);
					Finish(iCoroutine);
					return;
				}
				if (iCoroutine.mDone) { return; }
				if (!aMoved)
				{
					iCoroutine.mStack.Pop();
					if (iCoroutine.mStack.Count == 0) { Finish(iCoroutine); return; }
					continue;
				}
				object aWait = aRoutine.Current;
				if (aWait is IEnumerator)
				{
					iCoroutine.mStack.Push((IEnumerator)aWait);
					continue;
				}
				iCoroutine.mWait = aWait;
				iCoroutine.mYieldFrame = Time.frameCount;
				if (aWait is WaitForSeconds) { iCoroutine.mWaitUntil = Time.time + ((WaitForSeconds)aWait).mSeconds; }
				return;
			}
		}

		private static void Finish(Coroutine iCoroutine)
		{
			iCoroutine.mDone = true;
			iCoroutine.mStack.Clear();
			sRunning.Remove(iCoroutine);
		}

		private static bool IsReady(Coroutine iCoroutine)
		{
			object aWait = iCoroutine.mWait;
			if (iCoroutine.mYieldFrame >= Time.frameCount) { return false; }
			if (aWait is WaitForSeconds) { return Time.time >= iCoroutine.mWaitUntil; }
			if (aWait is Coroutine) { return ((Coroutine)aWait).mDone; }
			if (aWait is AsyncOperation) { return ((AsyncOperation)aWait).isDone; }
			if (aWait is WWW) { return ((WWW)aWait).isDone; }
			// Any other yielded value that reaches here, such as a WaitForFixedUpdate or
			// WaitForEndOfFrame, resumes on the next frame's pass after Update. Unity resumes
			// those after the physics step and after rendering.
			return true;
		}

		// One pass of the coroutines of live, active owners that are ready.
		internal static void Step()
		{
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if (aCoroutine.mDone) { continue; }
				MonoBehaviour aOwner = aCoroutine.mOwner;
				if (aOwner.mDestroyed || !aOwner.gameObject.activeInHierarchy) { Finish(aCoroutine); continue; }
				if (IsReady(aCoroutine)) { Advance(aCoroutine); }
			}
		}

		// StopCoroutine(name): the owner's coroutines started by that method name.
		internal static void Stop(MonoBehaviour iOwner, string iMethodName)
		{
			if (iMethodName == null) { return; }
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if (aCoroutine.mOwner == iOwner && aCoroutine.mMethodName == iMethodName) { Finish(aCoroutine); }
			}
		}

		internal static void StopAll(MonoBehaviour iOwner)
		{
			foreach (Coroutine aCoroutine in sRunning.ToArray())
			{
				if (ReferenceEquals(aCoroutine.mOwner, iOwner)) { Finish(aCoroutine); }
			}
		}
		#endregion

		#region Invoke
		internal static void AddInvoke(MonoBehaviour iOwner, string iMethodName, float iTime, float iRepeat)
		{
			Timer aTimer = new Timer();
			aTimer.mOwner = iOwner;
			aTimer.mMethodName = iMethodName;
			aTimer.mDue = Time.time + iTime;
			aTimer.mRepeat = iRepeat;
			sTimers.Add(aTimer);
		}

		internal static void CancelInvoke(MonoBehaviour iOwner, string iMethodName)
		{
			sTimers.RemoveAll(aTimer => ReferenceEquals(aTimer.mOwner, iOwner) && (iMethodName == null || aTimer.mMethodName == iMethodName));
		}

		// Due timers of live owners whose objects are active; a repeating one stays.
		internal static void StepInvokes()
		{
			foreach (Timer aTimer in sTimers.ToArray())
			{
				if (aTimer.mOwner.mDestroyed) { sTimers.Remove(aTimer); continue; }
				if (Time.time < aTimer.mDue || !aTimer.mOwner.gameObject.activeInHierarchy) { continue; }
				if (aTimer.mRepeat > 0f) { aTimer.mDue += aTimer.mRepeat; }
				else { sTimers.Remove(aTimer); }
				MethodInfo aMethod = Messages.Find(aTimer.mOwner.GetType(), aTimer.mMethodName);
				if (aMethod == null) { Debug.LogError("Trying to Invoke method: " + aTimer.mOwner.GetType().Name + "." + aTimer.mMethodName + " couldn't be called."); continue; }
				Messages.Invoke(aTimer.mOwner, aMethod, null);
			}
		}
		#endregion
	}
}
