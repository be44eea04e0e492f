// Stand-in for UnityEngine.Mesh: vertex data and bounds, kept but never drawn.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] mVertices = new Vector3[0];
		private Vector2[] mUV = new Vector2[0];
		private Color[] mColors = new Color[0];
		private int[] mTriangles = new int[0];
		private Bounds mBounds;

		// Unity hands out copies of the arrays.
		public Vector3[] vertices
		{
			get { return (Vector3[])mVertices.Clone(); }
			set
			{
				mVertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
				RecalculateBounds();
			}
		}

		public Vector2[] uv
		{
			get { return (Vector2[])mUV.Clone(); }
			// An array of any length is kept here; Unity logs an error when uv is not as long as
			// vertices.
			set { mUV = value != null ? (Vector2[])value.Clone() : new Vector2[0]; }
		}

		public Color[] colors
		{
			get { return (Color[])mColors.Clone(); }
			// An array of any length is kept here; Unity logs an error when colors is not as long
			// as vertices.
			set { mColors = value != null ? (Color[])value.Clone() : new Color[0]; }
		}

		public int[] triangles
		{
			get { return (int[])mTriangles.Clone(); }
			// Indices are not checked against the vertex count here; Unity rejects a triangle
			// array that refers past the last vertex.
			set { mTriangles = value != null ? (int[])value.Clone() : new int[0]; }
		}

		public Bounds bounds
		{
			get { return mBounds; }
			set { mBounds = value; }
		}

		public void RecalculateBounds()
		{
			if (mVertices.Length == 0)
			{
				mBounds = new Bounds(Vector3.zero, Vector3.zero);
				return;
			}
			Vector3 aMin = mVertices[0];
			Vector3 aMax = mVertices[0];
			foreach (Vector3 aVertex in mVertices)
			{
				aMin = new Vector3(System.Math.Min(aMin.x, aVertex.x), System.Math.Min(aMin.y, aVertex.y), System.Math.Min(aMin.z, aVertex.z));
				aMax = new Vector3(System.Math.Max(aMax.x, aVertex.x), System.Math.Max(aMax.y, aVertex.y), System.Math.Max(aMax.z, aVertex.z));
			}
			mBounds = new Bounds((aMin + aMax) * 0.5f, aMax - aMin);
		}

		// Appends every instance's vertices moved by its matrix into this mesh, replacing what it held.
		public void CombineMeshes(CombineInstance[] iCombine)
		{
			System.Collections.Generic.List<Vector3> aVertices = new System.Collections.Generic.List<Vector3>();
			System.Collections.Generic.List<Vector2> aUV = new System.Collections.Generic.List<Vector2>();
			System.Collections.Generic.List<Color> aColors = new System.Collections.Generic.List<Color>();
			System.Collections.Generic.List<int> aTriangles = new System.Collections.Generic.List<int>();
			foreach (CombineInstance aInstance in iCombine)
			{
				Mesh aMesh = aInstance.mesh;
				if (aMesh == null)
				{
					continue;
				}
				int aBase = aVertices.Count;
				foreach (Vector3 aVertex in aMesh.mVertices)
				{
					aVertices.Add(aInstance.transform.MultiplyPoint3x4(aVertex));
				}
				aUV.AddRange(aMesh.mUV);
				aColors.AddRange(aMesh.mColors);
				foreach (int aIndex in aMesh.mTriangles)
				{
					aTriangles.Add(aBase + aIndex);
				}
			}
			mVertices = aVertices.ToArray();
			mUV = aUV.Count == aVertices.Count ? aUV.ToArray() : new Vector2[0];
			mColors = aColors.Count == aVertices.Count ? aColors.ToArray() : new Color[0];
			mTriangles = aTriangles.ToArray();
			RecalculateBounds();
		}
	}
}
