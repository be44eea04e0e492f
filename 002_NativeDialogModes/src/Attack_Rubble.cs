/*
 * Falling rock that reacts only to its first collision with an object carrying PlayerController.
 * It deals HP damage, knocks the player back through OnHitRubble with strength 3 from the rock's
 * position, plays the hit sound and then ignores later collisions. While the rock has neither
 * gravity nor kinematic movement, FixedUpdate pushes it down with a constant force of 8.
 */
using UnityEngine;

//	落石：プレイヤーに当たると跳ね飛ばす
public class Attack_Rubble : MonoBehaviour 
{
	private bool mIsDone;
	private SE mSEHit;

	private float mDamage;

	public bool IsDone()
	{
		return mIsDone;
	}

	public void SetUp(float iDamage,SE iSEHit)
	{
		mDamage = iDamage;
		mSEHit = iSEHit;
	}

	void OnCollisionEnter(Collision iCollision)
	{
		if(mIsDone)
		{
			return;
		}
		PlayerController tPlayer = iCollision.gameObject.GetComponent<PlayerController>();
		// Collisions with anything other than the player leave the rock live for a later hit.
		if(tPlayer)
		{
			//	ダメージを与える
			PlayerController.Damage tDamage = new PlayerController.Damage(mDamage,DamageType.HP);
			tPlayer.AddCondition(tDamage);
			if(tPlayer.OnHitRubble(3.0f,transform.position))
			{
			}
			ST_SoundManager.GetInstance().PlaySE((int)mSEHit);
			mIsDone = true;
		}
	}

	void FixedUpdate()
	{
		if(!rigidbody.useGravity && !rigidbody.isKinematic)
		{
			rigidbody.AddForce(Vector3.down * 8.0f);
		}
	}

	void Awake()
	{
		mIsDone = false;
		// The hit sound defaults to NONE until SetUp provides one.
		mSEHit = SE.NONE;
	}
}
