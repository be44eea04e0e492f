/*
 * Draws a ring gauge as a fan-shaped custom mesh, with an optional background fan. Awake builds
 * the meshes from the inspector materials and circle settings. SetUV sets the texture rectangle
 * the gauge samples. SetValue rewrites every gauge vertex's UV and colour, so the visible fill
 * follows the value. SetValue needs Awake to have run first, because it reads the gauge mesh.
 */
using UnityEngine;

public class UI_RingGauge : MonoBehaviour
{
	public		Material					GaugeMaterial		= null;
	public		ST_CustomMesh.CircleParameter		GaugeCircle			= null;
	public		bool						IsBackground		= false;
	public		Material					BackgroundMaterial	= null;
	public		ST_CustomMesh.CircleParameter		BackgroundCircle	= null;

	public		Color						VertexColor			= Color.gray;

	private		ST_CustomMesh				mGaugeMesh			= null;
	private		ST_CustomMesh				mBackgroundMesh		= null;
	private		Rect						mUV					= new Rect();

	public void SetUV( Rect iUV ) { mUV = iUV; }
	public void SetValue( float iValue ) { UpdateUV( iValue ); }

	void Awake()
	{
		mGaugeMesh = null;
		mBackgroundMesh = null;

		// Samples the whole texture until SetUV narrows it.
		mUV.x = 0.0f; mUV.width	= 1.0f;
		mUV.y = 0.0f; mUV.height = 1.0f;

		//ゲージ描画を作る
		mGaugeMesh = ST_CustomMesh.CreateCustomMesh( gameObject );
		mGaugeMesh.name = "Value";
		mGaugeMesh.Type	= ST_CustomMesh.MeshType.FAN_SCALE;
		mGaugeMesh.Material = GaugeMaterial;
		mGaugeMesh.Circle = GaugeCircle;

		mGaugeMesh.Create();

		//背景
		if( IsBackground )
		{
			// Offsets the gauge one unit along -z from the background mesh created next, so the
			// two fans do not share a depth.
			mGaugeMesh.transform.localPosition = Vector3.back;
			mBackgroundMesh = ST_CustomMesh.CreateCustomMesh( gameObject );
			mBackgroundMesh.name = "Background";
			mBackgroundMesh.Type	= ST_CustomMesh.MeshType.FAN_SCALE;
			mBackgroundMesh.Material = BackgroundMaterial;
			mBackgroundMesh.Circle = BackgroundCircle;

			mBackgroundMesh.Create();
		}
	}

	void UpdateUV( float iValue )
	{
		ST_CustomMesh.Vertex[] aVertices = mGaugeMesh.GetVertices();

		int aDivisionCount = mGaugeMesh.Circle.DivideCount;
		float aDivision = aDivisionCount;

		// Maps a value in -1..1 to 0..1 in texture space; for example 0 gives 0.5 and 1 gives 1.0.
		float aValue01 = 0.5f + 0.5f * iValue;
		for( int tv = 0; tv < aVertices.Length; ++tv )
		{
			//( x, y, x, y, ... ) xy
			aVertices[tv].UV = (tv%2) == 0 ? Vector2.zero : Vector2.up;
			aVertices[tv].UV.x = aValue01 - 0.5f * ((tv/2)/aDivision);
			aVertices[tv].UV.x = mUV.x + mUV.width * aVertices[tv].UV.x;
			aVertices[tv].UV.y = mUV.y + mUV.height * aVertices[tv].UV.y;

			aVertices[tv].Color = VertexColor;
		}

		//反映
		mGaugeMesh.UpdateMesh();
	}
}
