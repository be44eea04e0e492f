/*
 * Same plane-bound chase as Close001, plus a leash. Once the monster is more than twice its move
 * range from the detect point, or the target is gone, it returns to IDLE. Reaching attack reach
 * zeroes velocity and switches to ATTACK.
 */
using UnityEngine;

// -------------------------------------------------
// プレイヤーに近づくモンスター・近づき状態
// -------------------------------------------------
public class MonsterState_Close003 : MonsterStateBase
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
    	// The leash is tested first, so an over-range monster stops chasing even while a target is
    	// set.
    	if( !IsMoveLimit() && GetThis().GetTarget() != null )
    	{
    		// 高さは無視して追跡する
    		Transform	monster = GetThis().transform;
    		Vector3		targetPos = GetThis().GetTarget().transform.position;
    		targetPos.z = monster.position.z;
    		Vector3		forward = targetPos - monster.position;
    		// Using Vector3.back as up keeps turns about the z axis.
    		GetThis().rigidbody.MoveRotation( Quaternion.LookRotation( forward, Vector3.back ) );
    		GetThis().rigidbody.velocity = monster.forward * GetThis().GetSpeed();
    		GetThis().rigidbody.AddForce( Vector3.forward, ForceMode.Impulse );
    		
    		// 攻撃圏内に入ったら攻撃状態に遷移
    		if( IsInAttackRange( targetPos ) )
    		{
    			GetThis().rigidbody.velocity = Vector3.zero;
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
	// 行動制限エリア判定
	// -------------------------------------------------
	public bool IsMoveLimit()
	{
		float	vectorMagnitude = (GetThis().GetDetect() - GetThis().transform.position).magnitude;
		// The limit is the move range added to itself; e.g. range 3 means more than 6 units from
		// the detect point, and exactly 6 still counts as inside.
		if( vectorMagnitude > GetThis().GetMoveRange() + GetThis().GetMoveRange() )
		{
			return true;
		}
		return false;
	}
	
	// -------------------------------------------------
	// 終了
	// -------------------------------------------------
    public override void Exit()
    {
    	GetThis().rigidbody.isKinematic = true;
    }
}
