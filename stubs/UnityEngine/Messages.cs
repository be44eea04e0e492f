// Engine internals: finds and calls script methods by name (Unity's "messages"), private ones too, cached per type.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		private const BindingFlags kFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		private static Dictionary<Type, Dictionary<string, MethodInfo>> sCache = new Dictionary<Type, Dictionary<string, MethodInfo>>();

		// The most derived method of that name declared by the script's own classes (not by the engine's).
		internal static MethodInfo Find(Type iType, string iName)
		{
			Dictionary<string, MethodInfo> aMethods;
			if (!sCache.TryGetValue(iType, out aMethods))
			{
				aMethods = new Dictionary<string, MethodInfo>();
				sCache[iType] = aMethods;
			}
			MethodInfo aMethod;
			if (aMethods.TryGetValue(iName, out aMethod)) { return aMethod; }
			for (Type aType = iType; aType != null && aType.Assembly != typeof(Object).Assembly; aType = aType.BaseType)
			{
				foreach (MethodInfo aCandidate in aType.GetMethods(kFlags))
				{
					if (aCandidate.Name != iName || aCandidate.IsGenericMethodDefinition || aCandidate.GetParameters().Length > 1) { continue; }
					if (aMethod == null || aCandidate.GetParameters().Length < aMethod.GetParameters().Length) { aMethod = aCandidate; }
				}
				if (aMethod != null) { break; }
			}
			aMethods[iName] = aMethod;
			return aMethod;
		}

		// Calls a message; an exception is logged, as Unity does, and the loop goes on.
		internal static object Invoke(Object iTarget, MethodInfo iMethod, object iValue)
		{
			ParameterInfo[] aParameters = iMethod.GetParameters();
			object[] aArguments = null;
			if (aParameters.Length == 1)
			{
				Type aType = aParameters[0].ParameterType;
				object aValue = iValue;
				if (aValue == null && aType.IsValueType) { aValue = Activator.CreateInstance(aType); }
				aArguments = new object[] { aValue };
			}
			try
			{
				return iMethod.Invoke(iTarget, aArguments);
			}
			catch (TargetInvocationException aException)
			{
				Debug.LogException(aException.InnerException ?? aException);
			}
			catch (ArgumentException aException)
			{
				Debug.LogException(aException);
			}
			return null;
		}

		// Engine messages without an argument (Awake, Start...): only a method without parameters answers.
		internal static object Call(Object iTarget, string iName)
		{
			MethodInfo aMethod = Find(iTarget.GetType(), iName);
			return aMethod != null && aMethod.GetParameters().Length == 0 ? Invoke(iTarget, aMethod, null) : null;
		}

		// SendMessage: every script of an active object (enabled or not) that has the method.
		internal static bool Send(GameObject iObject, string iName, object iValue)
		{
			if (iObject == null || !iObject.activeInHierarchy) { return false; }
			bool aReceived = false;
			foreach (Component aComponent in iObject.mComponents.ToArray())
			{
				if (aComponent.mDestroyed || !(aComponent is MonoBehaviour)) { continue; }
				MethodInfo aMethod = Find(aComponent.GetType(), iName);
				if (aMethod == null) { continue; }
				aReceived = true;
				object aResult = Invoke(aComponent, aMethod, iValue);
				// A message that is a coroutine runs as one.
				if (aResult is System.Collections.IEnumerator)
				{
					((MonoBehaviour)aComponent).StartCoroutine((System.Collections.IEnumerator)aResult);
				}
			}
			return aReceived;
		}
	}
}
