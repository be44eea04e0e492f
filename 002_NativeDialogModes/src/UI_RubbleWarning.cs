/*
 * Keeps a warning marker at the screen position of a piece of rubble while the player is below it.
 * SetRubble starts tracking, and LateUpdate repositions the marker every frame. The marker
 * destroys its own object once either transform is gone or the player rises above the rubble.
 */
using UnityEngine;

public class UI_RubbleWarning : MonoBehaviour
{
	private Transform	mRubble	= null;
	private Transform	mPlayer	= null;
	private bool		mIsActive = false;

	public void SetRubble( Transform iRubble, Transform iPlayer )
	{
		mRubble		= iRubble;
		mPlayer		= iPlayer;
		mIsActive	= true;
		UpdatePosition();
	}

	private void UpdatePosition()
	{
		if( mIsActive == false ) return;

		if( mRubble == null || mPlayer == null ) {
			Destroy(this.gameObject);
			return;
		}

		if( mRubble != null && mPlayer != null ) {
			if( mPlayer.position.y > mRubble.position.y ) {
				Destroy(this.gameObject);
				return;
			}
		}

		Camera	aCamera		= ST_Singleton<CameraController>.GetInstance().GetCamera();
		Camera	aUICamera	= ST_Singleton<ST_UIManager>.GetInstance().GetCamera();

		Vector3 aRubble		= mRubble.position;
		// Takes the player's height so that only the rubble's horizontal placement reaches the
		// screen; the local y is then pinned to -200.
		aRubble.y			= mPlayer.position.y;
		Vector3	aPosition	= aCamera.WorldToViewportPoint( aRubble );
				aPosition	= aUICamera.ViewportToWorldPoint( aPosition );

		transform.position	= aPosition;

		aPosition			= transform.localPosition;
		aPosition.y			= -200.0f;
		aPosition.z			= -10.0f;

		transform.localPosition = aPosition;
	}

	void LateUpdate()
	{
		UpdatePosition();
	}

	void Awake()
	{
		mIsActive			= false;
	}
}
