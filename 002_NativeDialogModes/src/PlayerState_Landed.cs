/*
 * Settled state entered after landing: it stops any remaining motion, plays the landed sound,
 * notifies ClimbDownManager and clears the jump queue. Its Update moves on to IDLE if a landed
 * wall exists, otherwise back to LANDING.
 */
using UnityEngine;

/*
 * 着地状態
 * 着地点に乗った後の処理
 */

public class PlayerState_Landed : PlayerStateBase {

	public override void Enter() {
		// 着地設置状態より空中状態に変更されていたら
		if (GetThis ().rigidbody.isKinematic == false) {
			// Zeroing velocity before going kinematic stops leftover motion.
			GetThis ().rigidbody.velocity =  Vector3.zero;

			// 着地設置状態に変更する
			GetThis ().rigidbody.isKinematic = true;
		}

		// SE
		ST_Singleton <ST_SoundManager>.GetInstance ().PlaySE ((int)SE.LANDED);

		// 着地した
		ST_Singleton <ClimbDownManager>.GetInstance ().OnLanded ();

		GetThis().SetJumpQueue (null);
	}

	public override void Update() {
		if (GetThis ().GetLandedWall () == null) {
			//?何処かで繋がった途中に加速しすぎるとマップから出てしまう・・・これだと着地しては縁にまた登るな
			GetThis ().ChangeState (PlayerState.LANDING);
		}else{
			// 待機に遷移
			GetThis().ChangeState(PlayerState.IDLE);
		}
	}

	public override void FixedUpdate() {
		// 着地設置状態より空中状態に変更されていたら
		if (GetThis ().rigidbody.isKinematic == false) {
			GetThis ().rigidbody.velocity =  Vector3.zero;
			
			// 着地設置状態に変更する
			GetThis ().rigidbody.isKinematic = true;
		}

		GetThis ().CollisionCheck ();
	}

}
