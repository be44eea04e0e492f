/*
 * Damages a player standing in the gas over time and shows a status effect on them. It also plays
 * a spray sound whose volume rises as the player comes closer.
 */
using UnityEngine;

public class Gimmick_Gas : Gimmick_Base
{
	private const float SOUND_RANGE = 200f;


	public EffectType EffectType;
			
	private bool mIsAttackedInFrame;

	private ST_Sound mAttackSE;

	//プレイヤー以外は考慮してない
	private void OnTriggerStay (Collider iCollider)
	{
		//1Mesh3Colliderで同フレームに3回呼ばれるので保険
		if (mIsAttackedInFrame) return;

		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;

		// Damage per second is scaled by frame time: 10 per second at 0.02 s applies 0.2 this
		// frame.
		var damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime()
											   , DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);

		var effect = player.AddEffect ((int)EffectType, true);
		// The effect lasts 0.1 s, so it keeps showing only while contact keeps refreshing it.
		effect.Duration = 0.1f;

		mIsAttackedInFrame = true;
	}

	
	public void Update ()
	{
		var cdm = ST_Singleton<ClimbDownManager>.GetInstance();
		var p = cdm.player;
		if (p == null) return;
		var sqrDistance = (p.transform.position - this.transform.position).sqrMagnitude;
		// The squared distance is compared with SOUND_RANGE, so the sound starts within about 14.1
		// units. Volume is 1 − d²/200, then squared again: d² of 100 gives 0.25.
		if (sqrDistance <= SOUND_RANGE)
		{
			if (mAttackSE == null) 
			{
				mAttackSE = ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>(SE.SPRAY);
			}
			float volume = 1f - Mathf.Clamp01(sqrDistance / SOUND_RANGE);
			mAttackSE.SetVolume(volume * volume,0);
		}
	}

	private void LateUpdate ()
	{
		// Clears the per-frame guard after all trigger callbacks of the frame.
		mIsAttackedInFrame = false;
	}
}
