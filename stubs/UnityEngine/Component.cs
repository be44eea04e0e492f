// Stand-in for UnityEngine.Component: a part of a GameObject, with the Unity 4 shortcut properties.

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject mGameObject;

		// Lifecycle bookkeeping kept by EngineLoop.
		internal bool mAwoken;
		internal bool mStarted;
		internal bool mEnableCalled;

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

		#region Shortcuts (Unity 4)
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		#endregion

		#region GetComponent
		public T GetComponent<T>() { return mGameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return mGameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return mGameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return mGameObject.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool iIncludeInactive) { return mGameObject.GetComponentsInChildren<T>(iIncludeInactive); }
		public T GetComponentInParent<T>() { return mGameObject.GetComponentInParent<T>(); }
		#endregion

		#region Messages
		public void BroadcastMessage(string iMethodName) { mGameObject.BroadcastMessage(iMethodName); }
		#endregion
	}
}
