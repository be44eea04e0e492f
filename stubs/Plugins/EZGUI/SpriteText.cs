// Stand-in for EZ GUI's SpriteText: keeps its text, colour and hidden flag; nothing is drawn.
using UnityEngine;

public class SpriteText : MonoBehaviour
{
	public string text = "";
	public Color color = Color.white;

	[SerializeField]
	private bool mHidden;

	public string Text
	{
		get { return text; }
		set { text = value; }
	}

	public void SetColor(Color c)
	{
		color = c;
	}

	public void Hide(bool tf)
	{
		mHidden = tf;
	}

	public bool IsHidden()
	{
		return mHidden;
	}
}
