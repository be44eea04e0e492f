// Stand-in for UnityEngine.BoxCollider: a box given by center and size in the object's space.
namespace UnityEngine
{
	public class BoxCollider : Collider
	{
		[SerializeField] private Vector3 mCenter = Vector3.zero;
		[SerializeField] private Vector3 mSize = Vector3.one;

		public Vector3 center
		{
			get { return mCenter; }
			set { mCenter = value; }
		}

		public Vector3 size
		{
			get { return mSize; }
			set { mSize = value; }
		}

		internal override void GetLocalBox(out Vector3 oCenter, out Vector3 oSize)
		{
			oCenter = mCenter;
			oSize = mSize;
		}
	}
}
