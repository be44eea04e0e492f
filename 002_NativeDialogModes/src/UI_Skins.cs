/*
 * Fills the tiles in order from the player's skins, which needs at least one tile per skin.
 * UpdateStatus refreshes every tile.
 */
using UnityEngine;

public class UI_Skins : MonoBehaviour
{
	public UI_Skin[] Skins = null;

	public void SetUp( Player iPlayer )
	{
		int aIndex = 0;
		foreach( var aSkin in iPlayer.Skins )
		{
			Skins[aIndex].SetUp( aSkin );
			++aIndex;
		}
	}

	public void UpdateStatus( Player.Skin iSelectedSkin, Player.Skin iEquippedSkin )
	{
		foreach( UI_Skin aSkin in Skins ) { aSkin.UpdateStatus( iSelectedSkin, iEquippedSkin ); }
	}
}
