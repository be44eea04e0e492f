/*
 * Damages the player over time while they touch the beam, but only while the game is playing and
 * not paused.
 */
using UnityEngine;

public class Gimmick_Laser : Gimmick_Base
{
	//プレイヤー以外は考慮してない
	private void OnTriggerStay (Collider iCollider)
	{
		//1Mesh3Colliderで同フレームに3回呼ばれるので保険
		if (mIsAttackedInFrame) return;

		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var cdm = ST_Singleton<ClimbDownManager>.GetInstance();

		if (!cdm.isPlaying) return;
		if (cdm.isPause) return;

		// Damage goes to the manager's current player, not to the component on the collider.
		mTarget = ST_Singleton<ClimbDownManager>.GetInstance().player;
		// Damage per second times frame time, applied at most once per frame by the guard that
		// LateUpdate clears.
		var damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime()
											   , DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		mTarget.AddCondition(damage);

		mIsAttackedInFrame = true;
	}

	private void LateUpdate ()
	{
		mIsAttackedInFrame = false;
	}

	private PlayerController mTarget;
	private bool mIsAttackedInFrame;
	public string EffectPath;
}
