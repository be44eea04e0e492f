// Stand-in for EZ GUI's AutoSpriteControlBase: a sprite that is also an input control.
using UnityEngine;

public abstract class AutoSpriteControlBase : SpriteRoot
{
	[SerializeField]
	private bool mControlIsEnabled = true;

	public virtual bool controlIsEnabled
	{
		get { return mControlIsEnabled; }
		set { mControlIsEnabled = value; }
	}
}
