/*
 * 時期ダメージ
 */

public class PlayerState_Dead : PlayerStateBase {

	// 開始時
	public override void Enter() {
		// Entered from FreeFall and LineBreak once their fall clip is half played; hides the trail
		// and the player.
		GetThis().SetVisibleTrail(false);

		GetThis ().rigidbody.isKinematic = true;

		// ゲームオーバー表示ブール
		GetThis().SetVisible (false);
	}

	public override void Update() {

	}
}
