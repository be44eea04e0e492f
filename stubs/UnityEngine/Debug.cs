// Stand-in for UnityEngine.Debug: log lines go to EngineLoop.Log; drawing helpers do nothing headless.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		private static void Write(string iPrefix, object iMessage)
		{
			Action<string> aLog = EngineLoop.Log;
			if(aLog == null) { return; }
			aLog(iPrefix + ((iMessage != null) ? iMessage.ToString() : "Null"));
		}

		/// <summary>False, as a release build answers; only a test's own call sets it.</summary>
		public static bool isDebugBuild { get; set; }

		public static void Log(object iMessage) { Write("", iMessage); }
		public static void LogWarning(object iMessage) { Write("[Warning] ", iMessage); }
		public static void LogError(object iMessage) { Write("[Error] ", iMessage); }
		public static void LogException(Exception iException) { Write("[Exception] ", iException); }
	}
}
