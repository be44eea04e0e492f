/*
 * Knockdown state that makes the body dynamic and adds effect 8, keeping it alive by resetting its
 * Duration to 1 each frame. It returns to LANDING once the controller's knockdown is missing or
 * finished. Exit lets the effect run out and freezes physics.
 */
using UnityEngine;

/*
 * ノックダウン
 */

public class PlayerState_Knockdown : PlayerStateBase {

	private PlayerController.Knockdown		mKnockdown;
	private PlayerEffectController			mEffect;

	public override void Enter() {
		// 物理演算を付ける
		GetThis().rigidbody.isKinematic = false;

		mKnockdown = GetThis ().GetKnockdown ();

		// 滞空エフェクト
		this.mEffect = GetThis().AddEffect (8 , true);
		this.mEffect.Duration = 1f;
	}

	public override void Update() {
		// 滞空エフェクトのループを設定する
		this.mEffect.Duration = 1f;

		// ノックダウン状態が無ければ着地
		if (mKnockdown == null) {
			GetThis().ChangeState(PlayerState.LANDING , true);
			return;
		}

		// 終了していたら
		if (mKnockdown.IsFinish ()) {
			GetThis().ChangeState(PlayerState.LANDING , true);
		}
	}

	public override void Exit() {
		// 滞空エフェクトのループを再生しない
		if (this.mEffect != null) {
			this.mEffect.Duration = 0f;
		}

		GetThis ().rigidbody.isKinematic = true;
	}

}
