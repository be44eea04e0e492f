// Stand-in for UnityEngine.Ray: an origin and a normalized direction.
namespace UnityEngine
{
	public struct Ray
	{
		private Vector3 mOrigin;
		private Vector3 mDirection;

		public Ray(Vector3 iOrigin, Vector3 iDirection)
		{
			mOrigin = iOrigin;
			mDirection = iDirection.normalized;
		}

		public Vector3 origin { get { return mOrigin; } set { mOrigin = value; } }
		public Vector3 direction { get { return mDirection; } set { mDirection = value.normalized; } }

		public override string ToString() { return "Origin: " + mOrigin + ", Dir: " + mDirection; }
	}
}
