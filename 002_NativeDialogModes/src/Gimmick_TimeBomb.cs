/*
 * Arms a 2-second fuse when the player's chest enters the trigger. When the fuse ends, the blast
 * effect is spawned. If any player-layer collider lies within 2 units, the stored player is
 * knocked back and, if the knockback is accepted, damaged. The component then disables itself, so
 * it explodes only once.
 */
using UnityEngine;

public class Gimmick_TimeBomb : Gimmick_Base
{
	private PlayerController mPlayer;

	private float mTime;

	private bool mIsActive;

	private void OnTriggerEnter(Collider iCollider)
	{
		if (!mIsActive && iCollider.gameObject.layer == (int)Layer.PLAYER)
		{
			PlayerController player = ST_Singleton<ClimbDownManager>.GetInstance().player;
			if (player.IsHit(iCollider, HumanBodyBones.Chest))
			{
				// Any child particle system is stopped when the fuse is armed.
				ParticleSystem particle = GetComponentInChildren<ParticleSystem>();
				if (particle != null)
				{
					particle.Stop();
				}
				mPlayer = player;
				mIsActive = true;
				mTime = 2f;
				Transform effect = CreateEffect(16, base.transform.position);
				Object.Destroy(effect.gameObject, 3f);
			}
		}
	}

	private void Update()
	{
		if (!mIsActive)
		{
			return;
		}
		if (mTime > 0f)
		{
			mTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			return;
		}
		// The blast effect is spawned even when the player has already died. In that case no
		// damage is applied.
		Transform effect = CreateEffect(15, base.transform.position);
		Object.Destroy(effect.gameObject, 3f);
		if (mPlayer != null)
		{
			if (mPlayer.IsDead())
			{
				base.enabled = false;
				return;
			}
			LayerMask layerMask = ST_Unity.GetLayerMask(Layer.PLAYER);
			// The sphere checks for any collider on the player layer within 2 units, not for
			// mPlayer's colliders in particular.
			bool isInBlast = Physics.CheckSphere(base.transform.position, 2f, layerMask);
			if (isInBlast && mPlayer.DoKnockback(15f, base.transform.position, 3f))
			{
				PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
				damage.SetEffectID(GetParameter().HitEffectID);
				mPlayer.AddCondition(damage);
			}
		}
		base.enabled = false;
	}
}
