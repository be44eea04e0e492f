/*
 * Opening state that parks the player at the spawn point with collision, trail and physics off. It
 * starts the idle and jump-stance animations plus the tagged opening animator. Update switches to
 * LANDING only when the TakeJumpStance clip is current, no transition into it is pending, and its
 * normalized time has reached 1. Exit reparents the player to the scene root and restores trail
 * and collision.
 */
using UnityEngine;

/*
 * ゲーム開始
 */

public class PlayerState_GameStart : PlayerStateBase {

	// 開幕アニメーション
	private Animator mPlayStartAnimator;

	// 開始時
	public override void Enter() {

		// コリジョンを切る
		GetThis ().ColliderEnabled (false);

		GetThis().SetVisibleTrail(false);

		//物理演算を切る
		GetThis().rigidbody.isKinematic = true;

		GetAnimator ().SetBool ( "IsIdle" , true );

		//*********
		// 開幕アニメーションオブジェクト検索
		mPlayStartAnimator = GameObject.FindWithTag("PlayStartAnimation").GetComponent<Animator>();

		// スポーン地点に合わせる
		GetThis().transform.parent = GameObject.FindWithTag ("SpawnPoint").transform;
		// Parenting first and then zeroing the local transform snaps the player exactly onto the
		// spawn point.
		GetThis ().transform.localPosition = Vector3.zero;
		GetThis ().transform.localRotation = Quaternion.identity;

		//*********

		GetAnimator ().Play("Idle");
		GetAnimator().Play("TakeJumpStance"); //03_StartWaitAnime.PNGから３０フレームと４０フレーム目と５０フレーム目を交互に再生
		//マニュアルだと２つ目のウェイトアニメーションは390フレーム後に出るはず・・・

		mPlayStartAnimator.Play("PlayStart_001");
	}

	public override void Update() {
		//現在の待機モーションとジャンプ直前モーションが再生中はスキップ
		if (IsCurrentAnimation ("Base Layer.Idle")) {
			return;
		}
		if (IsNextAnimation ("Base Layer.TakeJumpStance")) {
			return;
		}

		//待機中モーションじゃ無い時はスキップ
		if (IsCurrentAnimation ("Base Layer.TakeJumpStance") == false) {
			return;
		}

		//待機モーションが終わるまでスキップ
		if( GetAnimationNormalizedTime() < 1f ){
			return;
		}

		//MCリバースでは着地から始まる
		GetThis ().ChangeState (PlayerState.LANDING);
	}

	// 終了時
	public override void Exit() {
		//前スクリプトで座標合わせているから再度座標を合わせる
		GetThis().transform.parent = ST_Singleton <ST_SceneManager>.GetInstance ().GetSceneRoot ();
		GetThis().SetVisibleTrail(true);

		// コリジョンを有効にする
		GetThis ().ColliderEnabled (true);
	}

}
