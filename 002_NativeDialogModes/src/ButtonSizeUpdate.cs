/*
 * Resizes a UIButton to its size at Start multiplied by Scale, and re-applies the size only when
 * Scale changes.
 */
using UnityEngine;

//	ボタンのサイズを常に再判定を試みる
public class ButtonSizeUpdate : MonoBehaviour 
{
	public Vector2 Scale;

	private UIButton mButton;
	private Vector2 mBaseSize;

	private Vector2 mScale;
	
	// Update is called once per frame
	void Update () 
	{
		if(mScale.x != Scale.x || mScale.y != Scale.y)
		{
			mScale = Scale;
			// For example, a base size of 100×40 with Scale (1.5, 1) gives 150×40.
			mButton.SetSize(mBaseSize.x * mScale.x,mBaseSize.y * mScale.y);
		}
	}

	void Start()
	{
		mButton = GetComponent<UIButton>();
		mBaseSize = new Vector2(mButton.width,mButton.height);
		// Because mScale starts at (1, 1), the first Update resizes the button unless Scale is
		// already (1, 1).
		mScale = Vector2.one;
	}
}
