/*
 * Displays a preformatted time string through an STEZ_String element.
 */
using UnityEngine;

public class UI_ScoreTime : MonoBehaviour
{
 	public STEZ_String	Time	= null;

	public void SetUp( string iTime )
	{
		Time.SetString( iTime );
	}
}
