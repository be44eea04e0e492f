// Stand-in for UnityEngine.Component: a part of a GameObject, with the Unity 4 shortcut properties.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		// Lifecycle bookkeeping kept by EngineLoop.
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnableCalled;
		internal bool mPendingDestroy;

		/// <summary>
		/// Engine hook: called once per frame (after Update and coroutines, before LateUpdate) with the scaled
		/// delta time, for every scene component whose type overrides it and whose GameObject is active in the
		/// hierarchy (whether or not it is enabled). Engine components use it to advance their own time
		/// (Animation, Animator, ParticleSystem, AudioSource...). Never called on assets.
		/// </summary>
		internal virtual void EngineTick(float iDeltaTime) { }

		/// <summary>Engine hook: called once when the component is attached to its GameObject (scene or asset).</summary>
		internal virtual void EngineAttach() { }

		public GameObject gameObject { get { return mGameObject; } }
		public Transform transform { get { return mGameObject != null ? mGameObject.transform : null; } }

		public override string name
		{
			get { return mGameObject != null ? mGameObject.name : base.name; }
			set { if (mGameObject != null) { mGameObject.name = value; } else { base.name = value; } }
		}

		public string tag
		{
			get { return mGameObject.tag; }
			set { mGameObject.tag = value; }
		}

		public bool CompareTag(string iTag) { return mGameObject.CompareTag(iTag); }

		#region Shortcuts (Unity 4)
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		#endregion

		#region GetComponent
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public Component GetComponent(Type iType) { return mGameObject.GetComponent(iType); }
		public Component GetComponent(string iType) { return mGameObject.GetComponent(iType); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public Component[] GetComponents(Type iType) { return mGameObject.GetComponents(iType); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool iIncludeInactive) { return mGameObject.GetComponentInChildren<T>(iIncludeInactive); }
		public Component GetComponentInChildren(Type iType) { return mGameObject.GetComponentInChildren(iType); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool iIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(iIncludeInactive); }
		public Component[] GetComponentsInChildren(Type iType, bool iIncludeInactive = false) { return mGameObject.GetComponentsInChildren(iType, iIncludeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		#endregion

		#region Messages
		public void SendMessage(string iMethodName) { mGameObject.SendMessage(iMethodName); }
		public void SendMessage(string iMethodName, object iValue) { mGameObject.SendMessage(iMethodName, iValue); }
		public void SendMessage(string iMethodName, object iValue, SendMessageOptions iOptions) { mGameObject.SendMessage(iMethodName, iValue, iOptions); }
		public void SendMessage(string iMethodName, SendMessageOptions iOptions) { mGameObject.SendMessage(iMethodName, iOptions); }
		public void SendMessageUpwards(string iMethodName) { mGameObject.SendMessageUpwards(iMethodName); }
		public void SendMessageUpwards(string iMethodName, object iValue) { mGameObject.SendMessageUpwards(iMethodName, iValue); }
		public void SendMessageUpwards(string iMethodName, object iValue, SendMessageOptions iOptions) { mGameObject.SendMessageUpwards(iMethodName, iValue, iOptions); }
		public void BroadcastMessage(string iMethodName) { mGameObject.BroadcastMessage(iMethodName); }
		public void BroadcastMessage(string iMethodName, object iValue) { mGameObject.BroadcastMessage(iMethodName, iValue); }
		public void BroadcastMessage(string iMethodName, object iValue, SendMessageOptions iOptions) { mGameObject.BroadcastMessage(iMethodName, iValue, iOptions); }
		public void BroadcastMessage(string iMethodName, SendMessageOptions iOptions) { mGameObject.BroadcastMessage(iMethodName, iOptions); }
		#endregion
	}
}
