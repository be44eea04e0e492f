/*
 * Stuns the player on contact, provided no accident is active. A stun that DoStan accepts starts a
 * lockout of the stun time plus the cool time, and Update counts that lockout down.
 */
using UnityEngine;

public class Gimmick_Stan : Gimmick_Base
{
	public EffectType EffectType;

	private float mRestTime;

	private void OnTriggerStay(Collider iCollider)
	{
		if (!(mRestTime > 0f) && iCollider.gameObject.layer == (int)Layer.PLAYER)
		{
			ClimbDownManager climbDown = ST_Singleton<ClimbDownManager>.GetInstance();
			if (!climbDown.accidentController.IsActive())
			{
				PlayerController player = climbDown.player;
				if (!player.IsDead() && player.DoStan(GetStanSeconds(), GetAttackDamage()))
				{
					// For example, a stun of 2 s and a cool time of 3 s give 5 s before this
					// gimmick can stun again.
					mRestTime = GetStanSeconds() + GetCoolTime();
					PlayerEffectController playerEffectController = player.AddEffect(4, true);
					playerEffectController.Duration = GetStanSeconds();
				}
			}
		}
	}

	private void Update()
	{
		if (mRestTime > 0f)
		{
			mRestTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}
}
