/*
 * Slide state for slip-area walls. Enter takes the controller's jump speed minus its forward part,
 * and counts a slip if any speed remains. Each FixedUpdate scales that speed by the wall and grip
 * drag and drives the body with it. The state switches to LANDING once the squared speed is 0.5 or
 * less.
 */
using UnityEngine;

/*
 * スリップ
 */

public class PlayerState_Slip : PlayerStateBase {

	private Rigidbody mRigidbody;
	private Vector3	  mSlipSpeed;
	private float	  mLandEffectRate;	//ジャンプの衝撃波をどのくらい残すかの倍率

	// 開始
	public override void Enter() {
		mRigidbody = GetThis ().rigidbody;

		//*********
		mRigidbody.isKinematic = false;

		mSlipSpeed = GetThis().GetJumpSpeed();
		mSlipSpeed.z = 0f; //前方向は減らない

		if (mSlipSpeed.sqrMagnitude > 0f) {
			// 滑らされた回数を加算
			ST_Singleton <ClimbDownManager>.GetInstance ().AddSlipCount (1);
		}
	}

	public override void Update() { //アニメーション描画は描画スクリプトに任せる
		// アニメーションセット
		GetAnimator().SetFloat ("SlipSpeed", mSlipSpeed.magnitude);
		GetAnimator().SetFloat ("SlipDirection", mSlipSpeed.x);
	}

	public override void FixedUpdate() {

		//引っかかる抵抗下回るまで滑ろうぜ！
		if (mSlipSpeed.sqrMagnitude > 0.5f) {
			Transform landed = GetThis().LoadLandingWall();

			WallCondition condition = landed.GetComponent<WallCondition>();
			Wall wall = condition.GetWall();

			//足場の抵抗減衰とスリップ用抵抗を加算
			float footGrip = GetThis().GetFootGrip() * GetThis().GetFootGripRate();
			// For example, slip drag 0.1 and grip 0.2 × rate 0.5 give 1 − 0.2 = 0.8, so speed 2
			// becomes 1.6. A sum of 1 or more stops the slide in one step.
			float drag = 1 - Mathf.Clamp01(wall.SlipDragRate + footGrip);

			mSlipSpeed *= drag;
			mRigidbody.velocity = mSlipSpeed + Vector3.forward * 0.1f; //力まかせを止める

			// 衝突処理
			GetThis().CollisionCheck ();
		} else {
			//強制制限つけないとちりに変わるな・・・
			mRigidbody.velocity = Vector3.zero;

			mSlipSpeed = Vector3.zero;

			// 着地に遷移
			GetThis().ChangeState(PlayerState.LANDING);
		}
	}

	public override void Exit() {
		
		GetAnimator ().SetFloat ("SlipSpeed", 0f);
		GetAnimator ().SetFloat ("SlipDirection", 0f);
	}
}
