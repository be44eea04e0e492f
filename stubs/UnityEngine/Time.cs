// Stand-in for UnityEngine.Time: simulated clock advanced by EngineLoop.Step (scaled and unscaled).
namespace UnityEngine
{
	public static class Time
	{
		internal static float sTime;
		internal static float sDeltaTime;
		internal static float sUnscaledTime;
		internal static float sUnscaledDeltaTime;
		internal static float sFixedTime;
		internal static float sFixedDeltaTime = 0.02f;
		internal static float sTimeScale = 1f;
		internal static int sFrameCount;

		public static float time { get { return sTime; } }
		public static float deltaTime { get { return sDeltaTime; } }
		public static float unscaledDeltaTime { get { return sUnscaledDeltaTime; } }
		/// <summary>
		/// Follows the simulated unscaled clock, not wall time as in Unity.
		/// </summary>
		public static float realtimeSinceStartup { get { return sUnscaledTime; } }
		public static int frameCount { get { return sFrameCount; } }

		public static float fixedDeltaTime
		{
			get { return sFixedDeltaTime; }
			set { sFixedDeltaTime = value > 0.0001f ? value : 0.0001f; }
		}

		public static float timeScale
		{
			get { return sTimeScale; }
			// Unity also refuses values above 100.
			set { sTimeScale = value > 0f ? value : 0f; }
		}

		internal static void Reset()
		{
			sTime = sDeltaTime = sUnscaledTime = sUnscaledDeltaTime = sFixedTime = 0f;
			sFixedDeltaTime = 0.02f;
			sTimeScale = 1f;
			sFrameCount = 0;
		}
	}
}
