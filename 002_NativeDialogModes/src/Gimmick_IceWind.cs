/*
 * Pulses a freezing wind: the trigger collider and particle emission switch on for the stun time,
 * then stay off for the cool time. Entering the wind stuns the player, and staying inside deals
 * damage per second.
 */
using UnityEngine;

public class Gimmick_IceWind : Gimmick_Base
{
	private ParticleSystem mIceWind;
	
	private bool mIsAttackedInFrame;
	private float mIntervalTimer;
	private float mDurationTimer;
	
	private void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;
		
		// A player who is already stunned is not stunned again.
		if (player.GetCurrentState() == PlayerState.STAN) return;

		// The freeze effect and sound play only if the stun took hold and the player has no
		// PlayerEffectController.
		if (player.DoStan(GetStanSeconds(), GetAttackDamage())
		 && player.GetComponent<PlayerEffectController>() == null)
		{
			var effect = player.AddEffect(3, true);
			effect.Duration = GetStanSeconds();
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.FREEZE);
		}
	}
	

	//プレイヤー以外は考慮してない
	private void OnTriggerStay (Collider iCollider)
	{
		//1Mesh3Colliderで同フレームに3回呼ばれるので保険
		if (mIsAttackedInFrame) return;

		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;
		
		var damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime()
											   , DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);

		mIsAttackedInFrame = true;
	}
	
	private void Update ()
	{
		if (mDurationTimer > 0)
		{
			mDurationTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			if (mDurationTimer <= 0)
			{
				collider.enabled = false;
				mIceWind.enableEmission = false;
			}
		}
		
		if (mIntervalTimer <= 0)
		{
			// The period is cool time plus stun time: with 3 and 1, the wind blows for 1 s, then
			// rests for 3 s. The timer starts at 0, so the first pulse begins on the first Update.
			mIntervalTimer = GetCoolTime() + GetStanSeconds();
			mDurationTimer = GetStanSeconds();
			collider.enabled = true;
			mIceWind.enableEmission = true;
			mIceWind.time = 0;
		}
		else
		{
			mIntervalTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}

	private void LateUpdate ()
	{
		mIsAttackedInFrame = false;
	}
	
	private void Start ()
	{
		// Takes the first particle system among the children; Update switches its emission on and
		// off.
		mIceWind = GetComponentInChildren<ParticleSystem>();
	}
}
