/*
 * Drives one monster through a finite state machine built from a Gimmick_Base spawn point. SetUp
 * copies the point's attack, speed, stun, cool-time and move-range values and registers state
 * objects. It adds close, attack and patrol states only for particular monster IDs, and the states
 * read the copied values back through the getters. Each frame, Update syncs pausing with the game
 * state, mirrors the current state into CurrentState and steps the FSM. When not paused, it then
 * feeds the animator's Speed parameter and counts down the attack cool time.
 */
using UnityEngine;

public class MonsterController : MonoBehaviour
{
    /// <summary>
    /// ローカル座標における「上」
    /// </summary>
    public Vector3 WorldUp = Vector3.back;

    /// <summary>
    /// モンスター出現時の角度
    /// </summary>
    public Vector3 SpawnedRotation = Vector3.zero;

    /// <summary>
    /// 射程範囲
    /// </summary>
    public Transform AttackLocator;

    /// <summary>
    /// 現在のステート
    /// </summary>
    public MonsterState CurrentState;

    /// <summary>
    /// モンスターのFSM
    /// </summary>
    private ST_FSM<MonsterState, MonsterController> mFSM;

    // ターゲット
    private PlayerController mTarget;
    // 攻撃力
    private float mAttackDamage = 0f;
    // 移動速度
    private float mSpeed = 0f;
    // 攻撃硬直時間
    private float mStanSeconds = 0f;
    // 攻撃クールタイム
    private float mCoolTime = 0f;
    // 基底ポイント
    private Gimmick_Base mBasePoint;
    // 基準位置
    private Vector3 mMovePoint = Vector3.zero;
    // 現在のクールタイム
    private float mCurrentCoolTime = 0f;

    private bool mIsPause = false;

    private Vector3 mDetect;

    private float mMoveRange;

    /// <summary>
    /// Until this runs there is no FSM, and Update, FixedUpdate and GetCurrentState skip it. The
    /// FSM is built before mBasePoint is stored, so on the first call GetBasePoint still returns
    /// null while SetUpFSM and its initial IDLE change run.
    /// </summary>
    public void SetUp( Gimmick_Base iBasePoint )
    {
        this.SetUpFSM( iBasePoint.GetParameter().MonsterID );

        this.mBasePoint = iBasePoint;
        this.mAttackDamage = iBasePoint.GetAttackDamage();
        this.mSpeed = iBasePoint.GetSpeed();
        this.mStanSeconds = iBasePoint.GetStanSeconds();
        this.mCoolTime = iBasePoint.GetCoolTime();
        this.mMoveRange = iBasePoint.GetMoveRange();

        this.transform.rotation = Quaternion.Euler( this.SpawnedRotation );
    }

    private void SetUpFSM( int iMonsterID )
    {
        this.mFSM = new ST_FSM<MonsterState, MonsterController>().Initialize( this );
        this.mFSM.AddState( MonsterState.NONE, new MonsterState_None() );
        this.mFSM.AddState( MonsterState.IDLE, new MonsterState_Idle() );
        this.mFSM.AddState( MonsterState.MOVE, new MonsterState_Move() );
        this.mFSM.AddState( MonsterState.PAUSE, new MonsterState_Pause() );

        // Any other ID gets only NONE, IDLE, MOVE and PAUSE. Only ID 3 adds PATROL.
        if ( 1 == iMonsterID )
        {
            this.mFSM.AddState( MonsterState.CLOSE, new MonsterState_Close001() );
            this.mFSM.AddState( MonsterState.ATTACK, new MonsterState_Attack001() );
        }
        else if ( 2 == iMonsterID )
        {
            this.mFSM.AddState( MonsterState.CLOSE, new MonsterState_Close002() );
            this.mFSM.AddState( MonsterState.ATTACK, new MonsterState_Attack002() );
        }
        else if ( 3 == iMonsterID )
        {
            this.mFSM.AddState( MonsterState.CLOSE, new MonsterState_Close003() );
            this.mFSM.AddState( MonsterState.PATROL, new MonsterState_Patrol003() );
            this.mFSM.AddState( MonsterState.ATTACK, new MonsterState_Attack003() );
        }

        // Every monster starts in IDLE, without forcing.
        this.mFSM.ChangeState( MonsterState.IDLE, false );
    }

