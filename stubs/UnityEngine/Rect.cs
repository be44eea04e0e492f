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
		public Rect(Vector2 iPosition, Vector2 iSize) { mX = iPosition.x; mY = iPosition.y; mWidth = iSize.x; mHeight = iSize.y; }

		#region Properties
		public float x { get { return mX; } set { mX = value; } }
		public float y { get { return mY; } set { mY = value; } }
		public float width { get { return mWidth; } set { mWidth = value; } }
		public float height { get { return mHeight; } set { mHeight = value; } }

		public Vector2 position { get { return new Vector2(mX, mY); } set { mX = value.x; mY = value.y; } }
		public Vector2 size { get { return new Vector2(mWidth, mHeight); } set { mWidth = value.x; mHeight = value.y; } }
		public Vector2 center { get { return new Vector2(mX + mWidth / 2f, mY + mHeight / 2f); } set { mX = value.x - mWidth / 2f; mY = value.y - mHeight / 2f; } }

		// min を動かしても max はそのまま
		public float xMin { get { return mX; } set { float aMax = xMax; mX = value; mWidth = aMax - mX; } }
		public float yMin { get { return mY; } set { float aMax = yMax; mY = value; mHeight = aMax - mY; } }
		public float xMax { get { return mX + mWidth; } set { mWidth = value - mX; } }
		public float yMax { get { return mY + mHeight; } set { mHeight = value - mY; } }
		#endregion

		public void Set(float iX, float iY, float iWidth, float iHeight) { mX = iX; mY = iY; mWidth = iWidth; mHeight = iHeight; }

		public bool Contains(Vector2 iPoint)
		{
			return iPoint.x >= xMin && iPoint.x < xMax && iPoint.y >= yMin && iPoint.y < yMax;
		}

		public bool Contains(Vector3 iPoint) { return Contains(new Vector2(iPoint.x, iPoint.y)); }

		public bool Overlaps(Rect iOther)
		{
			return iOther.xMax > xMin && iOther.xMin < xMax && iOther.yMax > yMin && iOther.yMin < yMax;
		}

		public static bool operator ==(Rect iA, Rect iB) { return iA.mX == iB.mX && iA.mY == iB.mY && iA.mWidth == iB.mWidth && iA.mHeight == iB.mHeight; }
		public static bool operator !=(Rect iA, Rect iB) { return !(iA == iB); }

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
