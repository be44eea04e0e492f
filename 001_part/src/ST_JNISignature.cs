/*
 * Builds JNI type signature strings from the primitive codes and the format templates below.
 */
using UnityEngine;

/// <summary>
/// Create JNI signature.
/// http://docs.oracle.com/javase/jp/1.5.0/guide/jni/spec/types.html#wp3203
/// </summary>
public class ST_JNISignature
{
	public const string VOID	= "V";
	public const string BOOL	= "Z";
	public const string BYTE	= "B";
	public const string CHAR	= "C";
	public const string SHORT	= "S";
	public const string INT		= "I";
	public const string LONG	= "J";
	public const string FLOAT	= "F";
	public const string DOUBLE	= "D";
	public const string STRING	= "Ljava/lang/String;";

	private const string CLASS		= "L{0};";
	private const string ARRAY		= "[{0}";
	private const string FUNCTION	= "({0}){1}";

	/// <summary>
	/// Class("a/B") gives "La/B;", with the package parts separated by slashes.
	/// </summary>
	public static string Class(string iClassName)
	{
		return string.Format(CLASS, iClassName);
	}

	public static string Array(string iSignature)
	{
		return string.Format(ARRAY, iSignature);
	}

	/// <summary>
	/// Joins the argument codes with no separator: Function(VOID, STRING, DOUBLE) gives
	/// "(Ljava/lang/String;D)V", and Array(INT) gives "[I".
	/// </summary>
	public static string Function(string iReturn, params string[] iArguments)
	{
		string args = string.Empty;
		for(int i = 0; i < iArguments.Length; i++) {
			args += iArguments[i];
		}

		return string.Format(FUNCTION, args, iReturn);
	}
}