    public float GetAttackDamage()
    {
        return this.mAttackDamage;
    }

    public float GetSpeed()
    {
        return this.mSpeed;
    }

    public float GetStanSeconds()
    {
        return this.mStanSeconds;
    }

    public float GetCoolTime()
    {
        return this.mCoolTime;
    }

    public void SetCurrentCoolTime( float iTime )
    {
        this.mCurrentCoolTime = iTime;
    }

    public float GetCurrentCoolTime()
    {
        return this.mCurrentCoolTime;
    }

    public Gimmick_Base GetBasePoint()
    {
        return this.mBasePoint;
    }

    public void SetMovePoint( Vector3 iPoint )
    {
        this.mMovePoint = iPoint;
    }

    public Vector3 GetMovePoint()
    {
        return this.mMovePoint;
    }

    public MonsterState GetCurrentState()
    {
        if ( null != this.mFSM )
        {
            return this.mFSM.GetCurrentState();
        }

        return MonsterState.NONE;
    }

    public Vector3 GetDetect()
    {
        return this.mDetect;
    }

    public void SetDetect( Vector3 iPoint )
    {
        this.mDetect = iPoint;
    }

    public float GetMoveRange()
    {
        return this.mMoveRange;
    }

    public void SetTarget( PlayerController iTarget )
    {
        this.mTarget = iTarget;
    }

    public PlayerController GetTarget()
    {
        return this.mTarget;
    }

    public Animator GetAnimator()
    {
        return GetComponentInChildren<Animator>();
    }

    public bool IsCurrentAnimation( string iName )
    {
        return GetAnimator().GetCurrentAnimatorStateInfo(0).IsName( iName );
    }

    /// <summary>
    /// Refuses to attack while the target is stunned or the game is in the ACCIDENT state. A null
    /// target skips only the stun test.
    /// </summary>
    public bool IsAssailable()
    {
        if ( null != this.mTarget &&
             PlayerState.STAN == this.mTarget.GetCurrentState() )
        {
            return false;
        }

        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( GameState.ACCIDENT == pManager.GetCurrentState() )
        {
            return false;
        }

        return true;
    }

    public bool ChangeState( MonsterState iState, bool iIsForce )
    {
        this.mFSM.ChangeState( iState, iIsForce );

        return true;
    }

    /// <summary>
    /// Acts only when the value changes, so the forced state switch happens once per pause edge
    /// instead of every frame. Unpausing returns to the FSM's previous state, or to IDLE when that
    /// is NONE.
    /// </summary>
    public void SetPause( bool iIsPause )
    {
        if ( iIsPause == this.mIsPause )
        {
            return;
        }

        this.mIsPause = iIsPause;
        if ( this.mIsPause )
        {
            ChangeState( MonsterState.PAUSE, true );
        }
        else
        {
            if ( MonsterState.NONE != this.mFSM.GetPreviousState() )
            {
                ChangeState( this.mFSM.GetPreviousState(), true );
            }
            else
            {
                ChangeState( MonsterState.IDLE, true );
            }
        }
    }

    private void Update()
    {
        if ( null != this.mFSM )
        {
            ClimbDownManager pManager = ClimbDownManager.GetInstance();
            // Pauses during ACCIDENT or whenever the manager is not playing.
            SetPause( pManager.IsGameState( GameState.ACCIDENT ) || false == pManager.isPlaying );
            this.CurrentState = this.mFSM.GetCurrentState();

            // The FSM is stepped even while paused, so the PAUSE state's own Update runs.
            this.mFSM.Update();
        }

        if ( this.mIsPause )
        {
            return;
        }

        // Speed receives the squared velocity magnitude, so a speed of 2 units gives 4.
        GetAnimator().SetFloat( "Speed", this.rigidbody.velocity.sqrMagnitude );

        // The cool time counts down only when unpaused and can end slightly below zero. The attack
        // state resets it to GetCoolTime after a hit.
        if ( 0 < this.mCurrentCoolTime )
        {
            this.mCurrentCoolTime -= ST_Time.GetInstance().GetDeltaTime();
        }
    }

    private void FixedUpdate()
    {
        if ( null != this.mFSM )
        {
            this.mFSM.FixedUpdate();
        }
    }
}
