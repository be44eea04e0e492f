// Stand-in for UnityEngine.Vector3: a 3D vector with the engine's operators and helpers.
using System;

namespace UnityEngine
{
	public struct Vector3 : IEquatable<Vector3>
	{
		public const float kEpsilon = 1e-5f;

		public float x;
		public float y;
		public float z;

		public Vector3(float iX, float iY, float iZ) { x = iX; y = iY; z = iZ; }
		public Vector3(float iX, float iY) { x = iX; y = iY; z = 0f; }

		#region Constants
		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 one { get { return new Vector3(1f, 1f, 1f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 down { get { return new Vector3(0f, -1f, 0f); } }
		public static Vector3 left { get { return new Vector3(-1f, 0f, 0f); } }
		public static Vector3 right { get { return new Vector3(1f, 0f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }
		public static Vector3 back { get { return new Vector3(0f, 0f, -1f); } }
		#endregion

		#region Properties
		public float magnitude { get { return (float)Math.Sqrt(x * x + y * y + z * z); } }
		public float sqrMagnitude { get { return x * x + y * y + z * z; } }
		public Vector3 normalized { get { return Normalize(this); } }
		#endregion

		#region Methods
		public void Normalize() { this = Normalize(this); }

		public static Vector3 Normalize(Vector3 iValue)
		{
			float aMag = iValue.magnitude;
			return (aMag > kEpsilon) ? iValue / aMag : zero;
		}

		public static Vector3 Scale(Vector3 iA, Vector3 iB) { return new Vector3(iA.x * iB.x, iA.y * iB.y, iA.z * iB.z); }

		public static float Dot(Vector3 iA, Vector3 iB) { return iA.x * iB.x + iA.y * iB.y + iA.z * iB.z; }

		public static Vector3 Cross(Vector3 iA, Vector3 iB)
		{
			return new Vector3(iA.y * iB.z - iA.z * iB.y, iA.z * iB.x - iA.x * iB.z, iA.x * iB.y - iA.y * iB.x);
		}

		public static float Distance(Vector3 iA, Vector3 iB) { return (iA - iB).magnitude; }

		public static Vector3 Lerp(Vector3 iA, Vector3 iB, float iT) { return LerpUnclamped(iA, iB, Mathf.Clamp01(iT)); }

		public static Vector3 LerpUnclamped(Vector3 iA, Vector3 iB, float iT)
		{
			return new Vector3(iA.x + (iB.x - iA.x) * iT, iA.y + (iB.y - iA.y) * iT, iA.z + (iB.z - iA.z) * iT);
		}

		public static Vector3 ClampMagnitude(Vector3 iVector, float iMaxLength)
		{
			if(iVector.sqrMagnitude > iMaxLength * iMaxLength) { return iVector.normalized * iMaxLength; }
			return iVector;
		}

		/// <summary>Critically damped spring towards the target, as the engine's (same formula as Mathf.SmoothDamp, per vector).</summary>
		public static Vector3 SmoothDamp(Vector3 iCurrent, Vector3 iTarget, ref Vector3 ioVelocity, float iSmoothTime, float iMaxSpeed, float iDeltaTime)
		{
			iSmoothTime = Math.Max(0.0001f, iSmoothTime);
			float aOmega = 2f / iSmoothTime;
			float aX = aOmega * iDeltaTime;
			float aExp = 1f / (1f + aX + 0.48f * aX * aX + 0.235f * aX * aX * aX);
			Vector3 aChange = iCurrent - iTarget;
			Vector3 aOriginalTo = iTarget;
			aChange = ClampMagnitude(aChange, iMaxSpeed * iSmoothTime);
			iTarget = iCurrent - aChange;
			Vector3 aTemp = (ioVelocity + aOmega * aChange) * iDeltaTime;
			ioVelocity = (ioVelocity - aOmega * aTemp) * aExp;
			Vector3 aOutput = iTarget + (aChange + aTemp) * aExp;
			// 目標を通り過ぎない
			if(Dot(aOriginalTo - iCurrent, aOutput - aOriginalTo) > 0f) {
				aOutput = aOriginalTo;
				ioVelocity = (aOutput - aOriginalTo) / iDeltaTime;
			}
			return aOutput;
		}
		#endregion

		#region Operators
		public static Vector3 operator +(Vector3 iA, Vector3 iB) { return new Vector3(iA.x + iB.x, iA.y + iB.y, iA.z + iB.z); }
		public static Vector3 operator -(Vector3 iA, Vector3 iB) { return new Vector3(iA.x - iB.x, iA.y - iB.y, iA.z - iB.z); }
		public static Vector3 operator -(Vector3 iA) { return new Vector3(-iA.x, -iA.y, -iA.z); }
		public static Vector3 operator *(Vector3 iA, float iD) { return new Vector3(iA.x * iD, iA.y * iD, iA.z * iD); }
		public static Vector3 operator *(float iD, Vector3 iA) { return new Vector3(iA.x * iD, iA.y * iD, iA.z * iD); }
		public static Vector3 operator /(Vector3 iA, float iD) { return new Vector3(iA.x / iD, iA.y / iD, iA.z / iD); }

		/// <summary>Approximate, as the engine: equal when the difference is shorter than 1e-5.</summary>
		public static bool operator ==(Vector3 iA, Vector3 iB) { return (iA - iB).sqrMagnitude < kEpsilon * kEpsilon; }
		public static bool operator !=(Vector3 iA, Vector3 iB) { return !(iA == iB); }
		#endregion

		public bool Equals(Vector3 iOther) { return x.Equals(iOther.x) && y.Equals(iOther.y) && z.Equals(iOther.z); }
		public override bool Equals(object iOther) { return (iOther is Vector3) && Equals((Vector3)iOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2); }

		public override string ToString() { return ToString("F1"); }

		public string ToString(string iFormat)
		{
			return "(" + x.ToString(iFormat, System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ y.ToString(iFormat, System.Globalization.CultureInfo.InvariantCulture) + ", "
				+ z.ToString(iFormat, System.Globalization.CultureInfo.InvariantCulture) + ")";
		}
	}
}
