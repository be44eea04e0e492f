/*
 * Summons a monster when a living player enters the nest's trigger and points it at that player.
 * Leaving the trigger clears the monster's target, and destroying the nest destroys the monster.
 */
using UnityEngine;

public class Gimmick_BirdNest : Gimmick_Base
{
	private MonsterController mBird;

	private void OnTriggerEnter(Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		var cdm = ST_Singleton<ClimbDownManager>.GetInstance();
		if (cdm != null && cdm.player != null && cdm.player.IsDead()) return;	//死んでた

		// Only one monster is created per nest; later entries just give it a target again if it
		// has none.
		if (mBird == null)
		{
			var ssm = ST_Singleton<ST_SceneManager>.GetInstance();	
			var res = ST_Singleton<ST_Resources>.GetInstance();

			// MonsterID is padded to three digits, so ID 12 loads "Monsters/Monster_012".
			var obj = res.Get<MonsterController> (string.Format("Monsters/Monster_{0:000}", GetParameter().MonsterID));
			var trans = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
			var pos = trans.position;
			// The monster spawns 10 units above and 3 units back from the camera, not at the nest.
			pos += Vector3.up * 10f;
			pos += Vector3.back * 3f;
			mBird = ssm.Instantiate<MonsterController>(obj, pos, Quaternion.identity);
			mBird.SetUp(this);
		}
		if (mBird.GetTarget() == null)
		{
			mBird.SetTarget(iCollider.attachedRigidbody.GetComponent<PlayerController>());
		}
	}

	private void OnTriggerExit(Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER) return;

		if (mBird != null && mBird.GetTarget() != null)	//居たら無くなった。
		{
			mBird.SetTarget(null);	//ドラゴンのターゲットはNULLに
		}
	}

	private void OnDestroy ()
	{
		if (mBird != null)
		{
			Destroy (mBird.gameObject);
		}
	}
}
