// Stand-in for UnityEngine.Vector2: a 2D vector with the engine's operators and helpers.
using System;

namespace UnityEngine
{
	public struct Vector2 : IEquatable<Vector2>
	{
		public const float kEpsilon = 1e-5f;

		public float x;
		public float y;

		public Vector2(float iX, float iY) { x = iX; y = iY; }

		#region Constants
		public static Vector2 zero { get { return new Vector2(0f, 0f); } }
		public static Vector2 one { get { return new Vector2(1f, 1f); } }
		public static Vector2 up { get { return new Vector2(0f, 1f); } }
		#endregion

		#region Properties
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }
		#endregion

		#region Methods
		public void Normalize()
		{
			float aMag = magnitude;
			this = (aMag > kEpsilon) ? this / aMag : zero;
		}
		#endregion

		#region Operators
		public static Vector2 operator +(Vector2 iA, Vector2 iB) { return new Vector2(iA.x + iB.x, iA.y + iB.y); }
		public static Vector2 operator -(Vector2 iA, Vector2 iB) { return new Vector2(iA.x - iB.x, iA.y - iB.y); }
		public static Vector2 operator -(Vector2 iA) { return new Vector2(-iA.x, -iA.y); }
		public static Vector2 operator *(Vector2 iA, float iD) { return new Vector2(iA.x * iD, iA.y * iD); }
		public static Vector2 operator /(Vector2 iA, float iD) { return new Vector2(iA.x / iD, iA.y / iD); }

		/// <summary>Approximate, as the engine: equal when the difference is shorter than 1e-5.</summary>
		public static bool operator ==(Vector2 iA, Vector2 iB) { return (iA - iB).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector2 iA, Vector2 iB) { return !(iA == iB); }

		public static implicit operator Vector2(Vector3 iV) { return new Vector2(iV.x, iV.y); }
		public static implicit operator Vector3(Vector2 iV) { return new Vector3(iV.x, iV.y, 0f); }
		#endregion

		public bool Equals(Vector2 iOther) { return x.Equals(iOther.x) && y.Equals(iOther.y); }
		public override bool Equals(object iOther) { return (iOther is Vector2) && Equals((Vector2)iOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string iFormat)
		{
			return "(" + x.ToString(iFormat, System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ y.ToString(iFormat, System.Globalization.CultureInfo.InvariantCulture) + ")";
		}
	}
}
