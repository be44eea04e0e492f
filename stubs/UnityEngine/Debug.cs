// Stand-in for UnityEngine.Debug: log lines go to EngineLoop.Log; drawing helpers do nothing headless.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild { get { return true; } }

		private static void Write(string iPrefix, object iMessage)
		{
			Action<string> aLog = EngineLoop.Log;
			if(aLog == null) { return; }
			aLog(iPrefix + ((iMessage != null) ? iMessage.ToString() : "Null"));
		}

		public static void Log(object iMessage) { Write("", iMessage); }
		public static void Log(object iMessage, Object iContext) { Write("", iMessage); }
		public static void LogWarning(object iMessage) { Write("[Warning] ", iMessage); }
		public static void LogWarning(object iMessage, Object iContext) { Write("[Warning] ", iMessage); }
		public static void LogError(object iMessage) { Write("[Error] ", iMessage); }
		public static void LogError(object iMessage, Object iContext) { Write("[Error] ", iMessage); }
		public static void LogException(Exception iException) { Write("[Exception] ", iException); }
		public static void LogException(Exception iException, Object iContext) { Write("[Exception] ", iException); }

		public static void Assert(bool iCondition)
		{
			if(!iCondition) { Write("[Assert] ", "Assertion failed"); }
		}

		public static void Assert(bool iCondition, object iMessage)
		{
			if(!iCondition) { Write("[Assert] ", iMessage); }
		}

		public static void DrawLine(Vector3 iStart, Vector3 iEnd) { }
		public static void DrawLine(Vector3 iStart, Vector3 iEnd, Color iColor) { }
		public static void DrawLine(Vector3 iStart, Vector3 iEnd, Color iColor, float iDuration) { }
		public static void DrawRay(Vector3 iStart, Vector3 iDir) { }
		public static void DrawRay(Vector3 iStart, Vector3 iDir, Color iColor) { }
		public static void DrawRay(Vector3 iStart, Vector3 iDir, Color iColor, float iDuration) { }
		public static void Break() { }
	}
}
