/*
 * Patrol state that wanders the monster in its plane around the base point and watches for the
 * player. FixedUpdate walks to a random point, then pauses 1–5 s before picking the next one.
 * Update counts that pause down and, when a live player comes within 5 units outside cool time,
 * sets the player as target and then switches to CLOSE. The rigidbody is dynamic only while
 * patrolling.
 */
using UnityEngine;

// -------------------------------------------------
// 決められた範囲内を徘徊するモンスター・徘徊状態
// -------------------------------------------------
public class MonsterState_Patrol003 : MonsterStateBase
{
	Vector3	mTargetPosition;
	float	mInterval;
	float	mMoveRange;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
	public override void Enter()
	{
		GetThis().rigidbody.isKinematic = false;
		// Starting at the current position makes the first fixed step count as arrived, so a
		// random point and a pause are chosen at once.
		mTargetPosition = GetThis().transform.position;
		mMoveRange = GetThis().GetMoveRange();
	}
	
	// -------------------------------------------------
	// 物理演算更新
	// -------------------------------------------------
	public override void FixedUpdate()
	{
		// 待ち時間中は待機
		if( mInterval > 0.0f )
		{
			GetThis().rigidbody.velocity = Vector3.zero;
			return;
		}
		
		Transform	monster = GetThis().transform;
		
		// 高さは無視
		mTargetPosition.z = monster.position.z;
		
		// 指定位置に向かう
		Vector3	toTarget = mTargetPosition - monster.position;
		// A squared threshold of 0.3 means arrival within about 0.55 units.
		if( toTarget.sqrMagnitude > 0.3f )
		{
			GetThis().rigidbody.MoveRotation( Quaternion.LookRotation( toTarget, Vector3.back ) );
			GetThis().rigidbody.velocity = monster.forward * GetThis().GetSpeed();
			GetThis().rigidbody.AddForce( Vector3.forward, ForceMode.Impulse );
		}
		// 指定位置に到着したら次の指定位置の設定と待ち時間を再設定
		else
		{
			mInterval = Random.Range( 1.0f, 5.0f );
			mTargetPosition = GetThis().GetBasePoint().transform.position;
			// The new point is the base point offset by up to ±move range in x and y; e.g. range 2
			// gives a 4×4 square.
			mTargetPosition = mTargetPosition + new Vector3( Random.Range( -mMoveRange, mMoveRange ), Random.Range( -mMoveRange, mMoveRange ), 0.0f );
		}
	}

	// -------------------------------------------------
	// 更新
	// -------------------------------------------------
	public override void Update()
	{
		// ターゲットが居る場合は近づき状態に遷移する
		if( GetThis().GetTarget() != null )
		{
			GetThis().ChangeState( MonsterState.CLOSE, false );
			// Detect is overwritten with the target's position, the point Close003 measures its
			// leash from.
			GetThis().SetDetect( GetThis().GetTarget().transform.position );
		}
		// ターゲットが居ない場合はプレイヤーが居ないか判定する
		else
		{
			Transform		monster = GetThis().transform;
			PlayerController	player = ClimbDownManager.GetInstance().player;
			if( player != null && !player.IsDead() )
			{
				// 待ち時間を減らす
				if( mInterval > 0.0f )
				{
					mInterval -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
				}
				
				// クールタイム中は待機
				if( GetThis().GetCurrentCoolTime() > 0.0f )
				{
					return;
				}
				
				if( Vector3.Distance( monster.position, player.transform.position ) < 5.0f )
				{
					// ターゲットに近づく
					GetThis().SetTarget( player );
					
					// 注意対象座標は自身の位置に
					GetThis().SetDetect( monster.position );
				}
			}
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
