// Stand-in for UnityEngine.Color: an RGBA colour of floats (0..1).
using System;

namespace UnityEngine
{
	public struct Color : IEquatable<Color>
	{
		public float r;
		public float g;
		public float b;
		public float a;

		public Color(float iR, float iG, float iB, float iA) { r = iR; g = iG; b = iB; a = iA; }
		public Color(float iR, float iG, float iB) { r = iR; g = iG; b = iB; a = 1f; }

		#region Constants
		public static Color red { get { return new Color(1f, 0f, 0f, 1f); } }
		public static Color white { get { return new Color(1f, 1f, 1f, 1f); } }
		public static Color black { get { return new Color(0f, 0f, 0f, 1f); } }
		public static Color gray { get { return new Color(0.5f, 0.5f, 0.5f, 1f); } }
		#endregion

		#region Operators
		public static Color operator *(Color iA, float iB) { return new Color(iA.r * iB, iA.g * iB, iA.b * iB, iA.a * iB); }

		/// <summary>Approximate, as the engine (compared as a 4D vector).</summary>
		public static bool operator ==(Color iA, Color iB)
		{
			float aR = iA.r - iB.r, aG = iA.g - iB.g, aB = iA.b - iB.b, aA = iA.a - iB.a;
			return aR * aR + aG * aG + aB * aB + aA * aA < 9.99999944E-11f;
		}

		public static bool operator !=(Color iA, Color iB) { return !(iA == iB); }
		#endregion

		public bool Equals(Color iOther) { return r.Equals(iOther.r) && g.Equals(iOther.g) && b.Equals(iOther.b) && a.Equals(iOther.a); }
		public override bool Equals(object iOther) { return (iOther is Color) && Equals((Color)iOther); }
		public override int GetHashCode() { return r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1); }

		public override string ToString()
		{
			System.Globalization.CultureInfo aCulture = System.Globalization.CultureInfo.InvariantCulture;
			return "RGBA(" + r.ToString("F3", aCulture) + ", " + g.ToString("F3", aCulture) + ", " + b.ToString("F3", aCulture) + ", " + a.ToString("F3", aCulture) + ")";
		}
	}
}
