/*
 * Bee that chases a player's head and stings once per second. SetTarget finds the head bone,
 * records the current jump count and schedules Attack every second. LateUpdate smooth-damps toward
 * the head and removes the bee once the player lands with three or more jumps since targeting.
 * Attack removes the bee if the target is gone or dead and skips damage while an accident is
 * pending or active. Otherwise it shakes the camera and applies HP damage.
 */
using UnityEngine;

public class Bee : MonoBehaviour 
{
	private float mAttackDamagePerSecond;							//	攻撃力

	//	ターゲット
	PlayerController mTarget;
	Transform mTargetLocator;
	Vector3 mVelocity;

	int mJumpCount;

	float mRepeatRate;

	public void SetAttackDamagePerSecond(float iValue)
	{
		mAttackDamagePerSecond = iValue;
	}

	//	ターゲットを設定
	public void SetTarget(PlayerController iTarget)
	{
		mTarget = iTarget;

		// With a null target no attack is scheduled and the bee neither moves nor expires on its
		// own.
		if(mTarget != null)
		{
			//	到達先を取得
			mTargetLocator = mTarget.GetAnimator().GetBoneTransform(HumanBodyBones.Head);

			//	毎秒攻撃を与えるようにする
			mRepeatRate = 1.0f;
			mJumpCount = mTarget.GetJumpCount();
			// InvokeRepeating calls Attack by name, so renaming that method silently stops the
			// stings.
			InvokeRepeating("Attack",mRepeatRate,mRepeatRate);
		}
	}

	void LateUpdate()
	{
		if(mTarget != null)
		{
			// For example, a jump count of 4 at SetTarget means the bee is removed on the landing
			// that brings the count to 7.
			if(mTarget.GetCurrentState() == PlayerState.LANDING && mTarget.GetJumpCount() - mJumpCount >=3)
			{
				//	ジャンプが３回以上進んだのでオブジェクトを消去
				Destroy(gameObject);
				return;
			}

			//	ターゲットを追う
			transform.position = Vector3.SmoothDamp(transform.position,mTargetLocator.position,ref mVelocity,0.1f,30.0f,ST_Time.GetInstance().GetDeltaTime());
		}
	}

	//	毎秒攻撃
	private void Attack()
	{
		if(mTarget == null || mTarget.IsDead())
		{
			Destroy(gameObject);
			return;
		}

		ClimbDownManager tManagere = ClimbDownManager.GetInstance();
		if(tManagere != null)
		{
			AccidentController tAccidentController = tManagere.accidentController;
			if(tAccidentController != null)
			{
				if(tAccidentController.HasAccident() || tAccidentController.IsActive())
				{
					//	死亡中は無効
					return;
				}
			}
		}

		//	カメラを揺らす
		ST_Singleton<CameraController>.GetInstance().Quake(QuakeType.SINE,0.005f,mRepeatRate * 0.5f);
		//	ダメージを与える
		PlayerController.Damage tDamage = new PlayerController.Damage(mAttackDamagePerSecond,DamageType.HP);
		mTarget.AddCondition(tDamage);
	}
}
