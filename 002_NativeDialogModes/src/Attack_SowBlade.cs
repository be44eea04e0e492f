/*
 * Blade hung on a wire. Trigger entries are forwarded to its Gimmick_SowBlade, and the blade sound
 * starts once the player is within √200, about 14.1 units. The volume is the square of 1 minus
 * squared distance over 200.
 */
using UnityEngine;

//	ワイヤーでつるされた刃物
public class Attack_SowBlade : MonoBehaviour
{
	private const float SOUND_RANGE = 200.0f;

	public float Range;			// 攻撃範囲

	private Gimmick_SowBlade mBase;
	private ST_Sound mBladeSE;

	//	ベースのクラスをセットアップ
	public void SetUp(Gimmick_SowBlade iBase)
	{
		mBase = iBase;
	}

	//	衝突時処理
	private void OnTriggerEnter(Collider iCollider)
	{
		// Contacts that arrive before SetUp are ignored.
		if( mBase == null )
		{
			return;
		}
		mBase.OnHit(iCollider);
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
		if(tSqrDistance <= SOUND_RANGE)
		{
			if(mBladeSE == null)
			{
				// The sound is started only once; after that only its volume changes.
				mBladeSE = ST_SoundManager.GetInstance().PlayGetSound<SE>(SE.BLADE);
			}
			float tVolume = 1.0f - Mathf.Clamp01(tSqrDistance / SOUND_RANGE);
			mBladeSE.SetVolume(tVolume * tVolume,0.0f);
		}
	}

	//	有効化
	private void SetColliderEnabled(bool iEnabled)
	{		
		collider.enabled = iEnabled;
	}
}
