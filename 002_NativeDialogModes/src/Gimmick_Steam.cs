/*
 * At Start, creates a steam attack under the first child whose name starts with "Muzzle". Update
 * turns the steam on for GetDuration seconds every GetCoolTime seconds. OnTriggerStay applies
 * damage per second, scaled by frame time, to a player hit on the chest. It also adds a short
 * effect and applies at most one hit per frame, with the flag cleared in LateUpdate.
 */
using UnityEngine;

public class Gimmick_Steam : Gimmick_Base
{
	private Transform mMuzzle;

	private Attack_Steam mSteam;

	private bool mIsAttackedInFrame;

	private float mCurrentCoolTime;

	private float mDurationTimer;

	public void OnTriggerStay(Collider iCollider)
	{
		if (mIsAttackedInFrame)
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
		if (player.IsHit(iCollider, HumanBodyBones.Chest))
		{
			// The per-frame share of damage is 10 per second times 0.02 s, giving 0.2.
			PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), DamageType.HP);
			damage.SetEffectID(GetParameter().HitEffectID);
			player.AddCondition(damage);
			// Refreshing a 0.1 s effect on every hit frame keeps it showing only while contact
			// lasts.
			PlayerEffectController playerEffectController = player.AddEffect(2, true);
			playerEffectController.Duration = 0.1f;
			mIsAttackedInFrame = true;
		}
	}

	private void Update()
	{
		if (mDurationTimer > 0f)
		{
			mDurationTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			if (mDurationTimer <= 0f)
			{
				mSteam.SetEnabled(false);
			}
		}
		// The cool time starts at 0, so the steam fires on the first frame.
		if (mCurrentCoolTime <= 0f)
		{
			mCurrentCoolTime = GetCoolTime();
			mDurationTimer = GetDuration();
			mSteam.SetEnabled(true);
		}
		else
		{
			mCurrentCoolTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}

	private void LateUpdate()
	{
		mIsAttackedInFrame = false;
	}

	private void Start()
	{
		string muzzleName = "Muzzle";
		mMuzzle = null;
		mSteam = null;
		// GetComponentsInChildren includes this object itself. A child whose name starts with
		// "Muzzle" must exist, because the steam's position comes from mMuzzle.
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children)
		{
			if (child.name.StartsWith(muzzleName))
			{
				mMuzzle = child;
				break;
			}
		}
		Attack_Steam attack_Steam = ST_Singleton<ST_Resources>.GetInstance().Get<Attack_Steam>("GimmickObjects/Attack_Steam");
		mSteam = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate(attack_Steam, mMuzzle.position, Quaternion.identity);
		mSteam.transform.parent = mMuzzle;
		mSteam.transform.localPosition = Vector3.zero;
		mSteam.transform.localRotation = Quaternion.identity;
		mSteam.SetUp(this);
		// The steam starts disabled, so Update's timer alone switches it on.
		mSteam.SetEnabled(false);
		attack_Steam = null;
	}
}
