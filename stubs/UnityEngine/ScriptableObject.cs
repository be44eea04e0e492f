// Stand-in for UnityEngine.ScriptableObject: a data object outside the scene (Awake/OnEnable at creation).
using System;

namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type iType)
		{
			ScriptableObject aObject = (ScriptableObject)Activator.CreateInstance(iType, true);
			aObject.name = "";
			EngineLoop.sScriptableObjects.Add(aObject);
			Messages.Call(aObject, "Awake");
			Messages.Call(aObject, "OnEnable");
			return aObject;
		}

		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }
	}
}
