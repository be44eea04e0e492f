/*
 * Spawns a short-lived insect attack on a cool time and damages a player inside its trigger by
 * attack damage per second.
 */
using UnityEngine;

public class Gimmick_GoldInsects : Gimmick_Base
{
	private Attack_GoldInsects mAttacker;
	
	private bool mIsAttackedInFrame;
	private float mCurrentCoolTime;
	
	public void OnTriggerStay (Collider iCollider)
	{
		//1Mesh3Colliderで同フレームに3回呼ばれるので保険
		if (mIsAttackedInFrame) return;
		
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;
		
		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;

		// Damage per second times frame time, applied once per frame because of the guard that
		// LateUpdate clears.
		var damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime()
											   , DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);

		var effect = player.AddEffect (2, true);
		effect.Duration = 0.1f;

		mIsAttackedInFrame = true;
	}
	
	private void Update ()
	{
		// While the spawned attack exists, the countdown pauses; it resumes once the attack is
		// destroyed.
		if (mAttacker != null) return;
		
		// mCurrentCoolTime starts at 0, so the first attack spawns on the first Update. Later ones
		// come one cool time after the previous attack ends.
		if (mCurrentCoolTime <= 0)
		{
			mCurrentCoolTime = GetCoolTime();

			var res = ST_Singleton<ST_Resources>.GetInstance();
			var prefab = res.Get<Attack_GoldInsects> ("GimmickObjects/Attack_GoldInsects");
			
			var ssm = ST_Singleton<ST_SceneManager>.GetInstance();
			mAttacker = ssm.Instantiate<Attack_GoldInsects>(prefab, transform.position, Quaternion.identity);
			mAttacker.SetUp(this);

			var anim = mAttacker.animation;
			// The attack is destroyed once its "Attack_GoldInsects" clip has played through.
			Destroy(mAttacker.gameObject, anim["Attack_GoldInsects"].length);
		}
		else
		{
			mCurrentCoolTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}

	private void LateUpdate ()
	{
		mIsAttackedInFrame = false;
	}
}
