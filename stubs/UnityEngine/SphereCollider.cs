// Stand-in for UnityEngine.SphereCollider: a sphere given by center and radius in the object's space.
namespace UnityEngine
{
	public class SphereCollider : Collider
	{
		[SerializeField] private Vector3 mCenter = Vector3.zero;
		[SerializeField] private float mRadius = 0.5f;

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public float radius
		{
			get { return mRadius; }
			set { mRadius = value; }
		}

		// The sphere keeps its shape: the radius grows with the largest axis scale.
		internal override Bounds GetWorldBounds()
		{
			Transform aTransform = transform;
			Vector3 aCenter = aTransform.TransformPoint(mCenter);
			float aScale = System.Math.Max((aTransform.TransformPoint(mCenter + Vector3.right) - aCenter).magnitude,
				System.Math.Max((aTransform.TransformPoint(mCenter + Vector3.up) - aCenter).magnitude,
					(aTransform.TransformPoint(mCenter + Vector3.forward) - aCenter).magnitude));
			return new Bounds(aCenter, Vector3.one * (mRadius * aScale * 2.0f));
		}
	}
}
