// Stand-in for UnityEngine.Quaternion: unit quaternion rotations with the engine's conventions
// (degrees, Euler order Z then X then Y, lhs * rhs applies rhs first).
using System;

namespace UnityEngine
{
	public struct Quaternion : IEquatable<Quaternion>
	{
		public float x;
		public float y;
		public float z;
		public float w;

		public Quaternion(float iX, float iY, float iZ, float iW) { x = iX; y = iY; z = iZ; w = iW; }

		public static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		#region Euler
		public static Quaternion Euler(Vector3 iEuler) { return Euler(iEuler.x, iEuler.y, iEuler.z); }

		/// <summary>Rotates z degrees about z, then x about x, then y about y.</summary>
		public static Quaternion Euler(float iX, float iY, float iZ)
		{
			float aHx = iX * Mathf.Deg2Rad * 0.5f;
			float aHy = iY * Mathf.Deg2Rad * 0.5f;
			float aHz = iZ * Mathf.Deg2Rad * 0.5f;
			Quaternion aQx = new Quaternion((float)Math.Sin(aHx), 0f, 0f, (float)Math.Cos(aHx));
			Quaternion aQy = new Quaternion(0f, (float)Math.Sin(aHy), 0f, (float)Math.Cos(aHy));
			Quaternion aQz = new Quaternion(0f, 0f, (float)Math.Sin(aHz), (float)Math.Cos(aHz));
			return aQy * aQx * aQz;
		}
		#endregion

		#region Construction
		public static Quaternion AngleAxis(float iAngle, Vector3 iAxis)
		{
			float aMag = iAxis.magnitude;
			if(aMag < 1e-6f) { return identity; }
			Vector3 aAxis = iAxis / aMag;
			float aHalf = iAngle * Mathf.Deg2Rad * 0.5f;
			float aSin = (float)Math.Sin(aHalf);
			return new Quaternion(aAxis.x * aSin, aAxis.y * aSin, aAxis.z * aSin, (float)Math.Cos(aHalf));
		}

		public static Quaternion FromToRotation(Vector3 iFromDirection, Vector3 iToDirection)
		{
			Vector3 aFrom = iFromDirection.normalized;
			Vector3 aTo = iToDirection.normalized;
			if(aFrom == Vector3.zero || aTo == Vector3.zero) { return identity; }
			float aDot = Vector3.Dot(aFrom, aTo);
			if(aDot < -0.999999f) {
				// 正反対: 直交する軸で180度
				Vector3 aAxis = Vector3.Cross(Vector3.right, aFrom);
				if(aAxis.sqrMagnitude < 1e-6f) { aAxis = Vector3.Cross(Vector3.up, aFrom); }
				aAxis.Normalize();
				return new Quaternion(aAxis.x, aAxis.y, aAxis.z, 0f);
			}
			Vector3 aCross = Vector3.Cross(aFrom, aTo);
			return Normalize(new Quaternion(aCross.x, aCross.y, aCross.z, 1f + aDot));
		}

		public static Quaternion LookRotation(Vector3 iForward) { return LookRotation(iForward, Vector3.up); }

		/// <summary>z axis along forward, y axis as close to upwards as possible; a zero forward gives identity.</summary>
		public static Quaternion LookRotation(Vector3 iForward, Vector3 iUpwards)
		{
			Vector3 aZ = iForward.normalized;
			// A zero forward gives identity silently here, while Unity also logs that the look
			// rotation viewing vector is zero.
			if(aZ == Vector3.zero) { return identity; }
			Vector3 aX = Vector3.Cross(iUpwards, aZ);
			if(aX.sqrMagnitude < 1e-10f) {
				// up と forward が平行: 最短回転で向ける
				return FromToRotation(Vector3.forward, aZ);
			}
			aX.Normalize();
			Vector3 aY = Vector3.Cross(aZ, aX);
			return FromBasis(aX, aY, aZ);
		}

		/// <summary>Quaternion of the rotation matrix whose columns are the given orthonormal axes.</summary>
		internal static Quaternion FromBasis(Vector3 iX, Vector3 iY, Vector3 iZ)
		{
			float aM00 = iX.x, aM10 = iX.y, aM20 = iX.z;
			float aM01 = iY.x, aM11 = iY.y, aM21 = iY.z;
			float aM02 = iZ.x, aM12 = iZ.y, aM22 = iZ.z;
			float aTrace = aM00 + aM11 + aM22;
			Quaternion aQ;
			if(aTrace > 0f) {
				float aS = (float)Math.Sqrt(aTrace + 1f) * 2f;
				aQ = new Quaternion((aM21 - aM12) / aS, (aM02 - aM20) / aS, (aM10 - aM01) / aS, 0.25f * aS);
			} else if(aM00 > aM11 && aM00 > aM22) {
				float aS = (float)Math.Sqrt(1f + aM00 - aM11 - aM22) * 2f;
				aQ = new Quaternion(0.25f * aS, (aM01 + aM10) / aS, (aM02 + aM20) / aS, (aM21 - aM12) / aS);
			} else if(aM11 > aM22) {
				float aS = (float)Math.Sqrt(1f + aM11 - aM00 - aM22) * 2f;
				aQ = new Quaternion((aM01 + aM10) / aS, 0.25f * aS, (aM12 + aM21) / aS, (aM02 - aM20) / aS);
			} else {
				float aS = (float)Math.Sqrt(1f + aM22 - aM00 - aM11) * 2f;
				aQ = new Quaternion((aM02 + aM20) / aS, (aM12 + aM21) / aS, 0.25f * aS, (aM10 - aM01) / aS);
			}
			return Normalize(aQ);
		}
		#endregion

