// Stand-in for UnityEngine.CombineInstance: a mesh and the matrix that places it, for Mesh.CombineMeshes.
namespace UnityEngine
{
	public struct CombineInstance
	{
		private Mesh mMesh;
		private Matrix4x4 mTransform;

		public Mesh mesh
		{
			get { return mMesh; }
			set { mMesh = value; }
		}

		public Matrix4x4 transform
		{
			get { return mTransform; }
			set { mTransform = value; }
		}
	}
}
