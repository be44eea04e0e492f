/*
 * One selectable skin tile. SetUp runs the base group setup, stores the skin, and replaces
 * anything under ImageLocator with the skin's image button. UpdateStatus matches the stored skin
 * against the selected and equipped skins by both player ID and skin ID, so both arguments must be
 * non-null. It also shows the lock overlay while the skin is not unlocked.
 */
using UnityEngine;

public class UI_Skin : STEZ_ButtonGroup
{
	public Transform	ImageLocator	= null;
	public GameObject	Selected		= null;
	public GameObject	Equipped		= null;
	public GameObject	Lock			= null;

	public void SetUp( Player.Skin iSkin )
	{
		this.SetUp();
		SetParameter(iSkin);

		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_Unity.DestroyChildren( ImageLocator );

		if( iSkin != null )
		{
			STEZ_Button aImage = aUIManager.Create<STEZ_Button>( iSkin.GetImageUIPath(), ImageLocator );
			if( aImage != null ) { aImage.SetUp(); }
		}
	}

	public void UpdateStatus( Player.Skin iSelectedSkin, Player.Skin iEquippedSkin )
	{
		Player.Skin aSkin = GetParameter<Player.Skin>();
		if( aSkin == null ) { return; }

		Selected.SetActive( aSkin.GetPlayerID() == iSelectedSkin.GetPlayerID() && aSkin.ID == iSelectedSkin.ID );
		Equipped.SetActive( aSkin.GetPlayerID() == iEquippedSkin.GetPlayerID() && aSkin.ID == iEquippedSkin.ID );
		Lock.SetActive( aSkin.IsUnlocked() == false );
	}
}
