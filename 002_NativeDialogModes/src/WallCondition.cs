/*
 * Attaches wall settings to a scene object. SetUp stores the Wall, looks up its ring gauge in
 * RingGauges by RingGaugeID, and logs a warning when none exists. Start gives tagged walls a mesh
 * collider when they have none, and puts them on the wall layer.
 */
using UnityEngine;

public class WallCondition : MonoBehaviour
{
	private	Wall		mWallParameter			= null;
	private	RingGauge	mRingGaugeParameter		= null;

	public Wall GetWall() { return mWallParameter; }
	public RingGauge GetRingGauge() { return mRingGaugeParameter; }

	public void SetUp( Wall iParameter )
	{
		mWallParameter = iParameter;

		RingGauges	aRingGauges			= ST_Singleton<RingGauges>.GetInstance();
		mRingGaugeParameter	= aRingGauges.GetParameter( mWallParameter.RingGaugeID );

		if( mRingGaugeParameter == null ) {
			ST_Debug.LogWarning("Ringgauge ID is not exist = " + mWallParameter.GetID() + "     " + mWallParameter.RingGaugeID );
		}
	}

	// Use this for initialization
	void Start()
	{
		// Only these tagged walls get a mesh collider and the wall layer.
		if( gameObject.tag == "Wall_001" || gameObject.tag == "Wall_002" ||  gameObject.tag == "Wall_003" ||  gameObject.tag == "Wall_004" )
		{
			if( collider == null ) {
				gameObject.AddComponent<MeshCollider>();
			}
			gameObject.layer	= (int)Layer.WALL;

		}
	}
}
