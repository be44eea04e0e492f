// Stand-in for UnityEngine.CapsuleCollider: a capsule along axis `direction` (0 x, 1 y, 2 z) in the object's space.
namespace UnityEngine
{
	/// <summary>
	/// Modelled as a box, diameter wide and max(height, diameter) long along direction, whereas
	/// Unity's capsule has rounded ends.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		[SerializeField] private Vector3 mCenter = Vector3.zero;
		[SerializeField] private float mRadius = 0.5f;
		[SerializeField] private float mHeight = 2.0f;
		[SerializeField] private int mDirection = 1;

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

		public float height
		{
			get { return mHeight; }
			set { mHeight = value; }
		}

		public int direction
		{
			get { return mDirection; }
			set { mDirection = value; }
		}

		internal override void GetLocalBox(out Vector3 oCenter, out Vector3 oSize)
		{
			float aWidth = mRadius * 2.0f;
			float aLength = System.Math.Max(mHeight, aWidth);
			oCenter = mCenter;
			oSize = new Vector3(mDirection == 0 ? aLength : aWidth, mDirection == 1 ? aLength : aWidth, mDirection == 2 ? aLength : aWidth);
		}
	}
}
