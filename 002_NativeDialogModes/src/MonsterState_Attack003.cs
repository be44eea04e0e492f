/*
 * Attack state that stuns the target once during the attack window. When the Attack clip's
 * normalized time reaches 1, it sends the monster to MOVE toward a point 10 units from the player,
 * opposite the monster's facing. Losing the player, the player's death or leaving range returns it
 * to IDLE, and Exit always drops the target.
 */
using UnityEngine;

// -------------------------------------------------
// 攻撃したら後戻りするモンスター・攻撃状態
// -------------------------------------------------
public class MonsterState_Attack003 : MonsterState_AttackBase
{
	bool	mIsAttacked;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
	public override void Enter()
	{
		// Kinematic, so forces do not push the monster while it attacks.
		GetThis().rigidbody.isKinematic = true;
		
		GetThis().GetAnimator().SetBool( "Attack", true );
		mIsAttacked = false;
	}

	// -------------------------------------------------
	// 更新
	// -------------------------------------------------
	public override void Update()
	{
		PlayerController	player = GetThis().GetTarget();
		
		// プレイヤーが居ないので待機状態へ
		if( player == null )
		{
			GetThis().ChangeState( MonsterState.IDLE, false );
			return;
		}
		
		// プレイヤーが死んでいる or 攻撃圏内ではないので待機状態へ
		if( player.IsDead() || !IsInAttackRange( player.transform.position ) )
		{
			GetThis().ChangeState( MonsterState.IDLE, false );
			return;
		}
		
		// 攻撃モーション終了で後ずさり
		if( GetThis().IsCurrentAnimation( "Base Layer.Attack" ) )
		{
			// Checked before the hit, so a retreat at time ≥ 1 takes priority over a late stun.
			if( GetMotionTime() >= 1.0f )
			{
				// E.g. player at x=0 and monster facing +x gives a move point at x=-10.
				GetThis().SetMovePoint( player.transform.position + GetThis().transform.forward * -10.0f );
				GetThis().ChangeState( MonsterState.MOVE, true );
				return;
			}
		}
		
		// 攻撃
		if( !mIsAttacked && IsInAttackTime() )
		{
			// Marked as attacked only when DoStan returns true, so a refused stun is retried on
			// later frames inside the window.
			if( player.DoStan( GetThis().GetStanSeconds(), GetThis().GetAttackDamage() ) )
			{
				mIsAttacked = true;
				GetThis().GetAnimator().SetBool( "Attack", false );
				
        		ST_Singleton<ST_SoundManager>.GetInstance().PlayGetSound<SE>( SE.ATTACK_LIZARD );
        		
				player.AddEffect( 1, false );
			}
		}
	}
	
	// -------------------------------------------------
	// 終了
	// -------------------------------------------------
	public override void Exit()
	{
		// Every exit clears the target, so a following IDLE does not jump straight back to CLOSE.
		GetThis().SetTarget( null );
		GetThis().GetAnimator().SetBool( "Attack", false );
	}
}
