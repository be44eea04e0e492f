// Stand-in for UnityEngine.AndroidJNI: off Android there is no Java VM, so no class is found and
// every other call does nothing and answers the default (zero handle, false, null).
using System;

namespace UnityEngine
{
	public static class AndroidJNI
	{
		public static IntPtr FindClass(string iName) { return IntPtr.Zero; }
		public static IntPtr ExceptionOccurred() { return IntPtr.Zero; }
		public static void ExceptionClear() { }
		public static void ExceptionDescribe() { }
		public static IntPtr GetMethodID(IntPtr iClazz, string iName, string iSig) { return IntPtr.Zero; }
		public static IntPtr GetStaticFieldID(IntPtr iClazz, string iName, string iSig) { return IntPtr.Zero; }
		public static IntPtr GetStaticObjectField(IntPtr iClazz, IntPtr iFieldID) { return IntPtr.Zero; }
		public static IntPtr NewGlobalRef(IntPtr iObj) { return IntPtr.Zero; }
		public static void DeleteGlobalRef(IntPtr iObj) { }
		public static IntPtr NewStringUTF(string iBytes) { return IntPtr.Zero; }
		public static void CallVoidMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { }
		public static bool CallBooleanMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { return false; }
		public static string CallStringMethod(IntPtr iObj, IntPtr iMethodID, jvalue[] iArgs) { return null; }
	}
}
