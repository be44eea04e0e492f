/*
 * Idle state that keeps the player latched to its landed wall each frame. Once no wall is found,
 * it makes the player visible and falls back to LANDING.
 */
using UnityEngine;

/*
 * 待機状態
 */

public class PlayerState_Idle : PlayerStateBase {

	// 開始時
	public override void Enter() {
		GetThis ().rigidbody.isKinematic = true;

		GetAnimator().SetBool ( "IsIdle" , true );
	}

	public override void Update() {
		// 着地点があれば着地点に沿わせるようにしよう
		if(GetThis().GetLandedWall() != null){
			GetThis().LatchToLandedWall();
		}else{
			GetThis().SetVisible(true);
			//  着地
			GetThis().ChangeState(PlayerState.LANDING);
		}
	}

	public override void LateUpdate() {
	}

	// 終了時
	public override void Exit() {
		GetAnimator().SetBool ( "IsIdle" , false );
	}

}
