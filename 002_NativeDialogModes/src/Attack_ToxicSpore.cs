/*
 * Spore cloud of a Gimmick_ToxicMushroom. While emission is on, its sphere collider grows from
 * zero to half the attack range over the mushroom's Duration. SetUp matches the particle lifetime
 * and speed to those values. Enabling bursts 100 particles, restarts the growth and starts the
 * sound if the player is within 50 units. Disabling stops emission and shrinks the collider to
 * zero. Contacts are forwarded to the mushroom.
 */
using UnityEngine;

//	毒キノコ
public class Attack_ToxicSpore : MonoBehaviour
{
	private const float SOUND_RANGE = 50.0f;

	private Gimmick_ToxicMushroom mBase;

	//	毒胞子の大きさ
	private float mColliderRadius;
	private float mColliderRadiusMax;

	private float mDuration;		//	パラメーター用秒数

	private ST_Sound mAttackSE;

	private ParticleSystem mSpore;

	public void SetUp(Gimmick_ToxicMushroom iBase)
	{
		mBase =iBase;
		// The radius limit is half the range, so range 8 gives a maximum radius of 4.
		mColliderRadiusMax = iBase.GetAttackRange() * 0.5f;

		ParticleSystem tParticle = GetComponentInChildren<ParticleSystem>();
		tParticle.startLifetime = iBase.Duration;
		tParticle.startSpeed = iBase.GetAttackRange() * 0.2f;
		mSpore = tParticle;
	}

	public void SetEnabled(bool iEnabled)
	{
		this.enabled = iEnabled;
		SphereCollider tCollider = GetComponent<SphereCollider>();
		tCollider.enabled = iEnabled;
		if(!iEnabled)
		{
			// The radius is zeroed at once so a disabled cloud has no reach, even though Update
			// will not run again to shrink it.
			tCollider.radius = 0.0f;
		}

		ParticleSystem tParticle = GetComponentInChildren<ParticleSystem>();
		tParticle.enableEmission = iEnabled;

		mColliderRadius = 0.0f;

		if(iEnabled)
		{
			// An immediate burst makes the cloud visible right away, before steady emission fills
			// it in.
			tParticle.Emit(100);
			mDuration = 0.0f;

			ClimbDownManager tManager = ClimbDownManager.GetInstance();
			PlayerController tPlayer = tManager.player;
			if(tPlayer == null)
			{
				return;
			}
			
			float tDistance = (tPlayer.transform.position - transform.position).magnitude;
			if(tDistance <= SOUND_RANGE)
			{
				mAttackSE = ST_SoundManager.GetInstance().PlayGetSound<SE>(SE.ABJECTION);
			}
		}
	}

	void Update()
	{
		if(mSpore != null && mSpore.enableEmission)
		{
			mDuration += ST_Time.GetInstance().GetDeltaTime();
			// Growth is linear: with Duration 2 and a maximum radius of 4, after 1 second the
			// parameter is 0.5 and the radius is 2.
			float tParameter = Mathf.Clamp01(mDuration / mBase.Duration);
			mColliderRadius = mColliderRadiusMax * tParameter;
		}

		SphereCollider tCollider = GetComponent<SphereCollider>();
		// The radius is written every frame from mColliderRadius, which SetEnabled resets to zero.
		tCollider.radius = mColliderRadius;

		UpdateSE();
	}

	private void UpdateSE()
	{
		if(mAttackSE != null)
		{
			ClimbDownManager tManager = ClimbDownManager.GetInstance();
			PlayerController tPlayer = tManager.player;
			if(tPlayer == null)
			{
				return;
			}

			float tDistance = (tPlayer.transform.position - transform.position).magnitude;
			if(tDistance <= SOUND_RANGE)
			{
				// Doubling the distance makes the volume reach zero at 25 units, half of
				// SOUND_RANGE. For example, 10 units gives 1 − 0.4 = 0.6, and anything from 25 to
				// 50 units is silent.
				float tVolume = 1.0f - Mathf.Clamp01(tDistance * 2.0f / SOUND_RANGE);
				mAttackSE.SetVolume(tVolume,0.0f);
			}
		}
	}

	//	衝突中
	void OnTriggerStay(Collider iCollider)
	{
		if( mBase == null )
		{
			return;
		}
		mBase.OnTriggerStay(iCollider);
	}
}
