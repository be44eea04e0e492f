// Stand-in for UnityEngine.MonoBehaviour: the game's script base with coroutines and Invoke.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public bool useGUILayout { get; set; }

		public static void print(object iMessage) { Debug.Log(iMessage); }

		#region Coroutines
		public Coroutine StartCoroutine(IEnumerator iRoutine)
		{
			return Coroutines.Start(this, iRoutine, null);
		}

		public Coroutine StartCoroutine(string iMethodName)
		{
			return StartCoroutine(iMethodName, null);
		}

		public Coroutine StartCoroutine(string iMethodName, object iValue)
		{
			MethodInfo aMethod = Messages.Find(GetType(), iMethodName);
			if (aMethod == null)
			{
				Debug.LogError("Coroutine '" + iMethodName + "' couldn't be started!");
				return null;
			}
			IEnumerator aRoutine = Messages.Invoke(this, aMethod, iValue, iValue != null) as IEnumerator;
			return aRoutine != null ? Coroutines.Start(this, aRoutine, iMethodName) : null;
		}

		public Coroutine StartCoroutine_Auto(IEnumerator iRoutine) { return StartCoroutine(iRoutine); }

		public void StopCoroutine(string iMethodName) { Coroutines.Stop(this, iMethodName, null, null); }
		public void StopCoroutine(IEnumerator iRoutine) { Coroutines.Stop(this, null, iRoutine, null); }
		public void StopCoroutine(Coroutine iRoutine) { Coroutines.Stop(this, null, null, iRoutine); }
		public void StopAllCoroutines() { Coroutines.StopAll(this); }
		#endregion

		#region Invoke
		public void Invoke(string iMethodName, float iTime) { Coroutines.AddInvoke(this, iMethodName, iTime, -1f); }
		public void InvokeRepeating(string iMethodName, float iTime, float iRepeatRate) { Coroutines.AddInvoke(this, iMethodName, iTime, iRepeatRate); }
		public void CancelInvoke() { Coroutines.CancelInvoke(this, null); }
		public void CancelInvoke(string iMethodName) { Coroutines.CancelInvoke(this, iMethodName); }
		public bool IsInvoking() { return Coroutines.IsInvoking(this, null); }
		public bool IsInvoking(string iMethodName) { return Coroutines.IsInvoking(this, iMethodName); }
		#endregion
	}
}
