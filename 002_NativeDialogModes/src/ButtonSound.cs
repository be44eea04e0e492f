/*
 * Tells the UI button system which sound effect to play on press, as an int ID.
 */
using UnityEngine;

//	UIのボタンにSEを鳴らすカスタマイズをしたもの
public class ButtonSound : MonoBehaviour, STEZ_IButtonSound
{
	public SE Pressed = SE.TAP_BUTTON;		//	押したときのSE

	int STEZ_IButtonSound.GetPressedSE()
	{
		return (int)Pressed;
	}
}
