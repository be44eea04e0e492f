/*
 * Slides the object from its start toward Direction times the move range at the configured speed,
 * then snaps back within 0.1 units of the end and repeats.
 */
using UnityEngine;

public class Gimmick_Cloud : Gimmick_Base
{
	public Vector3 Direction = Vector3.right;

	private Vector3 mOriginPosition;
	private Vector3 mTargetPosition;
	private float mSeconds;

	void Update()
	{
		if ((mTargetPosition - transform.position).magnitude <= 0.1f)
		{
			transform.position = mOriginPosition;
			mSeconds = 0;
		}
		else 
			transform.position = Vector3.Lerp (mOriginPosition, mTargetPosition, Mathf.Clamp01(mSeconds * GetSpeed() / GetMoveRange()));

		mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
	}

	void Start()
	{
		mOriginPosition = transform.position;
		mTargetPosition = mOriginPosition;
		// The move range comes from SetUp. If it is 0, the target equals the origin and the cloud
		// stays put.
		var dir = Direction * GetMoveRange();
		mTargetPosition = mOriginPosition + dir;
	}
}
