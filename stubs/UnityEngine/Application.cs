// Stand-in for UnityEngine.Application: headless player facts; LoadLevelAsync runs levels registered with EngineLoop.
using System;

namespace UnityEngine
{
	public static class Application
	{
		internal static string sLoadedLevelName = "";

		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; }

		public static void Quit() { EngineLoop.Quit = true; }

		// Like a non-additive load: every root not kept by DontDestroyOnLoad goes, then the level's objects are made.
		// The operation is done on the next frame.
		public static AsyncOperation LoadLevelAsync(string iName)
		{
			EngineLoop.LoadLevel(iName);
			return new AsyncOperation(Time.frameCount + 1);
		}
	}
}
