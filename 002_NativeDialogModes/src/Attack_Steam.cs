/*
 * Steam jet of a Gimmick_Steam. SetUp stretches the box collider along local Z to the attack range
 * and sizes the particles to cover it. SetEnabled switches the collider, the emission and this
 * component together, and the sound follows the same distance falloff as the other hazards.
 */
using UnityEngine;

//	蒸し器からの蒸気
public class Attack_Steam : MonoBehaviour 
{
	private const float SOUND_RANGE = 200.0f;

	private Gimmick_Steam mBase;
	private bool mIsEnable;
	private ST_Sound mAttackSE;

	//	セットアップ
	public void SetUp(Gimmick_Steam iBase)
	{
		mBase = iBase;

		//	当たり判定をサイズをあわせる
		BoxCollider tCollider = GetComponent<BoxCollider>();
		// With the centre placed half the range forward, the box runs from the nozzle out to the
		// full range; for example, range 6 gives a depth of 6 centred at 3.
		tCollider.size = new Vector3(1.0f,1.0f,iBase.GetAttackRange());
		tCollider.center = Vector3.forward * (iBase.GetAttackRange() / 2.0f);

		//	パーティクルの時間調整
		ParticleSystem tParticle = GetComponentInChildren<ParticleSystem>();
		// Particle lifetime scales with range, so range 10 gives 1.3 seconds and the visible plume
		// roughly matches the collider.
		tParticle.startLifetime = iBase.GetAttackRange() * 0.13f;
	}

	//	有効化
	public void SetEnabled(bool iEnabled)
	{
		mIsEnable = iEnabled;
		collider.enabled = mIsEnable;
		ParticleSystem tParticle = GetComponentInChildren<ParticleSystem>();
		tParticle.enableEmission = mIsEnable;
		// Disabling the component stops Update, so the volume is not raised again after the fade
		// until the jet is re-enabled.
		this.enabled = iEnabled;

		if(!mIsEnable && mAttackSE != null)
		{
			// Switching off fades the sound to silence over 0.5 seconds instead of cutting it.
			mAttackSE.SetVolume(0.0f,0.5f);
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

	public void Update()
	{
		ClimbDownManager tManager = ClimbDownManager.GetInstance();
		PlayerController tPlayer = tManager.player;
		if(tPlayer == null)
		{
			return;
		}

		float tSqrDistance = (tPlayer.transform.position - transform.position).sqrMagnitude;
		if(tSqrDistance <= SOUND_RANGE)
		{
			if(mAttackSE == null)
			{
				mAttackSE = ST_SoundManager.GetInstance().PlayGetSound<SE>(SE.SPRAY);
			}
			float tVolume = 1.0f - Mathf.Clamp01(tSqrDistance / SOUND_RANGE);
			mAttackSE.SetVolume(tVolume * tVolume,0.0f);
		}
	}
}
