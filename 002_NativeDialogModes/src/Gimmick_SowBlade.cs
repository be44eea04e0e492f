/*
 * Spawns a blade child at Start, turned to face Direction. Update then moves it back and forth
 * along Direction between minus and plus GetMoveRange around this gimmick's position. OnHit
 * damages the player when the contact is on the chest.
 */
using UnityEngine;

public class Gimmick_SowBlade : Gimmick_Base
{
	public Vector3 Direction;

	private Attack_SowBlade mSowBlade;

	private Vector3 mOriginPosition;

	private Vector3 mTargetPosition;

	private bool mToggle;

	private float mSeconds;

	public void OnHit(Collider iCollider)
	{
		if (iCollider.gameObject.layer != (int)Layer.PLAYER)
		{
			return;
		}
		// The PlayerController is looked up on the collider's attached rigidbody, not on the
		// collider's own object.
		PlayerController player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead())
		{
			return;
		}
		if (player.IsHit(iCollider, HumanBodyBones.Chest))
		{
			PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
			damage.SetEffectID(GetParameter().HitEffectID);
			player.AddCondition(damage);
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.BLADE_HIT);
		}
	}

	private void Update()
	{
		Transform blade = mSowBlade.transform;
		// Within 0.1 units of the target, a new leg begins. The blade's current position becomes
		// the start, and the target alternates between the two ends.
		if ((mTargetPosition - blade.position).magnitude <= 0.1f)
		{
			mOriginPosition = blade.position;
			// While mToggle is false the leg heads to the negative end, then the flag flips. The
			// first leg goes from the centre toward minus Direction times the range.
			Vector3 offset = Direction * ((!mToggle) ? (0f - GetMoveRange()) : GetMoveRange());
			mTargetPosition = base.transform.position + offset;
			mToggle = !mToggle;
			mSeconds = 0f;
		}
		else
		{
			// Each leg takes range divided by speed seconds, whatever its length. With a range of
			// 4 and a speed of 2, each leg lasts 2 s. The first leg covers 4 units and later
			// end-to-end legs cover 8.
			blade.position = Vector3.Lerp(mOriginPosition, mTargetPosition, Mathf.Clamp01(mSeconds * GetSpeed() / GetMoveRange()));
		}
		mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
	}

	private void Start()
	{
		ST_SceneManager sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources resources = ST_Singleton<ST_Resources>.GetInstance();
		Attack_SowBlade original = resources.Get<Attack_SowBlade>("GimmickObjects/Attack_SowBlade");
		mSowBlade = sceneManager.Instantiate(original, base.transform.position, Quaternion.identity);
		mSowBlade.transform.parent = base.transform;
		mSowBlade.transform.rotation = Quaternion.LookRotation(Direction, Vector3.back);
		mSowBlade.SetUp(this);
		original = null;
		mOriginPosition = base.transform.position;
		// Setting the target equal to the origin makes the first Update start a leg at once,
		// because the distance there is 0.
		mTargetPosition = mOriginPosition;
	}
}
