/*
 * Is the base for one-shot floor switches. The first toe contact by the player latches mIsActive
 * and calls the subclass's Activate, and later contacts are ignored until SetActive(false) rearms
 * it.
 */
using UnityEngine;

public abstract class Gimmick_Switch : Gimmick_Base
{
	private bool mIsActive;

	public bool isActive
	{
		get
		{
			return mIsActive;
		}
	}

	public void SetActive(bool iIs)
	{
		mIsActive = iIs;
	}

	private void OnTriggerStay(Collider iCollider)
	{
		if (!mIsActive && iCollider.gameObject.layer == (int)Layer.PLAYER)
		{
			ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
			if (climbDown.player.IsHit(iCollider, HumanBodyBones.LeftToes) || climbDown.player.IsHit(iCollider, HumanBodyBones.RightToes))
			{
				mIsActive = true;
				Activate(iCollider);
			}
		}
	}

	private void Start()
	{
		// Start overwrites any earlier SetActive(true) with false.
		mIsActive = false;
	}

	protected abstract void Activate(Collider iCollider);
}
