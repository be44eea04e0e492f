/*
 * Kinematic move that slides the monster from where it entered toward the move point at its
 * configured speed, keeping the initial facing. On arrival it hands off to PATROL if available,
 * otherwise IDLE.
 */
using UnityEngine;

// -------------------------------------------------
// 特定ポイントまで移動する状態
// 原点から指定地点まで移動
// -------------------------------------------------
public class MonsterState_Move : MonsterStateBase
{
	Vector3	mOriginPosition;
	Vector3	mForward;
	float	mDistance;
	float	mSeconds;
	
	// -------------------------------------------------
	// 開始
	// -------------------------------------------------
    public override void Enter()
    {
		GetThis().rigidbody.isKinematic = true;
		mOriginPosition = GetThis().transform.position;
		mForward = GetThis().GetMovePoint() - GetThis().transform.position;
		// Stored once; progress is measured against this initial distance.
		mDistance = mForward.magnitude;
		mSeconds = 0.0f;
    }

	// -------------------------------------------------
	// 更新
	// -------------------------------------------------
	public override void Update()
	{
		Transform	monster = GetThis().transform;
		// Progress is elapsed seconds × speed ÷ distance; e.g. 10 units at speed 2 reach 1 after 5
		// s.
		float		progress = Mathf.Clamp01( mSeconds * GetThis().GetSpeed() / mDistance );
		// The move point is read each frame, so the end follows any change while the origin stays
		// fixed.
		monster.position = Vector3.Lerp( mOriginPosition , GetThis().GetMovePoint(), progress );
		monster.rotation = Quaternion.LookRotation( mForward, GetThis().WorldUp );
		
		// 指定位置到着で徘徊状態か待機状態に遷移
		if( progress >= 1.0f )
		{
    		if( GetFSM().IsAvailableState( MonsterState.PATROL ) )
    		{
	   			GetThis().ChangeState( MonsterState.PATROL, false );
    		}
    		else
    		{
   				GetThis().ChangeState( MonsterState.IDLE, true );
   			}
		}
		
		// 経過時間を更新
		mSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
	}
}
