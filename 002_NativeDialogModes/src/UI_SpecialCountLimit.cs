/*
 * Shows a counter that pops in when it changes. UpdateCount prints the number. On a change to a
 * positive value it restarts the scale at 10, heading toward 1, and spawns a short effect on every
 * multiple of five. A change to zero shrinks the counter toward 0 and hides the background. Update
 * eases the scale each frame and resizes each active child UIButton from its image size.
 */
using UnityEngine;

public class UI_SpecialCountLimit : MonoBehaviour
{
	public	STEZ_String			Count			= null;
	public	GameObject			ScaleAnimation	= null;
	public	UIButton			Background		= null;

	private	float				mTargetScale;
	private	float				mScale;

	private	int					mCurrent		= 0;

	public void UpdateCount( int iCount )
	{
		Count.SetString( iCount.ToString() );

		if( iCount != mCurrent ) {
			mCurrent = iCount;

			if( iCount > 0 && mCurrent > 0 ) {
				this.mScale = 10.0f;
				this.mTargetScale = 1.0f;

				if( mCurrent % 5 == 0 )
				{
					Transform aEffect = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_ComboEffect", transform );
					Destroy( aEffect.gameObject, 1.0f );
				}
			}
			else {
				this.mTargetScale = 0.0f;
			}

			Background.gameObject.SetActive( iCount > 0 );
		}
	}

	void Update()
	{
		if( this.mTargetScale != this.mScale )
		{
			float aSpeed	= 7.0f;
			if( mCurrent > 0 )	aSpeed = 10.0f;

			// Eases by a fraction of the frame time: rate 10 while the count is positive, 7 while
			// it shrinks away.
			this.mScale = Mathf.Lerp( this.mScale, this.mTargetScale, aSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime() );
			UIButton[] aButtons = this.ScaleAnimation.GetComponentsInChildren<UIButton>();
			foreach( UIButton aButton in aButtons ) {
				if( aButton.gameObject.activeInHierarchy == false ) { continue; }

				aButton.SetSize( aButton.ImageSize.x * this.mScale, aButton.ImageSize.y * this.mScale );
			}
		}
	}

	void Start()
	{
		this.mScale = 1.0f;
		this.mTargetScale = 0.0f;

		UpdateCount(0);

		Background.gameObject.SetActive( false );
	}
}
