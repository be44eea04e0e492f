// Stand-in extra: the headless player loop that plays the engine's part; the host and the tests step it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	public static class EngineLoop
	{
		#region Settings (kept by Reset)
		/// <summary>Length of one frame in real (unscaled) seconds.</summary>
		public static float FrameSeconds = 1f / 60f;

		/// <summary>File that PlayerPrefs reads and writes.</summary>
		public static string PrefsPath = Environment.GetEnvironmentVariable("UNITY_PREFS_PATH") ?? "PlayerPrefs.prefs";

		/// <summary>Folder holding the Resources/*.xml prefabs.</summary>
		public static string ResourcesRoot = FindResourcesRoot();

		/// <summary>Applied by WWW to every URL (points the game's server at a local stand-in).</summary>
		public static Func<string, string> UrlRewrite;

		/// <summary>Where Debug.Log and the engine's own messages go.</summary>
		public static Action<string> Log = Console.WriteLine;

		/// <summary>Set by Application.Quit().</summary>
		public static bool Quit;
		#endregion

		// Scene objects and components (assets are never here), ScriptableObjects, levels, timed destroys.
		internal static List<GameObject> sObjects = new List<GameObject>();
		internal static List<Component> sComponents = new List<Component>();
		internal static List<ScriptableObject> sScriptableObjects = new List<ScriptableObject>();
		internal static int sAssetBuild;
		private static Dictionary<string, Action> sLevels = new Dictionary<string, Action>();
		private static List<KeyValuePair<Object, float>> sDestroys = new List<KeyValuePair<Object, float>>();
		private static Dictionary<Type, bool> sTicks = new Dictionary<Type, bool>();

		private static string FindResourcesRoot()
		{
			foreach (string aStart in new string[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
			{
				for (DirectoryInfo aDir = new DirectoryInfo(aStart); aDir != null; aDir = aDir.Parent)
				{
					string aPath = Path.Combine(aDir.FullName, "Resources");
					if (Directory.Exists(aPath)) { return aPath; }
				}
			}
			return null;
		}

		#region Public API
		/// <summary>A new run: every object goes at once (no callbacks), time, input, levels and caches are cleared, and Random restarts its sequence so runs repeat.</summary>
		public static void Reset()
		{
			foreach (GameObject aObject in sObjects.ToArray()) { MarkDestroyed(aObject); }
			foreach (ScriptableObject aObject in sScriptableObjects) { aObject.mDestroyed = true; }
			sObjects.Clear();
			sComponents.Clear();
			sScriptableObjects.Clear();
			sDestroys.Clear();
			sLevels.Clear();
			sAssetBuild = 0;
			Coroutines.Reset();
			Resources.Reset();
			PlayerPrefs.Reset();
			Time.Reset();
			Input.Reset();
			Random.seed = 0;
			Application.sLoadedLevelName = "";
			Application.targetFrameRate = 0;
			Quit = false;
		}

		public static void RegisterLevel(string iName, Action iLoad) { sLevels[iName] = iLoad; }

		/// <summary>Builds an XML file in the prefab format as an inactive asset (the host's placeholder maps).</summary>
		public static GameObject LoadPrefab(string iFile) { return PrefabLoader.Load(iFile); }

		/// <summary>Steps frames until that much real (unscaled) time has passed.</summary>
		public static void Run(float iSeconds)
		{
			int aFrames = (int)Math.Ceiling(iSeconds / FrameSeconds - 1e-4);
			for (int i = 0; i < aFrames; ++i) { Step(); }
		}

		/// <summary>Steps frames until the condition holds (checked before each frame) or the time is up.</summary>
		public static bool RunUntil(Func<bool> iCondition, float iMaxSeconds)
		{
			int aFrames = (int)Math.Ceiling(iMaxSeconds / FrameSeconds - 1e-4);
			for (int i = 0; i < aFrames; ++i)
			{
				if (iCondition()) { return true; }
				Step();
			}
			return iCondition();
		}

		/// <summary>One frame: Start, fixed steps, Update, Invoke, coroutines, engine ticks, LateUpdate, OnGUI, Destroy.</summary>
		public static void Step()
		{
			WWW.Pace();
			Input.NextFrame();
			float aDelta = FrameSeconds * Time.sTimeScale;
			Time.sFrameCount++;
			Time.sUnscaledDeltaTime = FrameSeconds;
			Time.sUnscaledTime += FrameSeconds;
			Time.sTime += aDelta;

			RunStarts();

			// Unlike Unity, there is no Time.maximumDeltaTime cap, so every fixed step owed runs
			// in this frame. For example, timeScale 100 with FrameSeconds 1/60 queues about 1.67 s
			// of fixed steps in one Step.
			while (Time.sFixedTime + Time.sFixedDeltaTime <= Time.sTime + 1e-5f)
			{
				Time.sFixedTime += Time.sFixedDeltaTime;
				Time.sDeltaTime = Time.sFixedDeltaTime;
				CallAll("FixedUpdate");
				Physics.Simulate(Time.sFixedDeltaTime);
			}
			Time.sDeltaTime = aDelta;

			CallAll("Update");
			Coroutines.StepInvokes();
			Coroutines.Step();
			foreach (Component aComponent in sComponents.ToArray())
			{
				if (!aComponent.mDestroyed && HasTick(aComponent.GetType()) && aComponent.mGameObject.activeInHierarchy)
				{
					try { aComponent.EngineTick(aDelta); }
					catch (Exception aException) { Debug.LogException(aException); }
				}
			}
			CallAll("LateUpdate");
			// OnGUI is called once per frame here with no GUI event pass. Unity calls it at least
			// twice a frame, for layout and repaint, and again for input events.
			CallAll("OnGUI");
			RunDestroys();
		}
		#endregion

		#region Frame phases
		private static bool HasTick(Type iType)
		{
			bool aHas;
			if (!sTicks.TryGetValue(iType, out aHas))
			{
				MethodInfo aMethod = iType.GetMethod("EngineTick", BindingFlags.Instance | BindingFlags.NonPublic);
				aHas = aMethod != null && aMethod.DeclaringType != typeof(Component);
				sTicks[iType] = aHas;
			}
			return aHas;
		}

		private static bool IsLive(MonoBehaviour iBehaviour)
		{
			return !iBehaviour.mDestroyed && iBehaviour.mBehaviourEnabled && iBehaviour.mAwoken && iBehaviour.mGameObject.activeInHierarchy;
		}

		private static void RunStarts()
		{
			foreach (Component aComponent in sComponents.ToArray())
			{
				MonoBehaviour aBehaviour = aComponent as MonoBehaviour;
				if (aBehaviour == null || aBehaviour.mStarted || !IsLive(aBehaviour)) { continue; }
				aBehaviour.mStarted = true;
				object aResult = Messages.Call(aBehaviour, "Start");
				if (aResult is IEnumerator) { aBehaviour.StartCoroutine((IEnumerator)aResult); }
			}
		}

		private static void CallAll(string iMessage)
		{
			foreach (Component aComponent in sComponents.ToArray())
			{
				MonoBehaviour aBehaviour = aComponent as MonoBehaviour;
				if (aBehaviour == null || !aBehaviour.mStarted || !IsLive(aBehaviour)) { continue; }
				MethodInfo aMethod = Messages.Find(aBehaviour.GetType(), iMessage);
				if (aMethod != null && aMethod.GetParameters().Length == 0) { Messages.Invoke(aBehaviour, aMethod, null); }
			}
		}
		#endregion

		#region Lifecycle
		internal static Component AddComponent(GameObject iObject, Type iType)
		{
			if (iObject.mDestroyed || !typeof(Component).IsAssignableFrom(iType) || iType.IsAbstract) { return null; }
			if (iType == typeof(Transform)) { return null; }
			// Only m_Type0 of each RequireComponent is added here, whereas Unity adds every type
			// the attribute names, up to three.
			foreach (RequireComponent aRequire in iType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type aRequired = aRequire.m_Type0;
				if (aRequired != null && iObject.GetComponent(aRequired) == null) { AddComponent(iObject, aRequired); }
			}
			Component aComponent = (Component)Activator.CreateInstance(iType, true);
			Serialization.InitDefaults(aComponent);
			iObject.Attach(aComponent);
			if (iObject.activeInHierarchy) { Activate(new List<Component> { aComponent }); }
			return aComponent;
		}

		// Awake for those not yet awoken, then OnEnable for the enabled ones.
		internal static void Activate(List<Component> iComponents)
		{
			// Every Awake in the list runs before any OnEnable. Unity instead calls each script's
			// OnEnable right after that script's own Awake.
			foreach (Component aComponent in iComponents)
			{
				if (aComponent.mAwoken || aComponent.mDestroyed || !aComponent.mGameObject.activeInHierarchy) { continue; }
				aComponent.mAwoken = true;
				if (aComponent is MonoBehaviour) { Messages.Call(aComponent, "Awake"); }
			}
			foreach (Component aComponent in iComponents)
			{
				Behaviour aBehaviour = aComponent as Behaviour;
				if (aBehaviour == null || aBehaviour.mEnableCalled || aBehaviour.mDestroyed || !aBehaviour.mAwoken) { continue; }
				if (!aBehaviour.mBehaviourEnabled || !aBehaviour.mGameObject.activeInHierarchy) { continue; }
				aBehaviour.mEnableCalled = true;
				if (aBehaviour is MonoBehaviour) { Messages.Call(aBehaviour, "OnEnable"); }
			}
		}

		private static void Deactivate(List<Component> iComponents)
		{
			foreach (Component aComponent in iComponents)
			{
				if (!aComponent.mEnableCalled) { continue; }
				aComponent.mEnableCalled = false;
				if (aComponent is MonoBehaviour) { Messages.Call(aComponent, "OnDisable"); }
			}
		}

		internal static void EnabledChanged(Behaviour iBehaviour)
		{
			if (iBehaviour.mDestroyed || iBehaviour.mGameObject == null || !iBehaviour.mGameObject.activeInHierarchy) { return; }
			if (iBehaviour.mBehaviourEnabled) { Activate(new List<Component> { iBehaviour }); }
			else { Deactivate(new List<Component> { iBehaviour }); }
		}

		private static void CollectTree(Transform iTransform, List<GameObject> oObjects)
		{
			oObjects.Add(iTransform.gameObject);
			foreach (Transform aChild in iTransform.mChildren) { CollectTree(aChild, oObjects); }
		}

		// Applies a change to active flags or parents, then runs Awake/OnEnable or OnDisable where activeInHierarchy changed.
		internal static void ChangeHierarchy(GameObject iObject, Action iChange)
		{
			List<GameObject> aObjects = new List<GameObject>();
			CollectTree(iObject.transform, aObjects);
			bool[] aBefore = new bool[aObjects.Count];
			for (int i = 0; i < aObjects.Count; ++i) { aBefore[i] = aObjects[i].activeInHierarchy; }
			iChange();
			List<Component> aActivated = new List<Component>();
			List<Component> aDeactivated = new List<Component>();
			for (int i = 0; i < aObjects.Count; ++i)
			{
				bool aAfter = aObjects[i].activeInHierarchy;
				if (aAfter == aBefore[i]) { continue; }
				(aAfter ? aActivated : aDeactivated).AddRange(aObjects[i].mComponents);
				if (!aAfter)
				{
					foreach (Component aComponent in aObjects[i].mComponents)
					{
						if (aComponent is MonoBehaviour) { Coroutines.StopAll((MonoBehaviour)aComponent); }
					}
				}
			}
			Deactivate(aDeactivated);
			Activate(aActivated);
		}
		#endregion

		#region Destroy
		internal static void ScheduleDestroy(Object iObject, float iDelay)
		{
			GameObject aObject = iObject as GameObject;
			Component aComponent = iObject as Component;
			if (aObject != null && aObject.mIsAsset || aComponent != null && aComponent.mGameObject != null && aComponent.mGameObject.mIsAsset)
			{
				Debug.LogError("Destroying assets is not permitted to avoid data loss.");
				return;
			}
			sDestroys.Add(new KeyValuePair<Object, float>(iObject, Time.sTime + Math.Max(0f, iDelay)));
		}

		private static void RunDestroys()
		{
			foreach (KeyValuePair<Object, float> aEntry in sDestroys.ToArray())
			{
				if (aEntry.Value > Time.sTime + 1e-5f) { continue; }
				sDestroys.RemoveAt(sDestroys.FindIndex(iEach => ReferenceEquals(iEach.Key, aEntry.Key) && iEach.Value == aEntry.Value));
				if (!aEntry.Key.mDestroyed) { DestroyNow(aEntry.Key); }
			}
		}

		internal static void DestroyNow(Object iObject)
		{
			GameObject aObject = iObject as GameObject;
			Component aComponent = iObject as Component;
			if (aObject != null)
			{
				List<GameObject> aObjects = new List<GameObject>();
				CollectTree(aObject.transform, aObjects);
				List<Component> aComponents = new List<Component>();
				foreach (GameObject aEach in aObjects) { aComponents.AddRange(aEach.mComponents); }
				if (aObject.activeInHierarchy) { Deactivate(aComponents); }
				foreach (Component aEach in aComponents) { Destroyed(aEach); }
				if (aObject.transform.mParent != null) { aObject.transform.mParent.mChildren.Remove(aObject.transform); }
				foreach (GameObject aEach in aObjects) { MarkDestroyed(aEach); }
			}
			else if (aComponent != null)
			{
				// Destroying a Transform returns silently here, whereas Unity logs an error
				// telling the caller to destroy the GameObject instead.
				if (aComponent is Transform) { return; }
				if (aComponent.mGameObject.activeInHierarchy) { Deactivate(new List<Component> { aComponent }); }
				Destroyed(aComponent);
				aComponent.mGameObject.mComponents.Remove(aComponent);
				sComponents.Remove(aComponent);
				aComponent.mDestroyed = true;
			}
			else
			{
				if (iObject is ScriptableObject)
				{
					Messages.Call(iObject, "OnDisable");
					Messages.Call(iObject, "OnDestroy");
					sScriptableObjects.Remove((ScriptableObject)iObject);
				}
				iObject.mDestroyed = true;
			}
		}

		private static void Destroyed(Component iComponent)
		{
			if (iComponent is MonoBehaviour)
			{
				MonoBehaviour aBehaviour = (MonoBehaviour)iComponent;
				Coroutines.StopAll(aBehaviour);
				Coroutines.CancelInvoke(aBehaviour, null);
				if (aBehaviour.mAwoken && !aBehaviour.mDestroyed) { Messages.Call(aBehaviour, "OnDestroy"); }
			}
		}

		private static void MarkDestroyed(GameObject iObject)
		{
			// Removed before they are marked: a destroyed object no longer equals itself.
			foreach (Component aComponent in iObject.mComponents)
			{
				sComponents.Remove(aComponent);
				aComponent.mDestroyed = true;
			}
			sObjects.Remove(iObject);
			iObject.mDestroyed = true;
		}
		#endregion

		#region Levels
		// Non-additive load: roots not kept by DontDestroyOnLoad go now, then the registered loader makes the level.
		internal static void LoadLevel(string iName)
		{
			// The old roots go and the new level is built at once, inside the calling frame, while
			// Unity's non-additive load completes only at the next frame. Unity also logs an
			// error, not a warning, for a level it cannot load.
			foreach (GameObject aObject in sObjects.ToArray())
			{
				if (!aObject.mDestroyed && aObject.transform.mParent == null && !aObject.mDontDestroyOnLoad) { DestroyNow(aObject); }
			}
			Application.sLoadedLevelName = iName;
			Action aLoad;
			if (sLevels.TryGetValue(iName, out aLoad)) { aLoad(); }
			else { Debug.LogWarning("Level '" + iName + "' is not registered; nothing is loaded."); }
		}
		#endregion
	}
}
