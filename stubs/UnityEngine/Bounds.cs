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
		/// <summary>
		/// Only center and size here; Unity's Bounds also has extents, min, max and Contains.
		/// </summary>
		public Vector3 center { get { return mCenter; } set { mCenter = value; } }
		public Vector3 size { get { return mExtents * 2f; } set { mExtents = value * 0.5f; } }
		#endregion

		public bool Equals(Bounds iOther) { return mCenter.Equals(iOther.mCenter) && mExtents.Equals(iOther.mExtents); }
		public override bool Equals(object iOther) { return (iOther is Bounds) && Equals((Bounds)iOther); }
		public override int GetHashCode() { return mCenter.GetHashCode() ^ (mExtents.GetHashCode() << 2); }

		public override string ToString() { return "Center: " + mCenter + ", Extents: " + mExtents; }
	}
}
