/*
 * Shows a Product held as the group's parameter. UpdateStatus first clears the name, the bonus
 * text and the bonus object, then fills them from the product. The bonus appears only when the
 * product's message is non-empty.
 */
using UnityEngine;

public class UI_Product : STEZ_ButtonGroup
{
	public SpriteText	Name;
	public SpriteText	BonusMessage;
	public GameObject	Bonus;

	public void SetUp( Product iProduct ) { SetParameter(iProduct); }
	public void UpdateStatus()
	{
		this.Name.text = string.Empty; this.BonusMessage.text = string.Empty;
		this.Bonus.SetActive(false);
		Product aProduct = GetParameter<Product>();
		if( aProduct == null ) return;

		this.Name.text = aProduct.GetName();
		string aMessage = aProduct.GetMessage();
		if( aMessage != string.Empty )
		{
			this.Bonus.SetActive( true );
			this.BonusMessage.text = aMessage;
		}
	}
}
