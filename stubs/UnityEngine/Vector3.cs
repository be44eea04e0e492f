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

		public float this[int iIndex]
		{
			get
			{
				switch(iIndex) {
				case 0: return x;
				case 1: return y;
				case 2: return z;
				default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
			set
			{
				switch(iIndex) {
				case 0: x = value; break;
				case 1: y = value; break;
				case 2: z = value; break;
				default: throw new IndexOutOfRangeException("Invalid Vector3 index!");
				}
			}
		}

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
		public void Set(float iX, float iY, float iZ) { x = iX; y = iY; z = iZ; }

		public void Normalize() { this = Normalize(this); }

		public static Vector3 Normalize(Vector3 iValue)
		{
			float aMag = iValue.magnitude;
			return (aMag > kEpsilon) ? iValue / aMag : zero;
		}

		public void Scale(Vector3 iScale) { x *= iScale.x; y *= iScale.y; z *= iScale.z; }
		public static Vector3 Scale(Vector3 iA, Vector3 iB) { return new Vector3(iA.x * iB.x, iA.y * iB.y, iA.z * iB.z); }

		public static float Dot(Vector3 iA, Vector3 iB) { return iA.x * iB.x + iA.y * iB.y + iA.z * iB.z; }

		public static Vector3 Cross(Vector3 iA, Vector3 iB)
		{
			return new Vector3(iA.y * iB.z - iA.z * iB.y, iA.z * iB.x - iA.x * iB.z, iA.x * iB.y - iA.y * iB.x);
		}

		public static float Distance(Vector3 iA, Vector3 iB) { return (iA - iB).magnitude; }

		public static float Magnitude(Vector3 iValue) { return iValue.magnitude; }
		public static float SqrMagnitude(Vector3 iValue) { return iValue.sqrMagnitude; }

		public static Vector3 Lerp(Vector3 iA, Vector3 iB, float iT) { return LerpUnclamped(iA, iB, Mathf.Clamp01(iT)); }

		public static Vector3 LerpUnclamped(Vector3 iA, Vector3 iB, float iT)
		{
			return new Vector3(iA.x + (iB.x - iA.x) * iT, iA.y + (iB.y - iA.y) * iT, iA.z + (iB.z - iA.z) * iT);
		}

		public static Vector3 MoveTowards(Vector3 iCurrent, Vector3 iTarget, float iMaxDistanceDelta)
		{
			Vector3 aDelta = iTarget - iCurrent;
			float aDist = aDelta.magnitude;
			if(aDist <= iMaxDistanceDelta || aDist == 0f) { return iTarget; }
			return iCurrent + aDelta / aDist * iMaxDistanceDelta;
		}

		public static Vector3 ClampMagnitude(Vector3 iVector, float iMaxLength)
		{
			if(iVector.sqrMagnitude > iMaxLength * iMaxLength) { return iVector.normalized * iMaxLength; }
			return iVector;
		}

		/// <summary>Angle in degrees (0..180) between two vectors; 0 if either is (nearly) zero.</summary>
		public static float Angle(Vector3 iFrom, Vector3 iTo)
		{
			float aDenominator = (float)Math.Sqrt(iFrom.sqrMagnitude * iTo.sqrMagnitude);
			if(aDenominator < 1e-15f) { return 0f; }
			float aDot = Mathf.Clamp(Dot(iFrom, iTo) / aDenominator, -1f, 1f);
			return (float)Math.Acos(aDot) * Mathf.Rad2Deg;
		}

		public static Vector3 Project(Vector3 iVector, Vector3 iOnNormal)
		{
			float aSqr = Dot(iOnNormal, iOnNormal);
			if(aSqr < Mathf.Epsilon) { return zero; }
			return iOnNormal * Dot(iVector, iOnNormal) / aSqr;
		}

		public static Vector3 ProjectOnPlane(Vector3 iVector, Vector3 iPlaneNormal) { return iVector - Project(iVector, iPlaneNormal); }

		public static Vector3 Reflect(Vector3 iDirection, Vector3 iNormal) { return -2f * Dot(iNormal, iDirection) * iNormal + iDirection; }

		public static Vector3 Min(Vector3 iA, Vector3 iB) { return new Vector3(Math.Min(iA.x, iB.x), Math.Min(iA.y, iB.y), Math.Min(iA.z, iB.z)); }
		public static Vector3 Max(Vector3 iA, Vector3 iB) { return new Vector3(Math.Max(iA.x, iB.x), Math.Max(iA.y, iB.y), Math.Max(iA.z, iB.z)); }

		public static Vector3 SmoothDamp(Vector3 iCurrent, Vector3 iTarget, ref Vector3 ioVelocity, float iSmoothTime)
		{
			return SmoothDamp(iCurrent, iTarget, ref ioVelocity, iSmoothTime, Mathf.Infinity, Time.deltaTime);
		}

		public static Vector3 SmoothDamp(Vector3 iCurrent, Vector3 iTarget, ref Vector3 ioVelocity, float iSmoothTime, float iMaxSpeed)
		{
			return SmoothDamp(iCurrent, iTarget, ref ioVelocity, iSmoothTime, iMaxSpeed, Time.deltaTime);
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
