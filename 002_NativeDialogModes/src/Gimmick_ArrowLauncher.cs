/*
 * Fires a volley of arrows on a repeating cool time. Start finds the muzzle and creates the queue,
 * SetUp loads the parameters and starts the countdown, and Update runs a reload-then-launch cycle.
 * Arrows are parked under the muzzle and reused once they report finished. A new one is created
 * from a resource only when none is free. OnHit turns a player collider into one hit of attack
 * damage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Gimmick_ArrowLauncher : Gimmick_Base
{
	private const float SOUND_RANGE = 30f;

	private Transform[] mMuzzles;
	private Queue<Attack_Arrow> mLoadedArrow;
	private float mCurrentCoolTime;
	private bool mIsLoaded;
	private ST_Sound mAttackSE;

	public override void SetUp (Gimmick iGimmick)
	{
		base.SetUp (iGimmick);

		// The countdown starts at the full cool time, so the first volley comes one cool time
		// after SetUp.
		mCurrentCoolTime = GetCoolTime();
		mIsLoaded = false;
	}

	public void OnHit (Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;

		var damage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);
	}

	private void Reload (int iMuzzleIndex)
	{
		// Takes the first finished arrow under this muzzle, so one arrow is queued per muzzle per
		// cycle.
		var arrows = mMuzzles[iMuzzleIndex].GetComponentsInChildren<Attack_Arrow>();
		bool hasArrow = false;
		foreach (var arrow in arrows)
		{
			if (arrow.IsFinish())
			{
				arrow.Reload();
				mLoadedArrow.Enqueue(arrow);
				hasArrow = true;
				break;
			}
		}

		if (!hasArrow) mLoadedArrow.Enqueue(CreateArrow(iMuzzleIndex));
	}

	private void Update ()
	{
		if (mCurrentCoolTime <= 0)
		{
			mCurrentCoolTime = GetCoolTime();

			while (mLoadedArrow.Count > 0) mLoadedArrow.Dequeue().Launch();
			CreateSE();
			mIsLoaded = false;
		}
		else
		{
			mCurrentCoolTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();

			// Reloads once per cycle, when less than 30% of the cool time is left: with a cool
			// time of 2 s that happens when about 0.6 s remain. mIsLoaded stops it from repeating
			// every frame.
			if (!mIsLoaded && mCurrentCoolTime / GetCoolTime() < 0.3f)
			{
				for (int i = 0; i < mMuzzles.Length; ++i) Reload (i);
				mIsLoaded = true;
			}
		}
	}

	private Attack_Arrow CreateArrow (int iMuzzleIndex)
	{
		var res = ST_Singleton<ST_Resources>.GetInstance();
		var obj = res.Get<Attack_Arrow> ("GimmickObjects/Attack_Arrow");

		var ssm = ST_Singleton<ST_SceneManager>.GetInstance();
		var arrow = ssm.Instantiate<Attack_Arrow>(obj, mMuzzles[iMuzzleIndex].position, Quaternion.identity);
		arrow.transform.parent = mMuzzles[iMuzzleIndex];
		arrow.transform.localPosition = Vector3.zero;
		arrow.transform.localRotation = Quaternion.identity;
		arrow.SetUp(this);
		arrow.SetEnabled(false);
		
		return arrow;
	}

	private void CreateSE ()
	{
		// The sound is started only while mAttackSE is null; once it is stored, later volleys skip
		// this block.
		if (mAttackSE == null)
		{
			var cdm = ST_Singleton<ClimbDownManager>.GetInstance();	
			var p = cdm.player;
			if (p == null) return;
	
			var distance = (p.transform.position - this.transform.position).magnitude;
			if (distance <= SOUND_RANGE)
			{
				mAttackSE = ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>(SE.SHOOT_ARROW);
				// Volume falls linearly and reaches zero at half of SOUND_RANGE: at 7.5 units it
				// is 0.5, at 15 units or more it is 0.
				float volume = 1f - Mathf.Clamp01(distance * 2 / SOUND_RANGE);
				mAttackSE.SetVolume(volume,0);
			}
		}

	}

	void Start ()
	{
		mLoadedArrow = new Queue<Attack_Arrow>();
		var muzzleName = "Muzzle";
		// The array holds one entry, so only the first child whose name starts with "Muzzle" is
		// kept.
		mMuzzles = new Transform[1];
		int count = 0;
	
		var childs = GetComponentsInChildren<Transform>();
		foreach (var child in childs)
		{
			if (child.name.StartsWith(muzzleName))
			{
				mMuzzles[count] = child;
				++count;
				if (count >= mMuzzles.Length) break;
			}
		}

		mIsLoaded = false;
	}
}
