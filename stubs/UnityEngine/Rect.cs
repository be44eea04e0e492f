// Stand-in for UnityEngine.Rect: a 2D rectangle given by position and size.
using System;

namespace UnityEngine
{
	public struct Rect : IEquatable<Rect>
	{
		private float mX;
		private float mY;
		private float mWidth;
		private float mHeight;

		public Rect(float iX, float iY, float iWidth, float iHeight) { mX = iX; mY = iY; mWidth = iWidth; mHeight = iHeight; }

		#region Properties
		public float x { get { return mX; } set { mX = value; } }
		public float y { get { return mY; } set { mY = value; } }
		public float width { get { return mWidth; } set { mWidth = value; } }
		public float height { get { return mHeight; } set { mHeight = value; } }
		#endregion

		public bool Equals(Rect iOther) { return mX.Equals(iOther.mX) && mY.Equals(iOther.mY) && mWidth.Equals(iOther.mWidth) && mHeight.Equals(iOther.mHeight); }
		public override bool Equals(object iOther) { return (iOther is Rect) && Equals((Rect)iOther); }
		public override int GetHashCode() { return mX.GetHashCode() ^ (mWidth.GetHashCode() << 2) ^ (mY.GetHashCode() >> 2) ^ (mHeight.GetHashCode() >> 1); }

		public override string ToString()
		{
			System.Globalization.CultureInfo aCulture = System.Globalization.CultureInfo.InvariantCulture;
			return "(x:" + mX.ToString("F2", aCulture) + ", y:" + mY.ToString("F2", aCulture) + ", width:" + mWidth.ToString("F2", aCulture) + ", height:" + mHeight.ToString("F2", aCulture) + ")";
		}
	}
}
