/*
 * Releases a single bee at the comb when the player enters its trigger, and sets the bee on that
 * player with the comb's damage per second.
 */
using UnityEngine;

public class Gimmick_Honeycomb : Gimmick_Base
{
	private Bee mBee;

	private void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		// No new bee is spawned while the previous one still exists.
		if (mBee != null) return;

		var ssm = ST_Singleton<ST_SceneManager>.GetInstance();
		var res = ST_Singleton<ST_Resources>.GetInstance();
		var obj = res.Get<Bee> (string.Format("GimmickObjects/Bee", GetParameter().MonsterID));
		mBee = ssm.Instantiate<Bee>(obj, this.transform.position, Quaternion.identity);

		mBee.SetAttackDamagePerSecond(GetAttackDamagePerSecond());
		mBee.SetTarget(iCollider.attachedRigidbody.GetComponent<PlayerController>());
	}
}
