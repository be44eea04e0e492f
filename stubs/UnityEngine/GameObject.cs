// Stand-in for UnityEngine.GameObject: components, tag, layer, active state (with the Unity 4 members).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal List<Component> mComponents = new List<Component>();
		internal Transform mTransform;
		internal bool mActiveSelf = true;
		internal bool mIsAsset;
		internal bool mDontDestroyOnLoad;
		private string mTag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string iName)
		{
			name = iName;
			mIsAsset = EngineLoop.sAssetBuild > 0;
			mTransform = new Transform();
			Attach(mTransform);
			if (!mIsAsset) { EngineLoop.sObjects.Add(this); }
		}

		public Transform transform { get { return mTransform; } }

		/// <summary>
		/// Any int is kept here; Unity rejects a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get { return mTag; }
			// Any string is kept here, and null becomes Untagged; Unity throws when the tag is not
			// defined in its tag manager.
			set { mTag = value ?? "Untagged"; }
		}

		#region Active state
		public bool activeSelf { get { return mActiveSelf; } }

		public bool activeInHierarchy
		{
			get
			{
				if (mIsAsset || mDestroyed || !mActiveSelf) { return false; }
				Transform aParent = mTransform.parent;
				return aParent == null || aParent.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (mActiveSelf == value) { return; }
			EngineLoop.ChangeHierarchy(this, () => mActiveSelf = value);
		}

		public void SetActiveRecursively(bool iState)
		{
			EngineLoop.ChangeHierarchy(this, () => SetSelfRecursively(mTransform, iState));
		}

		private static void SetSelfRecursively(Transform iTransform, bool iState)
		{
			iTransform.gameObject.mActiveSelf = iState;
			foreach (Transform aChild in iTransform.mChildren) { SetSelfRecursively(aChild, iState); }
		}
		#endregion

		#region Components
		internal void Attach(Component iComponent)
		{
			iComponent.mGameObject = this;
			mComponents.Add(iComponent);
			if (!mIsAsset) { EngineLoop.sComponents.Add(iComponent); }
			iComponent.EngineAttach();
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		public Component AddComponent(Type iType)
		{
			return EngineLoop.AddComponent(this, iType);
		}

		public T GetComponent<T>()
		{
			foreach (Component aComponent in mComponents)
			{
				if (aComponent is T && !aComponent.mDestroyed) { return (T)(object)aComponent; }
			}
			return default(T);
		}

		public Component GetComponent(Type iType)
		{
			foreach (Component aComponent in mComponents)
			{
				if (iType.IsInstanceOfType(aComponent) && !aComponent.mDestroyed) { return aComponent; }
			}
			return null;
		}

		public T[] GetComponents<T>()
		{
			List<T> aResult = new List<T>();
			Collect(aResult, false, true);
			return aResult.ToArray();
		}

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool iIncludeInactive)
		{
			T[] aFound = GetComponentsInChildren<T>(iIncludeInactive);
			return aFound.Length > 0 ? aFound[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

		// Depth first, this object first; inactive objects only when asked for.
		public T[] GetComponentsInChildren<T>(bool iIncludeInactive)
		{
			List<T> aResult = new List<T>();
			Collect(aResult, true, iIncludeInactive);
			return aResult.ToArray();
		}

		public T GetComponentInParent<T>()
		{
			for (Transform aTransform = mTransform; aTransform != null; aTransform = aTransform.parent)
			{
				if (!aTransform.gameObject.activeInHierarchy) { continue; }
				T aFound = aTransform.gameObject.GetComponent<T>();
				if (aFound != null) { return aFound; }
			}
			return default(T);
		}

		private void Collect<T>(List<T> oResult, bool iChildren, bool iIncludeInactive)
		{
			if (!iIncludeInactive && !(mIsAsset ? mActiveSelf : activeInHierarchy)) { return; }
			foreach (Component aComponent in mComponents)
			{
				if (aComponent is T && !aComponent.mDestroyed) { oResult.Add((T)(object)aComponent); }
			}
			if (!iChildren) { return; }
			foreach (Transform aChild in mTransform.mChildren.ToArray())
			{
				aChild.gameObject.Collect(oResult, true, iIncludeInactive);
			}
		}
		#endregion

		#region Shortcuts (Unity 4)
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		#endregion

		#region Messages
		public void SendMessage(string iMethodName) { SendMessage(iMethodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string iMethodName, object iValue) { SendMessage(iMethodName, iValue, SendMessageOptions.RequireReceiver); }

		public void SendMessage(string iMethodName, object iValue, SendMessageOptions iOptions)
		{
			bool aReceived = Messages.Send(this, iMethodName, iValue);
			if (!aReceived && iOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("SendMessage " + iMethodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string iMethodName) { BroadcastMessage(iMethodName, null, SendMessageOptions.RequireReceiver); }

		public void BroadcastMessage(string iMethodName, object iValue, SendMessageOptions iOptions)
		{
			bool aReceived = Broadcast(mTransform, iMethodName, iValue);
			if (!aReceived && iOptions == SendMessageOptions.RequireReceiver)
			{
				Debug.LogError("BroadcastMessage " + iMethodName + " has no receiver!");
			}
		}

		private static bool Broadcast(Transform iTransform, string iMethodName, object iValue)
		{
			bool aReceived = Messages.Send(iTransform.gameObject, iMethodName, iValue);
			foreach (Transform aChild in iTransform.mChildren.ToArray())
			{
				aReceived |= Broadcast(aChild, iMethodName, iValue);
			}
			return aReceived;
		}
		#endregion

		#region Find
		public static GameObject Find(string iName)
		{
			if (string.IsNullOrEmpty(iName)) { return null; }
			string[] aParts = iName.TrimStart('/').Split(new char[] { '/' }, 2);
			foreach (GameObject aObject in EngineLoop.sObjects.ToArray())
			{
				if (aObject.mDestroyed || !aObject.activeInHierarchy) { continue; }
				if (iName.StartsWith("/") && aObject.mTransform.parent != null) { continue; }
				if (aObject.name != aParts[0]) { continue; }
				if (aParts.Length == 1) { return aObject; }
				Transform aFound = aObject.mTransform.Find(aParts[1]);
				if (aFound != null && aFound.gameObject.activeInHierarchy) { return aFound.gameObject; }
			}
			return null;
		}

		public static GameObject FindWithTag(string iTag)
		{
			GameObject[] aFound = FindGameObjectsWithTag(iTag);
			return aFound.Length > 0 ? aFound[0] : null;
		}

		public static GameObject FindGameObjectWithTag(string iTag) { return FindWithTag(iTag); }

		/// <summary>
		/// A tag that is not defined gives an empty array in this stub (so FindWithTag gives null),
		/// unlike Unity, which throws.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string iTag)
		{
			List<GameObject> aResult = new List<GameObject>();
			foreach (GameObject aObject in EngineLoop.sObjects)
			{
				if (!aObject.mDestroyed && aObject.mTag == iTag && aObject.activeInHierarchy) { aResult.Add(aObject); }
			}
			return aResult.ToArray();
		}
		#endregion
	}
}
