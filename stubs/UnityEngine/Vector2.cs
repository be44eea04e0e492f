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
		public static Vector2 down { get { return new Vector2(0f, -1f); } }
		public static Vector2 left { get { return new Vector2(-1f, 0f); } }
		public static Vector2 right { get { return new Vector2(1f, 0f); } }
		#endregion

		#region Properties
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y); } }
		public float sqrMagnitude { get { return x * x + y * y; } }

		public Vector2 normalized
		{
			get
			{
				Vector2 aResult = this;
				aResult.Normalize();
				return aResult;
			}
		}
		#endregion

		#region Methods
		public void Set(float iX, float iY) { x = iX; y = iY; }

		public void Normalize()
		{
			float aMag = magnitude;
			this = (aMag > kEpsilon) ? this / aMag : zero;
		}

		public void Scale(Vector2 iScale) { x *= iScale.x; y *= iScale.y; }
		public static Vector2 Scale(Vector2 iA, Vector2 iB) { return new Vector2(iA.x * iB.x, iA.y * iB.y); }

		public static float Dot(Vector2 iA, Vector2 iB) { return iA.x * iB.x + iA.y * iB.y; }
		public static float Distance(Vector2 iA, Vector2 iB) { return (iA - iB).magnitude; }

		public static Vector2 Lerp(Vector2 iA, Vector2 iB, float iT) { return LerpUnclamped(iA, iB, Mathf.Clamp01(iT)); }
		public static Vector2 LerpUnclamped(Vector2 iA, Vector2 iB, float iT) { return new Vector2(iA.x + (iB.x - iA.x) * iT, iA.y + (iB.y - iA.y) * iT); }

		public static Vector2 MoveTowards(Vector2 iCurrent, Vector2 iTarget, float iMaxDistanceDelta)
		{
			Vector2 aDelta = iTarget - iCurrent;
			float aDist = aDelta.magnitude;
			if(aDist <= iMaxDistanceDelta || aDist == 0f) { return iTarget; }
			return iCurrent + aDelta / aDist * iMaxDistanceDelta;
		}

		public static Vector2 ClampMagnitude(Vector2 iVector, float iMaxLength)
		{
			if(iVector.sqrMagnitude > iMaxLength * iMaxLength) { return iVector.normalized * iMaxLength; }
			return iVector;
		}

		/// <summary>Unsigned angle in degrees (0..180).</summary>
		public static float Angle(Vector2 iFrom, Vector2 iTo)
		{
			float aDenominator = (float)Math.Sqrt(iFrom.sqrMagnitude * iTo.sqrMagnitude);
			if(aDenominator < 1e-15f) { return 0f; }
			float aDot = Mathf.Clamp(Dot(iFrom, iTo) / aDenominator, -1f, 1f);
			return (float)Math.Acos(aDot) * Mathf.Rad2Deg;
		}

		public static Vector2 Min(Vector2 iA, Vector2 iB) { return new Vector2(Math.Min(iA.x, iB.x), Math.Min(iA.y, iB.y)); }
		public static Vector2 Max(Vector2 iA, Vector2 iB) { return new Vector2(Math.Max(iA.x, iB.x), Math.Max(iA.y, iB.y)); }
		#endregion

		#region Operators
		public static Vector2 operator +(Vector2 iA, Vector2 iB) { return new Vector2(iA.x + iB.x, iA.y + iB.y); }
		public static Vector2 operator -(Vector2 iA, Vector2 iB) { return new Vector2(iA.x - iB.x, iA.y - iB.y); }
		public static Vector2 operator -(Vector2 iA) { return new Vector2(-iA.x, -iA.y); }
		public static Vector2 operator *(Vector2 iA, float iD) { return new Vector2(iA.x * iD, iA.y * iD); }
		public static Vector2 operator *(float iD, Vector2 iA) { return new Vector2(iA.x * iD, iA.y * iD); }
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
