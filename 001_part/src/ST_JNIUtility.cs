/*
 * Helpers for AndroidJNI calls: joining a package path and a class name, finding a class with
 * error logging, and packing C# values into jvalue arrays.
 */
using UnityEngine;
using System;

/// <summary>
/// Utility method for Android JNI accessor.
/// </summary>
public class ST_JNIUtility
{
	/// <summary>
	/// A single zero-initialised jvalue, used as the argument array for Java methods that take no
	/// parameters.
	/// </summary>
	public static readonly jvalue[] NO_PARAMS = new jvalue[] { new jvalue() };

	// Combine
	// @_((´・ω・)_/
	// 
	// 「package」と「class」を結合する。
	// =====================================
	public static string CombinePackage(string iFirst, string iSecond)
	{
		return iFirst + "/" + iSecond;
	}

	// マネージャークラスの文字列を受け取り、取得する。
	// @param[in] iClass_FullName ..... 「package」を含めたフルネームのクラス名
	// @return public static IntPtr ... 見つかったクラス。
	// =====================================
	public static IntPtr GetClass(string iClass_FullName)
	{
		IntPtr Result_Class = AndroidJNI.FindClass(iClass_FullName);
		// On failure the result is IntPtr.Zero, and the pending Java exception is cleared so that
		// later JNI calls are not made while it is still outstanding.
		if(IntPtr.Zero.Equals(Result_Class)) {
			ST_Debug.LogError("Class \"{0}\" is not found.", iClass_FullName);
			AndroidJNI.ExceptionClear();
		}
		return Result_Class;
	}

	// iParams を「jvalue」配列にして返します。
	// @_((´・ω・)_/
	//
	// Androidのナイーブメソッドに引数を配列で渡す時に便利。
	// =====================================
	public static jvalue[] MakeParams(params object[] iParams)
	{
		jvalue[] args = new jvalue[iParams.Length];
		for(int i = 0; i < iParams.Length; i++) {
			jvalue temp = new jvalue();
			object arg = iParams[i];

			// Matching is on the exact runtime type. A string becomes a new Java string, any type
			// not listed must be a boxed IntPtr or the cast throws, and a null argument throws at
			// GetType.
			Type type = arg.GetType();
			if(type == typeof(bool)) {
				temp.z = (bool)arg;
			} else if(type == typeof(byte)) {
				temp.b = (byte)arg;
			} else if(type == typeof(char)) {
				temp.c = (char)arg;
			} else if(type == typeof(short)) {
				temp.s = (short)arg;
			} else if(type == typeof(int)) {
				temp.i = (int)arg;
			} else if(type == typeof(long)) {
				temp.j = (long)arg;
			} else if(type == typeof(float)) {
				temp.f = (float)arg;
			} else if(type == typeof(double)) {
				temp.d = (double)arg;
			} else if(type == typeof(string)) {
				temp.l = AndroidJNI.NewStringUTF((string)arg);
			} else {
				temp.l = (IntPtr)arg;
			}

			args[i] = temp;
		}
		return args;
	}
}
