/*
 * Shows the result of a jump. SetUp activates only the marker that matches the ring gauge area,
 * hides the other three, and prints the total. SetTotal only stores a value, so UpdateStatus must
 * follow to display it.
 */
using UnityEngine;

public class UI_ScoreJump : MonoBehaviour
{
	public	GameObject		Perfect		= null;
	public	GameObject		Good		= null;
	public	GameObject		Bad			= null;
	public	GameObject		Miss		= null;
	public	STEZ_String		Total		= null;

	private	int				mTotal		= 0;

	public void SetUp( RingGaugeArea iArea, int iTotal )
	{
		Perfect.SetActive( iArea == RingGaugeArea.PERFECT );
		Good.SetActive( iArea == RingGaugeArea.GOOD );
		Bad.SetActive( iArea == RingGaugeArea.BAD );
		Miss.SetActive( iArea == RingGaugeArea.MISS );

		mTotal = iTotal;
		UpdateStatus();
	}

	public void SetTotal( int iTotal ) { mTotal = iTotal; }
	public void UpdateStatus()
	{
		Total.SetString( mTotal.ToString() );
	}
}
