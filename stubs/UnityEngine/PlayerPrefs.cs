// Stand-in for UnityEngine.PlayerPrefs: kept in memory, read from EngineLoop.PrefsPath on first use, written by Save().
// File: one line per key, "<type>\t<key>\t<value>" with type i/f/s and \\, \t, \n escaped.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		private static Dictionary<string, KeyValuePair<char, string>> sValues;

		/// <summary>
		/// Drops the in-memory table without saving, so the next access reads the file again;
		/// Unity's PlayerPrefs has no such member.
		/// </summary>
		internal static void Reset() { sValues = null; }

		private static Dictionary<string, KeyValuePair<char, string>> Values
		{
			get
			{
				if (sValues == null)
				{
					sValues = new Dictionary<string, KeyValuePair<char, string>>();
					string aPath = EngineLoop.PrefsPath;
					if (File.Exists(aPath))
					{
						foreach (string aLine in File.ReadAllLines(aPath, Encoding.UTF8))
						{
							string[] aParts = aLine.Split('\t');
							if (aParts.Length != 3 || aParts[0].Length != 1) { continue; }
							sValues[Unescape(aParts[1])] = new KeyValuePair<char, string>(aParts[0][0], Unescape(aParts[2]));
						}
					}
				}
				return sValues;
			}
		}

		public static void Save()
		{
			StringBuilder aText = new StringBuilder();
			foreach (KeyValuePair<string, KeyValuePair<char, string>> aEntry in Values)
			{
				aText.Append(aEntry.Value.Key).Append('\t').Append(Escape(aEntry.Key)).Append('\t').Append(Escape(aEntry.Value.Value)).Append('\n');
			}
			string aPath = Path.GetFullPath(EngineLoop.PrefsPath);
			Directory.CreateDirectory(Path.GetDirectoryName(aPath));
			File.WriteAllText(aPath, aText.ToString(), new UTF8Encoding(false));
		}

		public static void DeleteAll() { Values.Clear(); }

		public static void SetInt(string iKey, int iValue) { Values[iKey] = new KeyValuePair<char, string>('i', iValue.ToString(CultureInfo.InvariantCulture)); }
		public static void SetFloat(string iKey, float iValue) { Values[iKey] = new KeyValuePair<char, string>('f', iValue.ToString("R", CultureInfo.InvariantCulture)); }
		public static void SetString(string iKey, string iValue) { Values[iKey] = new KeyValuePair<char, string>('s', iValue ?? ""); }

		public static int GetInt(string iKey) { return GetInt(iKey, 0); }
		public static float GetFloat(string iKey) { return GetFloat(iKey, 0f); }
		public static string GetString(string iKey) { return GetString(iKey, ""); }

		// A key of another type answers the default, as Unity does.
		public static int GetInt(string iKey, int iDefault)
		{
			KeyValuePair<char, string> aValue;
			return Values.TryGetValue(iKey, out aValue) && aValue.Key == 'i' ? int.Parse(aValue.Value, CultureInfo.InvariantCulture) : iDefault;
		}

		public static float GetFloat(string iKey, float iDefault)
		{
			KeyValuePair<char, string> aValue;
			return Values.TryGetValue(iKey, out aValue) && aValue.Key == 'f' ? float.Parse(aValue.Value, CultureInfo.InvariantCulture) : iDefault;
		}

		public static string GetString(string iKey, string iDefault)
		{
			KeyValuePair<char, string> aValue;
			return Values.TryGetValue(iKey, out aValue) && aValue.Key == 's' ? aValue.Value : iDefault;
		}

		private static string Escape(string iText)
		{
			return iText.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
		}

		private static string Unescape(string iText)
		{
			StringBuilder aResult = new StringBuilder();
			for (int i = 0; i < iText.Length; ++i)
			{
				char aChar = iText[i];
				if (aChar == '\\' && i + 1 < iText.Length)
				{
					char aNext = iText[++i];
					aResult.Append(aNext == 't' ? '\t' : aNext == 'n' ? '\n' : aNext == 'r' ? '\r' : aNext);
				}
				else { aResult.Append(aChar); }
			}
			return aResult.ToString();
		}
	}
}
