// Stand-in for UnityEngine.MeshFilter: holds the mesh its renderer would draw.
namespace UnityEngine
{
	public class MeshFilter : Component
	{
		[SerializeField] private Mesh mSharedMesh;

		public Mesh sharedMesh
		{
			get { return mSharedMesh; }
			set { mSharedMesh = value; }
		}

		public Mesh mesh
		{
			get { return mSharedMesh; }
			set { mSharedMesh = value; }
		}
	}
}
