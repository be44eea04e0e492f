/*
 * Chase state that moves the monster through physics in the plane of its own z. Each fixed step it
 * turns toward the target and drives the monster at its configured speed. When the target comes
 * within attack reach, velocity is zeroed and the state switches to ATTACK; without a target it
 * falls back to IDLE. The rigidbody is dynamic only while this state is active.
 */
using UnityEngine;

// -------------------------------------------------
// プレイヤーに近づくモンスター・近づき状態
// -------------------------------------------------
public class MonsterState_Close001 : MonsterStateBase
{
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
    public override void Enter()
    {
		GetThis().rigidbody.isKinematic = false;
    }

	// -------------------------------------------------
	// 物理演算更新
	// -------------------------------------------------
    public override void FixedUpdate()
    {
    	if( GetThis().GetTarget() != null )
    	{
    		// 高さは無視して追跡する
    		Transform	monster = GetThis().transform;
    		Vector3		targetPos = GetThis().GetTarget().transform.position;
    		// Copying z keeps the target in the monster's plane, so the look direction has no z
    		// part.
    		targetPos.z = monster.position.z;
    		Vector3		forward = targetPos - monster.position;
    		// Using Vector3.back as up keeps the turn about the z axis.
    		GetThis().rigidbody.MoveRotation( Quaternion.LookRotation( forward, Vector3.back ) );
    		GetThis().rigidbody.velocity = monster.forward * GetThis().GetSpeed();
    		GetThis().rigidbody.AddForce( Vector3.forward, ForceMode.Impulse );
    		
    		// 攻撃圏内に入ったら攻撃状態に遷移
    		if( IsInAttackRange( targetPos ) )
    		{
    			// Zeroed before switching so the monster does not slide on into the attack.
    			GetThis().rigidbody.velocity = Vector3.zero;
				GetThis().ChangeState( MonsterState.ATTACK, true );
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
