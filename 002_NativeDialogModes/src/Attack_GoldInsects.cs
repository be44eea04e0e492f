/*
 * Child insect that forwards trigger-stay contacts to its Gimmick_GoldInsects. The first time the
 * player comes near, it starts the insect sound, then scales the volume with distance each frame.
 */
using UnityEngine;

//	金色の虫くん：丸い虫：味方 かわいい
public class Attack_GoldInsects : MonoBehaviour
{
	private const float SOUND_RANGE = 200.0f;

	private Gimmick_GoldInsects mBase;
	private ST_Sound mSE;

	//	子の虫をセットアップ
	public void SetUp(Gimmick_GoldInsects iBase)
	{
		mBase = iBase;
	}

	//	衝突時処理
	void OnTriggerStay(Collider iCollider)
	{
		if( mBase == null )
		{
			return;
		}
		mBase.OnTriggerStay(iCollider);
	}

	void Update()
	{
		ClimbDownManager tManager = ClimbDownManager.GetInstance();
		PlayerController tPlayer = tManager.player;
		if(tPlayer == null)
		{
			return;
		}

		float tSqrDistance = (tPlayer.transform.position - transform.position).sqrMagnitude;
		// SOUND_RANGE is compared with the squared distance, so the audible radius is √200, about
		// 14.1 units.
		if(tSqrDistance <= SOUND_RANGE)
		{
			if(mSE == null)
			{
				mSE = ST_SoundManager.GetInstance().PlayGetSound<SE>(SE.INSECTS);
			}
			// Squaring sharpens the falloff: a squared distance of 100 gives 0.5, which becomes a
			// volume of 0.25. Outside the range the volume is not updated and keeps its last
			// value.
			float tVolume = 1.0f - Mathf.Clamp01(tSqrDistance / SOUND_RANGE);
			mSE.SetVolume(tVolume * tVolume,0.0f);
		}
	}

	void OnDestroy()
	{
		if(mSE != null)
		{
			mSE.Stop();
		}
	}

	private void SetColliderEnabled(bool iEnabled)
	{		
		collider.enabled = iEnabled;

		if(!iEnabled && mSE != null)
		{
			mSE.Stop();
		}
	}
}
