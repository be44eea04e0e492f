/*
 * Pushes the player back when either of their toes touches this trigger, then plays the "Action"
 * animation, a sound and an optional effect. Update keeps the pusher locked until that animation
 * has played through once, and only then can it push again. Update also switches the collider on
 * only while the player is within SensorRange. Trigger callbacks therefore only run near the
 * player.
 */
using UnityEngine;

public class Gimmick_Pusher : Gimmick_Base
{
	public float SensorRange;

	public GimmickEffect Effect;

	public SE SE = SE.PUSH_1;

	private bool mIsAttacking;

	private Transform mPlayer;

	/// <summary>
	/// Holds SensorRange squared so that Update can compare it against sqrMagnitude without a
	/// square root. For example, a SensorRange of 3 is stored as 9.
	/// </summary>
	private float mSqrSensorRange;

	private void OnTriggerStay(Collider iCollider)
	{
		if (!mIsAttacking)
		{
			if (iCollider.gameObject.layer == (int)Layer.PLAYER)
			{
				ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
				// Only a hit on the left or right toes counts, so contact with any other body part
				// is ignored.
				if (climbDown.player.IsHit(iCollider, HumanBodyBones.LeftToes) || climbDown.player.IsHit(iCollider, HumanBodyBones.RightToes))
				{
					if (!climbDown.accidentController.IsActive())
					{
						PlayerController player = climbDown.player;
						// The push counts only if DoKnockback returns true. Otherwise mIsAttacking
						// stays false and the pusher can try again on a later physics step.
						if (!player.IsDead() && player.DoKnockback(15f, base.transform.position, 5f))
						{
							mIsAttacking = true;
							Animator animator = GetComponentInChildren<Animator>();
							if (animator != null)
							{
								animator.Play("Action");
							}
							ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE);
							// The zero value of Effect means no effect is spawned. Any spawned
							// effect is destroyed after 3 seconds.
							if (Effect != 0)
							{
								Transform effect = CreateEffect((int)Effect, base.transform.position);
								UnityEngine.Object.Destroy(effect.gameObject, 3f);
							}
						}
					}
				}
			}
		}
	}

	private void Update()
	{
		// The player transform and the squared range are cached once, on the first frame where
		// both the manager and the player exist. Until then Update returns early and leaves the
		// collider untouched. SensorRange is read only at that moment.
		if (mPlayer == null)
		{
			ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
			if (climbDown == null)
			{
				return;
			}
			PlayerController player = climbDown.player;
			if (player == null)
			{
				return;
			}
			mPlayer = player.transform;
			mSqrSensorRange = Mathf.Pow(SensorRange, 2f);
		}
		if (mIsAttacking)
		{
			Animator animator = GetComponentInChildren<Animator>();
			if (animator != null)
			{
				AnimatorStateInfo currentAnimatorStateInfo = animator.GetCurrentAnimatorStateInfo(0);
				// The lock is released when the "Action" state has reached normalizedTime 1, that
				// is, after one full play. The early return skips the range check for this frame.
				if (currentAnimatorStateInfo.IsName("Base Layer.Action") && currentAnimatorStateInfo.normalizedTime >= 1f)
				{
					mIsAttacking = false;
					animator.Play("Idle");
					return;
				}
			}
		}
		if ((base.transform.position - mPlayer.position).sqrMagnitude <= mSqrSensorRange)
		{
			if (!base.collider.enabled)
			{
				base.collider.enabled = true;
			}
		}
		else if (base.collider.enabled)
		{
			base.collider.enabled = false;
		}
	}
}
