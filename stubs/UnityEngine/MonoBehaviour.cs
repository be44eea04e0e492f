// Stand-in for UnityEngine.MonoBehaviour: the game's script base with coroutines and Invoke.
using System.Collections;
using System.Reflection;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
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
			IEnumerator aRoutine = Messages.Invoke(this, aMethod, iValue) as IEnumerator;
			return aRoutine != null ? Coroutines.Start(this, aRoutine, iMethodName) : null;
		}

		public void StopCoroutine(string iMethodName) { Coroutines.Stop(this, iMethodName); }
		#endregion

		#region Invoke
		public void Invoke(string iMethodName, float iTime) { Coroutines.AddInvoke(this, iMethodName, iTime, -1f); }
		public void InvokeRepeating(string iMethodName, float iTime, float iRepeatRate) { Coroutines.AddInvoke(this, iMethodName, iTime, iRepeatRate); }
		#endregion
	}
}
