/*
 * Launches the player toward the queued jump's target point. Enter records origin and target,
 * fires the Jump trigger and arms mDoJump. The first FixedUpdate past the transition and the
 * takeoff frame applies a computed velocity change once and marks the queue entry done. Afterward,
 * FixedUpdate pushes forward and checks collisions, Update counts airtime, and Interrupt(1)
 * switches to LANDING once airtime reaches 0.1 seconds.
 */
using UnityEngine;

/*
 * ジャンプ
 */

public class PlayerState_Jump : PlayerStateBase {

	private const float TAKEOFF_TIME = 0.5f; //飛び立つまでの時間


	private bool 		mDoJump = false; //ジャンプしたか
	private float 		mHangtime = 0f; //滞空時間;
	private Rigidbody 	mRigidbody;

	// 移動計算用
	private Vector3		mOriginPoint = Vector3.zero;
	private Vector3		mTargetPoint = Vector3.zero;
	private float		mJumpDistance = 0f;
	private Vector3 	mJumpSpeed = Vector3.zero;



	// 開始
	public override void Enter() {
		// Origin and target still hold the previous jump's values here, so the check below
		// looks only at the queue.
		JumpQueue jumpQueue = GetThis ().GetJumpQueue ();

		mRigidbody = GetThis ().rigidbody;

		//*********
		// ジャンプ情報が読み込まれなかったら
		if (jumpQueue == null) {
			// 着地
			GetThis().SetJumpQueue (null);
			// With no queue, the jump is abandoned straight into LANDING.
			GetThis ().ChangeState (PlayerState.LANDING);
			return;
		}

		//*********

		mTargetPoint = jumpQueue.GetTargetPoint ();//着地座標

		mOriginPoint = GetThis ().transform.position;//離陸座標

		//*********
		// アニメーション開始
		GetAnimator ().SetTrigger ("Jump");

		// 初期化
		mHangtime = 0f; //滞空時間

		mDoJump = true; //ジャンプする
	}

	public override void FixedUpdate() {
		// アニメーション再生中
		AnimatorStateInfo currentState = GetAnimator().GetCurrentAnimatorStateInfo (0);

		if (mDoJump) { //ジャンプアニメーション
			// 遷移中
			if (GetAnimator().IsInTransition (0)) {
				//移動処理などは遷移中に実行してはいけない
				return;
			}

			//待機
			if (IsCurrentAnimation ("Locomotion.Idle")) {
				return;
			}

			//着地待機
			if (IsCurrentAnimation ("Locomotion.Landed")) {
				return;
			}

			//着地中
			if (IsCurrentAnimation ("Locomotion.Landing")) {
				return;
			}

			//ホップ
			if (IsCurrentAnimation ("Locomotion.Hop") || IsCurrentAnimation ("Locomotion.Jump") ) {

				//アニメーションの正規化時間を取得<整数が再生回数、小数がフレーム位置>
				float normalizedTime = currentState.normalizedTime - (int)currentState.normalizedTime;

				//ジャンプ判定フレームを待て
				if(normalizedTime < GetAnimator().GetFloat("JumpStart") ) {
					//撮るモーションと実際に動かすモーションが違いすぎる気が・・・
					return;
				}
			}

			//前方向だけ画面内の横の位置が変化してはいけないのでこれで補正
			mTargetPoint.z = mOriginPoint.z;

			// With z equalized, distance and direction are planar: origin (0,0,0) to target
			// (3,4,5) becomes (3,4,0), distance 5.
			mJumpDistance = Vector3.Distance (mTargetPoint, mOriginPoint);//3D空間座標における2点間の距離
			Vector3 norm = (mTargetPoint - mOriginPoint).normalized;//方向ベクトル

			float angle = GetThis ().CalcJumpAngle (mOriginPoint.z, mTargetPoint.z, mJumpDistance, 20f);

			// A NaN angle falls back to 0, which launches along the flat direction.
			if (float.IsNaN(angle)) {
				angle = 0f;
			}
			// The angle is converted from radians to degrees, and the degree value is what
			// CalcJumpVelocity receives.
			angle *= Mathf.Rad2Deg;

			norm = Quaternion.AngleAxis(-angle , Vector3.Cross(norm , Vector3.forward)) * norm;

			float force = GetThis ().CalcJumpVelocity(angle, mOriginPoint.z, mTargetPoint.z, mJumpDistance, 20f);
			// Speed is at least 0.1, so a zero or negative result still gives a small launch.
			force = Mathf.Max(force , 0.1f);

			norm = norm * force;

			mJumpSpeed = norm;
			
			// With gravity off and the body dynamic, flight comes only from this launch and the
			// forward acceleration.
			mRigidbody.useGravity = false;
			mRigidbody.isKinematic = false;

			GetThis().ColliderEnabled(false);
			
			mRigidbody.AddForce (mJumpSpeed, ForceMode.VelocityChange);

			GetThis().ColliderEnabled(true);

			//SE
			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE((int)SE.JUMP);

			// ジャンプ使用済み
			GetThis().GetJumpQueue ().SetDone (true);

			//ジャンプスピードを外部から取得＋ノックバック時にここからジャンプして欲しく無い・・・
			GetThis().SetJumpSpeed(mJumpSpeed);

			mDoJump = false; //1回だけ走らせたら終わり
			mHangtime = 0f; //滞空時間
		} else { //ジャンプ後
			//滞空中はジャンプした方向に飛ばし続ける
			mRigidbody.AddForce (Vector3.forward * 20f , ForceMode.Acceleration);

			// 衝突処理
			GetThis().CollisionCheck ();
		}
	}

	public override void Update() { //フレームレート低いと重力に影響出るので、FixedUpdateに移動
		if (!mDoJump) {
			if (mRigidbody != null) {

				//空中にいる時は滞空時間をカウント
				GetAnimator().SetFloat("ForwardSpeed", mRigidbody.velocity.z);
				mHangtime += ST_Singleton <ST_Time>.GetInstance ().GetDeltaTime ();
			}
		}
	}

	// 外部からの任意の中断
	public override int Interrupt(int iParameter){
		// 滞空時間が経過してから着弾点に着いたら
		if (iParameter == 1) {
			// 滞空時間が0.1秒以上経過してたら着弾させる
			if( mDoJump == false ){
				// Landing reports that arrive before launch or within 0.1 s keep the jump going.
				if( mHangtime >= 0.1f ){
					GetThis().ChangeState(PlayerState.LANDING);
				}
			}

			// Returns 1 for any parameter-1 call, whether or not the state changed.
			return 1;
		}

		return 0; //今までの処理
	}

}
