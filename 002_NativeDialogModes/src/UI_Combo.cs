/*
 * Shows the combo counter. A changed positive count pops the scale to 3, settles it to 1 and
 * spawns a one-second effect on multiples of 5. A count of 0 shrinks the counter to nothing. Alpha
 * follows the combo time rate.
 */
using UnityEngine;

public class UI_Combo : MonoBehaviour
{
	public STEZ_String Count;
	public UIButton Combo;
	private float mTargetScale;
	private float mScale;
	private int mCurrentCombo;

    #region Public methods

	public void UpdateCombo( int iComboCount )
	{
		Count.SetString( iComboCount.ToString() );
		if ( iComboCount != mCurrentCombo )
		{
            mCurrentCombo = iComboCount;
			// ポップアップアニメ
			if ( mCurrentCombo > 0 )
			{
				mScale = 3f;
				mTargetScale = 1f;
				if ( mCurrentCombo % 5 == 0 )
				{
					Transform aCombo = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_ComboEffect", transform );
					aCombo.localPosition = aCombo.localPosition + Vector3.back;
					Destroy( aCombo.gameObject, 1f );
				}
			}
			else
			{
				mTargetScale = 0f;
			}
		}
	}

    #endregion

    #region Unity events

	private void Update()
	{
		if ( mTargetScale != mScale )
		{
			float aSpeed = ( mCurrentCombo > 0 ) ? 10f : 5f;
			// Eases at rate 10 while a combo runs and at rate 5 while shrinking. Resizing repeats
			// every frame until the float reaches the target exactly.
			mScale = Mathf.Lerp( mScale, mTargetScale, aSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime() );
			foreach ( UIButton aButton in GetComponentsInChildren<UIButton>() )
			{
				if ( aButton.gameObject.activeInHierarchy )
				{
					aButton.SetSize( aButton.ImageSize.x * mScale, aButton.ImageSize.y * mScale );
				}
			}

			Combo.SetSize( Combo.ImageSize.x * mScale, Combo.ImageSize.y * mScale );
		}


		// コンボ中はコンボ表示を有効
		float aComboTimeRate = ST_Singleton<ClimbDownManager>.GetInstance().jumpController.GetComboTimeRate();
		// A rate of 0.25 gives alpha 0.5, and any rate from 0.5 upward gives 1 or more.
		GetComponent<STEZ_Color>().SetAlpha( aComboTimeRate * 2.0f );
	}

	private void Start()
	{
		mScale = 1f;
		mTargetScale = 1f;
        
		// mCurrentCombo starts at 0, so this only writes the text "0" and starts no animation.
		UpdateCombo( 0 );
	}

    #endregion
}
