using UnityEngine;

public class UI_NewRecord : MonoBehaviour
{
	/// <summary>
	/// Plays the named clip of the record mark's legacy Animation, replacing the one running.
	/// </summary>
	public void Play( string iName )
	{
		GetComponentInChildren<Animation>().Play( iName );
	}
}
