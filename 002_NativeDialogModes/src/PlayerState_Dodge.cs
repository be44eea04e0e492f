/*
 * Freezes physics and fires the controller-supplied dodge trigger on entry.
 */
using UnityEngine;

/*
 * 回避
 */

public class PlayerState_Dodge : PlayerStateBase {

	public override void Enter() {
		GetThis ().rigidbody.isKinematic = true;

		// アニメーターがあれば
		if(GetAnimator()){
			GetAnimator ().SetTrigger (GetThis().GetDodgeTriggerName());
		}
	}
}
