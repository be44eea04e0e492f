using UnityEngine;

/*
 * ノックバック
 */

public class PlayerState_Knockback : PlayerStateBase {

	private bool		mDoKnockback = false; //ノックバックするか
	private float		mHangtime = 0f; //滞空時間
	private PlayerEffectController mEffect;


	/// <summary>
	/// Physics on but gravity off, so motion comes only from the knockback impulse and the forward
	/// push.
	/// </summary>
	public override void Enter() {
		// 物理演算を付ける・・・ここは要らない気がする。
		GetThis().rigidbody.isKinematic = false;
		GetThis().rigidbody.useGravity = false; //If you just want to toggle constant downward pull of gravity, rigidbody.useGravity is a better solution.
		GetThis().rigidbody.velocity = Vector3.zero;

		//*********

		mHangtime = 0f; //滞空時間

		mDoKnockback= true; //ジャンプする


		// 滞空エフェクト
		this.mEffect = GetThis().AddEffect (8 , true);
		// Update sets this back to 1 every frame, so the effect ends about a second after this
		// state stops refreshing it.
		this.mEffect.Duration = 1f;
	}

	public override void Update() {
		// 滞空中
		if (mDoKnockback == false) {
			mHangtime += ST_Singleton <ST_Time>.GetInstance ().GetDeltaTime ();
		}

		// 滞空エフェクトのループを設定する
		this.mEffect.Duration = 1f;
	}

	public override void FixedUpdate() {
		if (mDoKnockback) //ジャンプアニメーション
		{
			mDoKnockback= false; //1回だけ走らせたら終わり

			
			GetThis ().ColliderEnabled (false);
						
			PlayerController.Knockback knockback = GetThis ().GetKnockback ();
			if(knockback != null){
				// The returned velocity is stored as jump speed, which Slip reads on entry; with
				// no knockback no impulse is applied.
				GetThis().SetJumpSpeed(knockback.Do(GetThis().rigidbody));
			}

			GetThis ().ColliderEnabled (true);
								
		} else {//ジャンプ後			
			//滞空中はジャンプした方向に飛ばし続ける
			GetThis().rigidbody.AddForce (Vector3.forward * 30f , ForceMode.Acceleration);
			
			// 衝突処理
			GetThis().CollisionCheck ();
		}
	}

	
	// 外部からの任意の中断
	public override int Interrupt(int iParameter){
		// 滞空時間が経過してから着弾点に着いたら
		if (iParameter == 1) {
			// 滞空時間が0.1秒以上経過してたら着弾させる
			if( mHangtime >= 0.1f ){
				// Returns 1 only when the landing actually happens.
				if( mDoKnockback == false ){
					GetThis().ChangeState(PlayerState.LANDING);
					return 1;
				}
			}
		}
		
		return 0; //今までの処理
	}	
}
