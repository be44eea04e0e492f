/*
 * Stun state: freezes physics, then re-reads the controller's stun each frame and returns to
 * LANDING once it is missing or finished.
 */
using UnityEngine;

/*
 * 落とし穴
 */

public class PlayerState_Stan : PlayerStateBase {

	private PlayerController.Stan	mStan;

	public override void Enter() {
		// 物理演算を切る
		GetThis().rigidbody.isKinematic = true;
	}

	public override void Update() {
		
		mStan = GetThis ().GetStan ();
		// スタン状態が無ければ着地
		if (mStan == null) {
			GetThis ().ChangeState (PlayerState.LANDING , true);
			return;
		}
		
		// 起き上がる時だけスタン状態は解除する
		if (mStan.IsFinish ()) {
			GetThis ().ChangeState (PlayerState.LANDING , true);
			return;
		}	
	}

}
