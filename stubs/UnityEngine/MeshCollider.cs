// Stand-in for UnityEngine.MeshCollider: tested by its mesh's bounds (the unit box without a mesh).
namespace UnityEngine
{
	public class MeshCollider : Collider
	{
		[SerializeField] private Mesh mSharedMesh;

		public Mesh sharedMesh
		{
			get { return mSharedMesh; }
			set { mSharedMesh = value; }
		}

		internal override void GetLocalBox(out Vector3 oCenter, out Vector3 oSize)
		{
			if (mSharedMesh == null)
			{
				base.GetLocalBox(out oCenter, out oSize);
				return;
			}
			Bounds aBounds = mSharedMesh.bounds;
			oCenter = aBounds.center;
			oSize = aBounds.size;
		}
	}
}
