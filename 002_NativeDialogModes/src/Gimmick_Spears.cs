/*
 * Runs a timed spear cycle. Every GetCoolTime seconds the animator's "Attack" flag is set for
 * GetDuration seconds. While it is set, a player whose toes are in the trigger takes damage per
 * second scaled by the frame time. mIsAttackedInFrame limits that damage to once per frame and is
 * cleared in LateUpdate.
 */
using UnityEngine;

public class Gimmick_Spears : Gimmick_Base
{
	private Animator mSpears;

	private Transform[] mMuzzles;

	private bool mIsAttackedInFrame;

	private float mRestTime;

	private float mDurationTimer;

	private void Start()
	{
		mSpears = GetComponentInChildren<Animator>();
		mSpears.SetBool("Attack", false);
		// The trigger box is added at runtime to the animator's object. It is this box that raises
		// OnTriggerStay contacts for the spears.
		BoxCollider boxCollider = mSpears.gameObject.AddComponent<BoxCollider>();
		boxCollider.isTrigger = true;
	}

	public void OnTriggerStay(Collider iCollider)
	{
		if (mIsAttackedInFrame)
		{
			return;
		}
		if (!mSpears.GetBool("Attack"))
		{
			return;
		}
		if (iCollider.gameObject.layer != (int)Layer.PLAYER)
		{
			return;
		}
		PlayerController player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead())
		{
			return;
		}
		if (!player.IsHit(iCollider, HumanBodyBones.LeftToes) && !player.IsHit(iCollider, HumanBodyBones.RightToes))
		{
			return;
		}
		// The damage per second is turned into a per-frame amount. For example, 10 per second with
		// a 0.02 s frame gives 0.2.
		PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);
		mIsAttackedInFrame = true;
	}

	private void Update()
	{
		if (mDurationTimer > 0f)
		{
			mDurationTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			if (mDurationTimer <= 0f)
			{
				mSpears.SetBool("Attack", false);
			}
		}
		// mRestTime starts at 0, so the first Update attacks at once. For example, a cool time of
		// 3 and a duration of 1 gives 1 s of attack in about every 3 s.
		if (mRestTime <= 0f)
		{
			mRestTime = GetCoolTime();
			mDurationTimer = GetDuration();
			mSpears.SetBool("Attack", true);
		}
		else
		{
			mRestTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}

	private void LateUpdate()
	{
		mIsAttackedInFrame = false;
	}
}
