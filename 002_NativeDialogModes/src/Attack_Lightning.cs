/*
 * Lightning hit zone under a warning sign's bubble. It damages the player at most once per
 * SetAttackDamage call and destroys itself when the child animator named "electric" finishes its
 * clip.
 */
using UnityEngine;

//	警告の看板の吹きだし、雷を受ける
public class Attack_Lightning : MonoBehaviour 
{
	private float mAttackDamage;
	private bool mIsAttacked;

	private Animator mAnimator;

	//	攻撃力を設定
	public void SetAttackDamage(float iValue)
	{
		// Setting the damage also re-arms the one-hit flag.
		mIsAttacked = false;
		mAttackDamage = iValue;
	}

	//	衝突時処理
	public void OnTriggerStay(Collider iCollider)
	{
		if(mIsAttacked)
		{
			return;
		}

		if(iCollider.gameObject.layer != (int)Layer.PLAYER)		//	プレイヤー衝突以外
		{
			return;
		}

		// The player is found through the collider's attached rigidbody, so this relies on the
		// player's colliders belonging to that body.
		PlayerController tPlayer = iCollider.attachedRigidbody.GetComponent<PlayerController>();
		if(tPlayer == null || tPlayer.IsDead())
		{
			return;
		}

		// Zero or negative damage leaves the zone armed without hurting the player.
		if(mAttackDamage > 0.0f)
		{
			//	連続ダメージ防止
			collider.enabled = false;
			mIsAttacked = true;

			//	ダメージを与える
			PlayerController.Damage tDamage = new PlayerController.Damage(mAttackDamage,DamageType.HP);
			tPlayer.AddCondition(tDamage);
		}
	}

	void Update()
	{
		if(mAnimator != null)
		{
			// A normalizedTime above 1 on layer 0 means the current state has played through once.
			if(mAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime > 1.0f)
			{
				Destroy(gameObject);
			}
		}
	}

	// Use this for initialization
	void Start () 
	{
		Animator[] tAnimators = GetComponentsInChildren<Animator>();
		foreach(Animator tAnimator in tAnimators)
		{
			// If several animators are named "electric", the last one wins. If none is found, the
			// object never destroys itself.
			if(tAnimator.name == "electric")
			{
				mAnimator = tAnimator;
			}
		}
	}
}
