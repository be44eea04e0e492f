// Stand-in for UnityEngine.Application: headless player facts; LoadLevelAsync runs levels registered with EngineLoop.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		internal static string sLoadedLevelName = "";

		public static bool isPlaying { get { return true; } }
		public static bool isEditor { get { return false; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static NetworkReachability internetReachability { get { return NetworkReachability.NotReachable; } }
		public static int targetFrameRate { get; set; }
		public static string loadedLevelName { get { return sLoadedLevelName; } }
		public static bool isLoadingLevel { get; internal set; }

		public static string persistentDataPath
		{
			get { return Path.GetDirectoryName(Path.GetFullPath(EngineLoop.PrefsPath)); }
		}

		public static void Quit() { EngineLoop.Quit = true; }

		public static void OpenURL(string iUrl) { Debug.Log("OpenURL: " + iUrl); }

		// Like a non-additive load: every root not kept by DontDestroyOnLoad goes, then the level's objects are made.
		// The operation is done on the next frame.
		public static AsyncOperation LoadLevelAsync(string iName)
		{
			EngineLoop.LoadLevel(iName);
			return new AsyncOperation(Time.frameCount + 1);
		}

		public static void LoadLevel(string iName) { EngineLoop.LoadLevel(iName); }
	}
}
