/*
 * Freezes the monster: Enter makes it kinematic and stores, then zeroes, the animator speed; Exit
 * restores the stored speed.
 */
using UnityEngine;

public class MonsterState_Pause : MonsterStateBase
{
	float	mSpeed;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
	public override void Enter()
	{
		GetThis().rigidbody.isKinematic = true;
		mSpeed = GetThis().GetAnimator().speed;
		GetThis().GetAnimator().speed = 0.0f;
	}
	
	// -------------------------------------------------
	// 終了
	// -------------------------------------------------
	public override void Exit()
	{
		// Only the animator speed is restored; kinematic stays set.
		GetThis().GetAnimator().speed = mSpeed;
	}
}