		#region Interpolation
		public static float Dot(Quaternion iA, Quaternion iB) { return iA.x * iB.x + iA.y * iB.y + iA.z * iB.z + iA.w * iB.w; }

		public static Quaternion Normalize(Quaternion iQ)
		{
			float aMag = (float)Math.Sqrt(Dot(iQ, iQ));
			if(aMag < Mathf.Epsilon) { return identity; }
			return new Quaternion(iQ.x / aMag, iQ.y / aMag, iQ.z / aMag, iQ.w / aMag);
		}

		public static Quaternion Inverse(Quaternion iRotation)
		{
			float aSqr = Dot(iRotation, iRotation);
			if(aSqr < Mathf.Epsilon) { return identity; }
			return new Quaternion(-iRotation.x / aSqr, -iRotation.y / aSqr, -iRotation.z / aSqr, iRotation.w / aSqr);
		}

		/// <summary>Normalized linear interpolation along the shorter way; t clamped to 0..1.</summary>
		public static Quaternion Lerp(Quaternion iA, Quaternion iB, float iT) { return LerpUnclamped(iA, iB, Mathf.Clamp01(iT)); }

		public static Quaternion LerpUnclamped(Quaternion iA, Quaternion iB, float iT)
		{
			float aSign = (Dot(iA, iB) < 0f) ? -1f : 1f;
			float aU = 1f - iT;
			float aV = iT * aSign;
			return Normalize(new Quaternion(iA.x * aU + iB.x * aV, iA.y * aU + iB.y * aV, iA.z * aU + iB.z * aV, iA.w * aU + iB.w * aV));
		}
		#endregion

		#region Operators
		/// <summary>Combined rotation: rhs first, then lhs.</summary>
		public static Quaternion operator *(Quaternion iL, Quaternion iR)
		{
			return new Quaternion(
				iL.w * iR.x + iL.x * iR.w + iL.y * iR.z - iL.z * iR.y,
				iL.w * iR.y + iL.y * iR.w + iL.z * iR.x - iL.x * iR.z,
				iL.w * iR.z + iL.z * iR.w + iL.x * iR.y - iL.y * iR.x,
				iL.w * iR.w - iL.x * iR.x - iL.y * iR.y - iL.z * iR.z);
		}

		/// <summary>The point rotated by the rotation.</summary>
		public static Vector3 operator *(Quaternion iRotation, Vector3 iPoint)
		{
			float aX2 = iRotation.x * 2f, aY2 = iRotation.y * 2f, aZ2 = iRotation.z * 2f;
			float aXX = iRotation.x * aX2, aYY = iRotation.y * aY2, aZZ = iRotation.z * aZ2;
			float aXY = iRotation.x * aY2, aXZ = iRotation.x * aZ2, aYZ = iRotation.y * aZ2;
			float aWX = iRotation.w * aX2, aWY = iRotation.w * aY2, aWZ = iRotation.w * aZ2;
			return new Vector3(
				(1f - (aYY + aZZ)) * iPoint.x + (aXY - aWZ) * iPoint.y + (aXZ + aWY) * iPoint.z,
				(aXY + aWZ) * iPoint.x + (1f - (aXX + aZZ)) * iPoint.y + (aYZ - aWX) * iPoint.z,
				(aXZ - aWY) * iPoint.x + (aYZ + aWX) * iPoint.y + (1f - (aXX + aYY)) * iPoint.z);
		}
		#endregion

		public bool Equals(Quaternion iOther) { return x.Equals(iOther.x) && y.Equals(iOther.y) && z.Equals(iOther.z) && w.Equals(iOther.w); }
		public override bool Equals(object iOther) { return (iOther is Quaternion) && Equals((Quaternion)iOther); }
		public override int GetHashCode() { return x.GetHashCode() ^ (y.GetHashCode() << 2) ^ (z.GetHashCode() >> 2) ^ (w.GetHashCode() >> 1); }

		public override string ToString()
		{
			System.Globalization.CultureInfo aCulture = System.Globalization.CultureInfo.InvariantCulture;
			return "(" + x.ToString("F1", aCulture) + ", " + y.ToString("F1", aCulture) + ", " + z.ToString("F1", aCulture) + ", " + w.ToString("F1", aCulture) + ")";
		}
	}
}
