// Stand-in for UnityEngine.RaycastHit: the result of a ray against a collider's world bounding box.
namespace UnityEngine
{
	public struct RaycastHit
	{
		private Vector3 mPoint;
		private Vector3 mNormal;
		private float mDistance;
		internal Collider mCollider;

		public Vector3 point
		{
			get { return mPoint; }
			set { mPoint = value; }
		}

		public Vector3 normal
		{
			get { return mNormal; }
			set { mNormal = value; }
		}

		public float distance
		{
			get { return mDistance; }
			set { mDistance = value; }
		}

		public Collider collider { get { return mCollider; } }
		public Transform transform { get { return mCollider != null ? mCollider.transform : null; } }
	}
}
