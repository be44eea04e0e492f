// Stand-in for UnityEngine.ContactPoint: where two overlapping bounding boxes touch.
namespace UnityEngine
{
	public struct ContactPoint
	{
		internal Vector3 mPoint;
		internal Vector3 mNormal;
		internal Collider mThisCollider;
		internal Collider mOtherCollider;

		public Vector3 point { get { return mPoint; } }
		public Vector3 normal { get { return mNormal; } }
		public Collider thisCollider { get { return mThisCollider; } }
		public Collider otherCollider { get { return mOtherCollider; } }
	}
}
