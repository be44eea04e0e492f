// Stand-in for UnityEngine.AndroidJNI: off Android there is no Java VM, so no class is found and
// every other call does nothing and answers the default (zero handle, false, null).
// Stand-in extras: a test may say which Java classes a device would have (HasClass); their fields
// and methods then resolve, and each method called on them is recorded by name in Calls.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static Func<string, bool> HasClass = iName => false;
		public static readonly List<string> Calls = new List<string>();

		private static readonly List<string> sNames = new List<string>();

		public static IntPtr FindClass(string iName) { return HasClass(iName) ? Handle(iName) : IntPtr.Zero; }
		public static void ExceptionClear() { }
		public static IntPtr GetMethodID(IntPtr iClazz, string iName, string iSig) { return iClazz == IntPtr.Zero ? IntPtr.Zero : Handle(iName); }
		public static IntPtr GetStaticFieldID(IntPtr iClazz, string iName, string iSig) { return iClazz == IntPtr.Zero ? IntPtr.Zero : Handle(iName); }
		public static IntPtr GetStaticObjectField(IntPtr iClazz, IntPtr iFieldID) { return iFieldID; }
		public static IntPtr NewGlobalRef(IntPtr iObj) { return iObj; }
		public static IntPtr NewStringUTF(string iBytes) { return IntPtr.Zero; }
		public static void CallVoidMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { Record(iMethodID); }
		public static bool CallBooleanMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { Record(iMethodID); return false; }
		public static string CallStringMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { Record(iMethodID); return null; }

		private static IntPtr Handle(string iName)
		{
			if (!sNames.Contains(iName)) { sNames.Add(iName); }
			return new IntPtr(sNames.IndexOf(iName) + 1);
		}

		private static void Record(IntPtr iMethodID)
		{
			if (iMethodID != IntPtr.Zero) { Calls.Add(sNames[(int)iMethodID - 1]); }
		}
	}
}
