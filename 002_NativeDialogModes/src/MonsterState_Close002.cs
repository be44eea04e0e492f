/*
 * Chase state that flies the monster toward a point above and behind the target's chest, easing
 * both heading and speed. Enter seeds the acceleration factor from the current velocity.
 * FixedUpdate ramps that factor to 1 and sets velocity along the direct line to the aim point.
 * Arriving within 0.5 units switches to ATTACK.
 */
using UnityEngine;

// -------------------------------------------------
// プレイヤーに近づくモンスター・近づき状態
// -------------------------------------------------
public class MonsterState_Close002 : MonsterStateBase
{
	/// <summary>
	/// Speed fraction, 0–1 after clamping, that scales the chosen speed.
	/// </summary>
	float	mAcceleration;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
    public override void Enter()
    {
		if( GetThis().rigidbody.isKinematic )
		{
			GetThis().rigidbody.isKinematic = false;
		}
		
		float	speed = GetThis().rigidbody.velocity.magnitude;
		// Carries existing momentum over; e.g. velocity 1.5 with speed 3 starts at 0.5, and a
		// monster at rest starts at 0.
		mAcceleration = speed > 0 ? speed / GetThis().GetSpeed() : 0;
    }

	// -------------------------------------------------
	// 物理演算更新
	// -------------------------------------------------
    public override void FixedUpdate()
    {
    	if( GetThis().GetTarget() != null )
    	{
			// ターゲットの胸あたりを追跡する
    		Transform	monster = GetThis().transform;
    		Transform	target = GetThis().GetTarget().GetComponent<Animator>().GetBoneTransform( HumanBodyBones.Chest );
    		Vector3		targetPos = target.position;
    		targetPos += Vector3.up;
    		targetPos += Vector3.back;	// 正面に立たないように若干後ろ目志向する
    		Vector3		forward = targetPos - monster.position;
    		Quaternion	rotation = Quaternion.LookRotation( forward, Vector3.up );
    		// The turn blend is 2 × fixed delta per step, a fifth of the attack state's rate.
    		rotation = Quaternion.Lerp( monster.rotation, rotation, 2.0f * ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime() );
    		GetThis().rigidbody.MoveRotation( rotation );
    		
    		float	distance = Vector3.Distance( monster.position, targetPos );
    		if( distance > 0.5f )
    		{
				// Grows by 2 × fixed delta per step, so from 0 it reaches 1 after 0.5 s of fixed
				// time (25 steps at 0.02).
				mAcceleration = Mathf.Clamp01( mAcceleration + 2.0f * ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime() );
				// Beyond 5 units the speed doubles.
				float	speed = (distance < 5.0f) ? GetThis().GetSpeed() : GetThis().GetSpeed() * 2.0f;
    			// Velocity follows the straight line to the aim point rather than the monster's
    			// facing, so the monster moves at full direction while still turning.
    			GetThis().rigidbody.velocity = forward.normalized * (speed * mAcceleration);
    		}
    		else
    		{
    			// 目的地に到着したら攻撃状態に遷移する
				GetThis().ChangeState( MonsterState.ATTACK, false );
    		}
    	}
    	else
    	{
    		// ターゲットを見失ったら待機状態に遷移
    		GetThis().ChangeState( MonsterState.IDLE, false );
    	}
    }
    
	// -------------------------------------------------
	// 終了
	// -------------------------------------------------
    public override void Exit()
    {
    	GetThis().rigidbody.isKinematic = true;
    }
}
