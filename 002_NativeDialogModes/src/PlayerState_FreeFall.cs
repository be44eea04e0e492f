/*
 * Falling-death state: freezes physics, hides the trail, and fires FreeFall with the death sound.
 * It switches to DEAD once the FreeFall clip is current and half played.
 */
using UnityEngine;

/*
 * フリーフォール
 */

public class PlayerState_FreeFall : PlayerStateBase {
	
	public override void Enter() {
		GetThis().SetVisibleTrail(false);

		GetThis ().rigidbody.isKinematic = true;

		// trigger設定
		GetAnimator().SetTrigger ("FreeFall");

		// SE
		ST_Singleton <ST_SoundManager>.GetInstance ().PlaySE (SE.DEAD);
	}

	public override void Update() {
		// フリーフォールじゃなければ何もしない
		if ( IsCurrentAnimation ("Base Layer.FreeFall") == false ) {
			return;
		}

		// スキップ
		if ( GetAnimationNormalizedTime () < 0.5f ) {
			return;
		}

		// 時期ダメージステートに遷移
		GetThis().ChangeState(PlayerState.DEAD);
	}
}
