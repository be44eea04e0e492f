/*
 * Kinematic idle state that waits out any cool time and then, on each Update, moves to CLOSE when
 * a target is set. Without a target it moves to PATROL when the FSM has that state available; with
 * neither, it stays idle.
 */
using UnityEngine;

// -------------------------------------------------
// 待機モンスター・待機状態
// -------------------------------------------------
public class MonsterState_Idle : MonsterStateBase
{
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
    public override void Enter()
    {
		GetThis().rigidbody.isKinematic = true;
    }

	// -------------------------------------------------
	// 更新
	// -------------------------------------------------
    public override void Update()
    {
    	// クールタイム中は待機
    	if( GetThis().GetCurrentCoolTime() > 0.0f )
    	{
    		return;
    	}
    	
    	// ターゲットが居れば近づき状態に遷移
    	if( GetThis().GetTarget() != null )
    	{
			GetThis().ChangeState( MonsterState.CLOSE, false );
    	}
    	// 徘徊状態が使用可能であれば徘徊状態に遷移
    	else if( GetFSM().IsAvailableState( MonsterState.PATROL ) )
    	{
   			GetThis().ChangeState( MonsterState.PATROL, false );
    	}
    }
}
