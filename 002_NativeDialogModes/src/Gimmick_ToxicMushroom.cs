using UnityEngine;

/// <summary>
/// A mushroom that puffs toxic spores every cool time; the spore cloud spreads over Duration
/// seconds and hurts the player per second while touching it.
/// </summary>
public class Gimmick_ToxicMushroom : Gimmick_Base
{
	/// <summary>
	/// Seconds the spores keep spreading after a puff; the cloud reaches its full size at the end.
	/// </summary>
	public float Duration = 2f;

	private Attack_ToxicSpore mSpore;

	/// <summary>
	/// One damage tick per frame however many colliders overlap; reset in LateUpdate.
	/// </summary>
	private bool mIsAttackedInFrame;

	private float mCurrentCoolTime;

	private float mDurationTimer;

	public void OnTriggerStay(Collider iCollider)
	{
		if (mIsAttackedInFrame)
		{
			return;
		}
		if (iCollider.gameObject.layer != (int)Layer.PLAYER)
		{
			return;
		}
		PlayerController player = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if (player == null || player.IsDead())
		{
			return;
		}
		// Damage is scaled by frame time, so the total follows the seconds spent in the spores.
		PlayerController.Damage damage = new PlayerController.Damage(GetAttackDamagePerSecond() * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), DamageType.HP);
		damage.SetEffectID(GetParameter().HitEffectID);
		player.AddCondition(damage);
		PlayerEffectController playerEffectController = player.AddEffect((int)EffectType.POISON, true);
		// Short effect duration so the effect lapses soon after the player leaves the spores.
		playerEffectController.Duration = 0.1f;
		mIsAttackedInFrame = true;
	}

	private void Update()
	{
		if (mDurationTimer > 0f)
		{
			mDurationTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
			if (mDurationTimer <= 0f)
			{
				mSpore.SetEnabled(false);
			}
		}
		// The spores puff every cool time and stop again after the duration.
		if (mCurrentCoolTime <= 0f)
		{
			mCurrentCoolTime = GetCoolTime();
			mDurationTimer = Duration;
			mSpore.SetEnabled(true);
		}
		else
		{
			mCurrentCoolTime -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		}
	}

	private void LateUpdate()
	{
		mIsAttackedInFrame = false;
	}

	private void Start()
	{
		// The spores come out of the first child named "Muzzle...", or the mushroom itself.
		Transform muzzle = transform;
		foreach (Transform child in GetComponentsInChildren<Transform>())
		{
			if (child.name.StartsWith("Muzzle"))
			{
				muzzle = child;
				break;
			}
		}
		Attack_ToxicSpore attack_ToxicSpore = ST_Singleton<ST_Resources>.GetInstance().Get<Attack_ToxicSpore>("GimmickObjects/Attack_ToxicSpore");
		mSpore = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate(attack_ToxicSpore, muzzle.position, Quaternion.identity);
		mSpore.transform.parent = muzzle;
		mSpore.transform.localPosition = Vector3.zero;
		mSpore.transform.localRotation = Quaternion.identity;
		mSpore.SetUp(this);
		// Starts off; the first Update puffs since the cool time begins at zero.
		mSpore.SetEnabled(false);
		attack_ToxicSpore = null;
	}
}
