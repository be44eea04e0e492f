/*
 * Catches a player who enters its trigger: it stuns them, plays the catch animation and pulls them
 * to its own position. When the stun time runs out, it plays the open animation.
 */
using UnityEngine;

public class Gimmick_Plant : Gimmick_Base
{
	private bool mIsActive;
	private PlayerController mTarget;
	private float mDurationTimer;
	
	private Vector3 mOrigin;
	private float mSeconds;
	private float mMoveDistance;

	private void OnTriggerEnter(Collider iCollider)
	{
		// Only one catch at a time while mIsActive is set.
		if (mIsActive) return;

		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		PlayerController player = ST_Singleton<ClimbDownManager>.GetInstance().player;
		if (player == null || player.IsDead()) return;

		// A catch happens only when DoStan succeeds; otherwise the plant stays idle.
		if (player.DoStan(GetStanSeconds(), GetAttackDamage()))
		{
			mDurationTimer = GetStanSeconds();
			Animator anim = GetComponentInChildren<Animator>();
			anim.Play ("Catch");
			mIsActive = true;
			mTarget = player;
			mOrigin = player.transform.position;
			mSeconds = 0f;
			mMoveDistance = (base.transform.position - mOrigin).magnitude;
		}
	}
	
	private void Update ()
	{
		if (!mIsActive) return;
		
		if (mDurationTimer > 0)
		{
			mDurationTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			if (mDurationTimer <= 0)
			{
				Animator anim = GetComponentInChildren<Animator>();
				anim.Play("Open");
			}
			else
			{
				var t = mTarget.transform;
				// Pull speed is fixed at 3 units per second: from 6 units away the player arrives
				// after 2 s, then is held there until the timer ends.
				t.position = Vector3.Lerp (mOrigin, transform.position, Mathf.Clamp01(mSeconds * 3f / mMoveDistance));
				mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			}
		}
	}

	private void Start ()
	{
		Animator anim = GetComponentInChildren<Animator>();
		anim.Play ("Idle");
	}
}
