/*
 * Waits for a wall to land on and then routes the player. Each Update asks the controller for a
 * landing wall. A dead-area wall applies maximum NG damage. A slip-area wall reached from JUMP,
 * KNOCKBACK or KNOCKDOWN switches to SLIP, and any other wall switches to LANDED. Meanwhile,
 * FixedUpdate keeps the body kinematic and runs collision checks.
 */
using UnityEngine;

/*
 * 着地
 * 着地点に乗る前の処理のみ行います。
 */

public class PlayerState_Landing : PlayerStateBase {

	public override void Enter() {
		// 着地設置状態より空中状態に変更されていたら
		if (GetThis ().rigidbody.isKinematic == false) {
			GetThis ().rigidbody.velocity =  Vector3.zero;

			// 着地設置状態に変更する
			GetThis ().rigidbody.isKinematic = true;
		}

		// アニメーション開始
		GetAnimator ().SetTrigger ("Landing");
	}

	public override void Update() {
		// 着地点の取得
		Transform landed = GetThis().LoadLandingWall();
		if (landed != null) {
			// 着地点の属性取得
			WallCondition condition = landed.GetComponent<WallCondition>();
			Wall wall = condition.GetWall();

			// デッドエリアの場合ゲームオーバー
			if(wall.IsDeadArea){
				PlayerController.Damage damage = new PlayerController.Damage(GetThis().GetDamageMax() , DamageType.NG);
				GetThis().AddCondition(damage);
				// Returns here without changing state.
				return;
			}

			// 遷移前がジャンプ		スライドエリアの場合スライディングに遷移
			// 遷移前がノックバック	スライドエリアの場合スライディングに遷移
			// 遷移前がノックダウン	スライドエリアの場合スライディングに遷移
			if (GetFSM ().GetPreviousState () == PlayerState.JUMP || GetFSM().GetPreviousState () == PlayerState.KNOCKBACK || GetFSM().GetPreviousState () == PlayerState.KNOCKDOWN) {
				// Slipping only applies when arriving from one of these airborne states; other
				// arrivals go straight to LANDED.
				if(wall.IsSlipArea){
					GetThis().ChangeState(PlayerState.SLIP);
					return;
				}
			}

			// 着地に遷移
			GetThis().ChangeState(PlayerState.LANDED);
			
			// 着地時にエフェクトしたいから・・・・
			if(GetFSM ().GetPreviousState () == PlayerState.JUMP || GetFSM().GetPreviousState () == PlayerState.KNOCKBACK ){ //ノックバック + 壁無視などのパッシブスキルを考えるとSetJumpQueueがnullになるな。しかもエフェクトって後から出すのか
				// The land effect uses the queued jump's quality and is skipped when no queue is
				// set.
				if(GetThis().GetJumpQueue() != null){//最後だけnullになるよな・・・
					GetThis().CreateLandEffect(wall , GetThis().GetJumpQueue().GetQuality());
				}
			}
			
			return;
		}
	}

	public override void FixedUpdate() { //空中に居たらupdateで物理計算する必要ない。
		// 着地設置状態より空中状態に変更されていたら
		if (GetThis ().rigidbody.isKinematic == false) {

			GetThis ().rigidbody.velocity =  Vector3.zero;

			// 着地設置状態に変更する
			GetThis ().rigidbody.isKinematic = true;
		}


		//←エフェクト描画は別のスクリプトで行う
		// 衝突処理
		GetThis().CollisionCheck ();
	}

	public override void Exit() {
	}

}
