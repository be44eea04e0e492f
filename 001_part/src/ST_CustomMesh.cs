using UnityEngine;
using System;

/// <summary>
/// A mesh built from code on its own child object; the vertices can be edited through
/// GetVertices and written back with UpdateMesh.
/// </summary>
public class ST_CustomMesh : MonoBehaviour
{
	public enum MeshType
	{
		FAN_SCALE,	// 扇形の帯：分割ごとに（内側, 外側）の頂点の組
	}

	[Serializable]
	public class CircleParameter
	{
		public int DivideCount = 32;
		public float InnerRadius = 0.8f;
		public float OuterRadius = 1.0f;
		public float StartAngle = 90.0f;	// 度、x 軸から反時計回り
		public float Angle = -360.0f;		// 度、負なら時計回り
	}

	public struct Vertex
	{
		public Vector3 Position;
		public Vector2 UV;
		public Color Color;
	}

	public MeshType Type = MeshType.FAN_SCALE;
	public Material Material;
	public CircleParameter Circle = new CircleParameter();

	private Vertex[] mVertices;
	private Mesh mMesh;

	/// <summary>
	/// Adds an empty child of iParent, on its layer, holding a new ST_CustomMesh.
	/// </summary>
	public static ST_CustomMesh CreateCustomMesh(GameObject iParent)
	{
		GameObject aObject = new GameObject("CustomMesh") { layer = iParent.layer };
		aObject.transform.parent = iParent.transform;
		aObject.transform.localPosition = Vector3.zero;
		aObject.transform.localRotation = Quaternion.identity;
		aObject.transform.localScale = Vector3.one;
		return aObject.AddComponent<ST_CustomMesh>();
	}

	/// <summary>
	/// Builds the mesh from Type and Circle: per division i (0..DivideCount) an inner and an outer
	/// vertex, with UV (i / DivideCount, 0) and (i / DivideCount, 1).
	/// </summary>
	public void Create()
	{
		int aDivideCount = Circle.DivideCount;
		mVertices = new Vertex[(aDivideCount + 1) * 2];
		for (int i = 0; i <= aDivideCount; i++)
		{
			float aRate = (float)i / aDivideCount;
			float aAngle = (Circle.StartAngle + Circle.Angle * aRate) * Mathf.Deg2Rad;
			Vector3 aDirection = new Vector3(Mathf.Cos(aAngle), Mathf.Sin(aAngle), 0.0f);
			for (int j = 0; j < 2; j++)
			{
				mVertices[i * 2 + j].Position = aDirection * ((j == 0) ? Circle.InnerRadius : Circle.OuterRadius);
				mVertices[i * 2 + j].UV = new Vector2(aRate, j);
				mVertices[i * 2 + j].Color = Color.white;
			}
		}

		int[] aTriangles = new int[aDivideCount * 6];
		for (int i = 0; i < aDivideCount; i++)
		{
			int aIndex = i * 2;
			aTriangles[i * 6 + 0] = aIndex;
			aTriangles[i * 6 + 1] = aIndex + 1;
			aTriangles[i * 6 + 2] = aIndex + 2;
			aTriangles[i * 6 + 3] = aIndex + 2;
			aTriangles[i * 6 + 4] = aIndex + 1;
			aTriangles[i * 6 + 5] = aIndex + 3;
		}

		mMesh = new Mesh();
		UpdateMesh();
		mMesh.triangles = aTriangles;

		gameObject.AddComponent<MeshFilter>().mesh = mMesh;
		gameObject.AddComponent<MeshRenderer>().sharedMaterial = Material;
	}

	/// <summary>
	/// The vertices themselves, not a copy; call UpdateMesh after changing them.
	/// </summary>
	public Vertex[] GetVertices()
	{
		return mVertices;
	}

	public void UpdateMesh()
	{
		Vector3[] aPositions = new Vector3[mVertices.Length];
		Vector2[] aUVs = new Vector2[mVertices.Length];
		Color[] aColors = new Color[mVertices.Length];
		for (int i = 0; i < mVertices.Length; i++)
		{
			aPositions[i] = mVertices[i].Position;
			aUVs[i] = mVertices[i].UV;
			aColors[i] = mVertices[i].Color;
		}
		mMesh.vertices = aPositions;
		mMesh.uv = aUVs;
		mMesh.colors = aColors;
		mMesh.RecalculateBounds();
	}
}
