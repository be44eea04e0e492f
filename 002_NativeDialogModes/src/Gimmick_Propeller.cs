/*
 * Hits a player whose chest touches the blades with one instant of attack damage, then ignores
 * contact for one second.
 */
using UnityEngine;
using System.Collections;

public class Gimmick_Propeller : Gimmick_Base
{
	private bool mIsCoolDown;

	private void OnTriggerStay (Collider iCollider)
	{
		if (mIsCoolDown) return;

		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;
		
		var player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead()) return;
		
		// Only contact with the chest bone's collider counts.
		if (!player.IsHit (iCollider, HumanBodyBones.Chest)) return;

		var damage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);

		// The coroutine sets and then clears mIsCoolDown, which limits hits to one per second.
		StartCoroutine(CoolDown(1f));
	}

	private IEnumerator CoolDown (float iSeconds)
	{
		mIsCoolDown = true;
		yield return new WaitForSeconds (iSeconds);
		mIsCoolDown = false;
	}

	void Start ()
	{
		// Each child Trigger component receives this object through SetUp.
		foreach (var trigger in GetComponentsInChildren<Trigger>())
		{
			trigger.SetUp(gameObject);
		}
	}
}
