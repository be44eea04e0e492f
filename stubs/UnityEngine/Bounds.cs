// Stand-in for UnityEngine.Bounds: an axis-aligned box (centre and half size).
using System;

namespace UnityEngine
{
	public struct Bounds : IEquatable<Bounds>
	{
		private Vector3 mCenter;
		private Vector3 mExtents;

		public Bounds(Vector3 iCenter, Vector3 iSize)
		{
			mCenter = iCenter;
			mExtents = iSize * 0.5f;
		}

		#region Properties
		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		public Vector3 extents { get { return mExtents; } set { mExtents = value; } }
		public Vector3 min { get { return mCenter - mExtents; } set { SetMinMax(value, max); } }
		public Vector3 max { get { return mCenter + mExtents; } set { SetMinMax(min, value); } }
		#endregion

		#region Methods
		public void SetMinMax(Vector3 iMin, Vector3 iMax)
		{
			mExtents = (iMax - iMin) * 0.5f;
			mCenter = iMin + mExtents;
		}

		public void Encapsulate(Vector3 iPoint) { SetMinMax(Vector3.Min(min, iPoint), Vector3.Max(max, iPoint)); }

		public void Encapsulate(Bounds iBounds)
		{
			Encapsulate(iBounds.center - iBounds.extents);
			Encapsulate(iBounds.center + iBounds.extents);
		}

		public void Expand(float iAmount)
		{
			iAmount *= 0.5f;
			mExtents += new Vector3(iAmount, iAmount, iAmount);
		}

		public void Expand(Vector3 iAmount) { mExtents += iAmount * 0.5f; }

		/// <summary>Faces count as inside.</summary>
		public bool Contains(Vector3 iPoint)
		{
			Vector3 aMin = min;
			Vector3 aMax = max;
			return iPoint.x >= aMin.x && iPoint.x <= aMax.x
				&& iPoint.y >= aMin.y && iPoint.y <= aMax.y
				&& iPoint.z >= aMin.z && iPoint.z <= aMax.z;
		}

		/// <summary>Touching boxes count as intersecting.</summary>
		public bool Intersects(Bounds iBounds)
		{
			Vector3 aMin = min, aMax = max, aOtherMin = iBounds.min, aOtherMax = iBounds.max;
			return aMin.x <= aOtherMax.x && aMax.x >= aOtherMin.x
				&& aMin.y <= aOtherMax.y && aMax.y >= aOtherMin.y
				&& aMin.z <= aOtherMax.z && aMax.z >= aOtherMin.z;
		}

		public bool IntersectRay(Ray iRay)
		{
			float aDistance;
			return IntersectRay(iRay, out aDistance);
		}

		/// <summary>
		/// Whether the ray (a half line) meets the box; distance is where it enters the box along the ray,
		/// negative when the origin is inside (as the engine).
		/// </summary>
		public bool IntersectRay(Ray iRay, out float oDistance)
		{
			float aNear = float.NegativeInfinity;
			float aFar = float.PositiveInfinity;
			Vector3 aOrigin = iRay.origin;
			Vector3 aDir = iRay.direction;
			Vector3 aMin = min;
			Vector3 aMax = max;
			for(int aAxis = 0; aAxis < 3; aAxis++) {
				float aO = aOrigin[aAxis];
				float aD = aDir[aAxis];
				if(Math.Abs(aD) < 1e-12f) {
					// この軸に平行: スラブの外なら当たらない
					if(aO < aMin[aAxis] || aO > aMax[aAxis]) { oDistance = 0f; return false; }
					continue;
				}
				float aT1 = (aMin[aAxis] - aO) / aD;
				float aT2 = (aMax[aAxis] - aO) / aD;
				if(aT1 > aT2) { float aSwap = aT1; aT1 = aT2; aT2 = aSwap; }
				if(aT1 > aNear) { aNear = aT1; }
				if(aT2 < aFar) { aFar = aT2; }
				if(aNear > aFar) { oDistance = 0f; return false; }
			}
			if(aFar < 0f) { oDistance = 0f; return false; }
			oDistance = aNear;
			return true;
		}

		public Vector3 ClosestPoint(Vector3 iPoint) { return Vector3.Max(min, Vector3.Min(max, iPoint)); }

		public float SqrDistance(Vector3 iPoint) { return (ClosestPoint(iPoint) - iPoint).sqrMagnitude; }
		#endregion

		public static bool operator ==(Bounds iA, Bounds iB) { return iA.mCenter == iB.mCenter && iA.mExtents == iB.mExtents; }
		public static bool operator !=(Bounds iA, Bounds iB) { return !(iA == iB); }

		public bool Equals(Bounds iOther) { return mCenter.Equals(iOther.mCenter) && mExtents.Equals(iOther.mExtents); }
		public override bool Equals(object iOther) { return (iOther is Bounds) && Equals((Bounds)iOther); }
		public override int GetHashCode() { return mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
	}
}
