using UnityEngine;

/// <summary>
/// Formatted logging; a message with no arguments is written as it is, so braces in it are kept.
/// </summary>
public static class ST_Debug
{
	public static void Log(string iFormat, params object[] iArgs)
	{
		Debug.Log(Format(iFormat, iArgs));
	}

	public static void LogDebug(string iFormat, params object[] iArgs)
	{
		Debug.Log(Format(iFormat, iArgs));
	}

	public static void LogWarning(string iFormat, params object[] iArgs)
	{
		Debug.LogWarning(Format(iFormat, iArgs));
	}

	public static void LogError(string iFormat, params object[] iArgs)
	{
		Debug.LogError(Format(iFormat, iArgs));
	}

	private static string Format(string iFormat, object[] iArgs)
	{
		return ((iArgs == null) || (iArgs.Length == 0)) ? iFormat : string.Format(iFormat, iArgs);
	}
}
