// Stand-in for UnityEngine.Object: base of every engine object; a destroyed object compares equal to null.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Object
	{
		private static int sNextID = 0;

		private string mName = "";
		private int mInstanceID = ++sNextID;
		internal bool mDestroyed = false;

		public HideFlags hideFlags { get; set; }

		public virtual string name
		{
			get { return mName; }
			set { mName = value; }
		}

		public override int GetHashCode() { return mInstanceID; }

		public override bool Equals(object iOther)
		{
			Object aOther = iOther as Object;
			if (iOther != null && aOther == null) { return false; }
			return this == aOther;
		}

		public override string ToString()
		{
			return (mDestroyed ? "null" : name) + " (" + GetType().FullName + ")";
		}

		#region Null semantics

		private static bool IsDead(Object iObject)
		{
			return ReferenceEquals(iObject, null) || iObject.mDestroyed;
		}

		public static bool operator ==(Object iA, Object iB)
		{
			bool aDeadA = IsDead(iA);
			bool aDeadB = IsDead(iB);
			if (aDeadA || aDeadB) { return aDeadA && aDeadB; }
			return ReferenceEquals(iA, iB);
		}

		public static bool operator !=(Object iA, Object iB) { return !(iA == iB); }

		public static implicit operator bool(Object iObject) { return !IsDead(iObject); }

		#endregion

		#region Instantiate

		public static Object Instantiate(Object iOriginal)
		{
			return Serialization.Instantiate(iOriginal, null, null);
		}

		public static T Instantiate<T>(T iOriginal) where T : Object
		{
			return (T)Serialization.Instantiate(iOriginal, null, null);
		}

		public static T Instantiate<T>(T iOriginal, Vector3 iPosition, Quaternion iRotation) where T : Object
		{
			return (T)Serialization.Instantiate(iOriginal, iPosition, iRotation);
		}

		// Plain copy of an object that is neither a GameObject nor a Component (Material, Mesh, ScriptableObject...).
		internal Object CloneObject()
		{
			Object aCopy = (Object)MemberwiseClone();
			aCopy.mInstanceID = ++sNextID;
			return aCopy;
		}

		#endregion

		#region Destroy

		public static void Destroy(Object iObject)
		{
			Destroy(iObject, 0f);
		}

		public static void Destroy(Object iObject, float iDelay)
		{
			if (IsDead(iObject)) { return; }
			EngineLoop.ScheduleDestroy(iObject, iDelay);
		}

		public static void DestroyImmediate(Object iObject)
		{
			if (IsDead(iObject)) { return; }
			EngineLoop.DestroyNow(iObject);
		}

		public static void DontDestroyOnLoad(Object iTarget)
		{
			GameObject aObject = iTarget as GameObject;
			if (aObject == null && iTarget is Component) { aObject = ((Component)iTarget).gameObject; }
			// Here a child marks its root, and the whole tree is kept; Unity warns that
			// DontDestroyOnLoad works only for root GameObjects.
			if (aObject != null) { aObject.transform.root.gameObject.mDontDestroyOnLoad = true; }
		}

		#endregion

		#region Find

		public static Object FindObjectOfType(Type iType)
		{
			Object[] aFound = FindObjectsOfType(iType);
			return aFound.Length > 0 ? aFound[0] : null;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			return (T)FindObjectOfType(typeof(T));
		}

		// Scene objects only (never assets), on active GameObjects, as Unity does.
		public static Object[] FindObjectsOfType(Type iType)
		{
			List<Object> aResult = new List<Object>();
			if (typeof(GameObject).IsAssignableFrom(iType) || iType == typeof(Object))
			{
				foreach (GameObject aObject in EngineLoop.sObjects)
				{
					if (!aObject.mDestroyed && aObject.activeInHierarchy) { aResult.Add(aObject); }
				}
			}
			foreach (Component aComponent in EngineLoop.sComponents)
			{
				if (!aComponent.mDestroyed && iType.IsInstanceOfType(aComponent) && aComponent.gameObject.activeInHierarchy) { aResult.Add(aComponent); }
			}
			foreach (ScriptableObject aObject in EngineLoop.sScriptableObjects)
			{
				if (!aObject.mDestroyed && iType.IsInstanceOfType(aObject)) { aResult.Add(aObject); }
			}
			// An array of the asked type, as Unity makes it (callers cast it with "as T[]").
			Object[] aTyped = (Object[])Array.CreateInstance(iType, aResult.Count);
			aResult.CopyTo(aTyped);
			return aTyped;
		}

		public static T[] FindObjectsOfType<T>() where T : Object
		{
			Object[] aFound = FindObjectsOfType(typeof(T));
			T[] aResult = new T[aFound.Length];
			for (int i = 0; i < aFound.Length; ++i) { aResult[i] = (T)aFound[i]; }
			return aResult;
		}

		#endregion
	}
}
