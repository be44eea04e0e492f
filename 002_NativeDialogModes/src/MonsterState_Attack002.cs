/*
 * Attack state that turns the monster toward the target's chest on the horizontal plane and deals
 * one hit to the scene's player during the attack window. It returns to IDLE once the Attack
 * animation ends, or earlier if the target is lost, dies or leaves range. mIsAttacked splits
 * Update into two phases: before the hit it aims and checks the window, and after the hit it only
 * waits for the animation to leave Attack.
 */
using UnityEngine;

// -------------------------------------------------
// 攻撃するモンスター・攻撃状態
// -------------------------------------------------
public class MonsterState_Attack002 : MonsterState_AttackBase
{
	bool	mIsAttacked;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
	public override void Enter()
	{
		if( ClimbDownManager.GetInstance().player != null )
		{
			GetThis().GetAnimator().SetBool( "Attack", true );
		}
		else
		{
			GetThis().ChangeState( MonsterState.IDLE, false );
		}

		// The reset runs even when Enter has already switched to IDLE because no player exists.
		mIsAttacked = false;
	}

	// -------------------------------------------------
	// 更新
	// -------------------------------------------------
	public override void Update()
	{
		PlayerController	player = GetThis().GetTarget();
		
		// プレイヤーが居ないか死んでいる場合は待機に戻す
		if( player == null || player.IsDead() )
		{
			// Clearing the target keeps IDLE from sending the monster straight back to CLOSE.
			GetThis().SetTarget( null );
			GetThis().GetAnimator().SetBool( "Attack", false );
			GetThis().ChangeState( MonsterState.IDLE, false );
			return;
		}
		
		// 実際に攻撃中か？
		Animator 			animator = GetThis().GetAnimator();
		AnimatorStateInfo	state = animator.GetCurrentAnimatorStateInfo( 0 );
		if( mIsAttacked )
		{
			// 攻撃しているときは攻撃が終わったら待機状態に遷移
			if( !state.IsName( "Base Layer.Attack" ) )
			{
				GetThis().ChangeState( MonsterState.IDLE, false );
			}
			return;
		}
		
		// ターゲットの方を向かせる
		if( GetThis().GetTarget() != null )
		{
			Transform	monster = GetThis().transform;
			Transform 	target = GetThis().GetTarget().GetComponent<Animator>().GetBoneTransform( HumanBodyBones.Chest );
			Vector3		targetPos = target.position;
			// Flattening to the monster's height keeps the turn horizontal and makes the range
			// check ignore vertical offset.
			targetPos.y = monster.position.y;
			Vector3		forward = targetPos - monster.position;
			
			// 目標に届かなくなったら待機状態に遷移
			if( !IsInAttackRange( targetPos ) )
			{
				GetThis().GetAnimator().SetBool( "Attack", false );
				GetThis().ChangeState( MonsterState.IDLE, false );
				return;
			}
			
			Quaternion	rotation = Quaternion.LookRotation( forward, Vector3.up );
			// The blend factor is 10 × fixed delta; e.g. 0.02 gives 0.2, so each call covers a
			// fifth of the remaining turn.
			rotation = Quaternion.Lerp( monster.rotation, rotation, 10.0f * ST_Singleton<ST_Time>.GetInstance().GetFixedDeltaTime() );
			GetThis().rigidbody.MoveRotation( rotation );
		}
		
		// プレイヤーに当たり判定持ってく
		if( state.IsName( "Base Layer.Attack" ) && GetMotionLoopCount() == 0 )
		{
			if( IsInAttackTime() )
			{
				PlayerController.MonsterDamage	damage = new PlayerController.MonsterDamage( GetThis().GetAttackDamage() );
				damage.SetEffectID( GetThis().GetBasePoint().GetParameter().HitEffectID );
				// Damage goes to ClimbDownManager's player, with the hit effect ID taken from the
				// base point's parameters.
				ClimbDownManager.GetInstance().player.AddCondition( damage );
				
        		ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>( SE.ATTACK_BIRD );
				
				// 攻撃終了
				GetThis().GetAnimator().SetBool( "Attack", false );
				
				// Set last so the next Update skips aiming and only waits for the Attack state to
				// end.
				mIsAttacked = true;
			}
		}
	}
}
