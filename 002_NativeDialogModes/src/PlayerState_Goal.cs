/*
 * Freezes physics, plays Goal, and pins the player at its parent's origin every frame.
 */
using UnityEngine;

/*
 * ゴール
 */

public class PlayerState_Goal : PlayerStateBase {

	public override void Enter() {
		GetThis ().rigidbody.isKinematic = true;

		GetThis().SetVisibleTrail(false);

		// アニメーション開始
		GetAnimator ().Play("Goal");
	}

	public override void Update() {
		GetThis().transform.localPosition = Vector3.zero;
	}
}
