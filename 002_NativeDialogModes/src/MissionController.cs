/*
 * Decides which missions in a stored array are cleared after a run. SetUp must run first, because
 * CheckClear reads the array's Length. CheckClear passes each non-null mission to IsClear, which
 * fails every mission unless ClimbDownManager exists and reports isGoal, and otherwise dispatches
 * on MissionType to small predicates. Each predicate reads run statistics from the
 * ClimbDownManager singleton, its player or its jump controller, and combined types require the
 * time limit as well. Clearing only ever sets the flag, so a mission cleared earlier stays cleared
 * even if this run fails it.
 */
using UnityEngine;

public class MissionController : MonoBehaviour
{
    /// <summary>
    /// Array reference given to SetUp and returned as-is by GetMissions. The caller shares the same
    /// Mission objects, so flags set here are visible wherever those instances are held.
    /// </summary>
    private Mission[] mMissions;

    public Mission[] GetMissions()
    {
        return this.mMissions;
    }

    public void SetUp( Mission[] iMissions )
    {
        this.mMissions = iMissions;
    }

    /// <summary>
    /// Call once the run's statistics are final. A mission that fails is left unchanged rather than
    /// set to not cleared.
    /// </summary>
    public void CheckClear()
    {
        // The loop continues past null entries, so gaps in the array are allowed.
        for ( int i = 0; i < this.mMissions.Length; i++ )
        {
            Mission pMission = this.mMissions[i];
            if ( null != pMission &&
                 IsClear( pMission ) )
            {
                // クリア
                pMission.SetCleared( true );
            }
        }
    }

    /// <summary>
    /// The goal check comes first, so no predicate runs for an unfinished run. Count thresholds are
    /// cast from the float Value to int, truncating toward zero.
    /// </summary>
    private bool IsClear( Mission iMission )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager ||
             false == pManager.isGoal )
        {
            return false;
        }

        switch ( iMission.MissionType )
        {
            case MissionType.EQUAL_LESS_TIME:
                return this.IsEqualLessTime( iMission );

            case MissionType.MAX_HP:
                // MAX_HP requires an HP rate of at least 1.
                return this.IsEqualGreaterHPRate( 1f );

            case MissionType.MAX_HP_LESS_TIME:
                // Combined types use &&: both conditions must hold, and the time test is skipped
                // when the first one already fails.
                return
                    this.IsEqualGreaterHPRate( 1f ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_GREATER_HP:
                return this.IsEqualGreaterHPRate( iMission.Value );

            case MissionType.EQUAL_GREATER_HP_EQUAL_LESS_TIME:
                return
                    this.IsEqualGreaterHPRate( iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

			case MissionType.EQUAL_GREATER_TREASURE:
                return this.IsEqualGreaterTreasure( (int)iMission.Value );

            case MissionType.EQUAL_GREATER_TOTAL_TREASURE:
                // Total variants add the mission's stored running total to this run's count.
                return this.IsEqualGreaterTreasure_Total( (int)iMission.Value, iMission );

            case MissionType.EQUAL_GREATER_COIN:
                return this.IsEqualGreaterCoinBag( (int)iMission.Value );

            case MissionType.EQUAL_GREATER_TOTAL_COIN:
                return this.IsEqualGreaterCoinBag_Total( (int)iMission.Value, iMission );

            case MissionType.EQUAL_GREATER_SPECIAL_JUMP_COUNT:
                return this.IsEqualGreaterSpecialModeJumpCount( (int)iMission.Value );

			case MissionType.EQUAL_GREATER_PERFECT:
                return this.IsEqualGreaterRingAreaCount( RingGaugeArea.PERFECT, (int)iMission.Value );

            case MissionType.EQUAL_GREATER_PERFECT_EQUAL_LESS_TIME:
                return
                    this.IsEqualGreaterRingAreaCount( RingGaugeArea.PERFECT, (int)iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_GREATER_COMBO:
                return this.IsEqualGreaterGreatestCombo( (int)iMission.Value );

            case MissionType.EQUAL_GREATER_COMBO_EQUAL_LESS_TIME:
                return
                    this.IsEqualGreaterGreatestCombo( (int)iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_GREATER_SPECIAL:
                return this.IsEqualGreaterSpecialTimeCount( (int)iMission.Value );

            case MissionType.EQUAL_GREATER_SPECIAL_EQUAL_LESS_TIME:
                return
                    this.IsEqualGreaterSpecialTimeCount( (int)iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

			case MissionType.EQUAL_GREATER_RANK:
                return this.IsEqualGreaterRank( iMission.Rank );

            case MissionType.EQUAL_GREATER_RANK_EQUAL_LESS_TIME:
                return
                    this.IsEqualGreaterRank( iMission.Rank ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_LESS_ROPE:
                return this.IsEqualLessRopeDamageRate( iMission.Value );

            case MissionType.EQUAL_LESS_ROPE_EQUAL_LESS_TIME:
                return
                    this.IsEqualLessRopeDamageRate( iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.NEVER_MISS:
                // NEVER_ types reuse the at-most predicates with a limit of 0, so a single miss,
                // slip or aid fails them.
                return this.IsEqualLessRingAreaCount( RingGaugeArea.MISS, 0 );

            case MissionType.NEVER_MISS_EQUAL_LESS_TIME:
                return
                    this.IsEqualLessRingAreaCount( RingGaugeArea.MISS, 0 ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.NEVER_SLIP:
                return this.IsEqualLessSlipCount( 0 );

            case MissionType.NEVER_SLIP_EQUAL_LESS_TIME:
                return
                    this.IsEqualLessSlipCount( 0 ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.NEVER_AID:
                return this.IsEqualLessAidCount( 0 );

            case MissionType.NEVER_AID_EQUAL_LESS_TIME:
                return
                    this.IsEqualLessAidCount( 0 ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_LESS_MISS:
                return this.IsEqualLessRingAreaCount( RingGaugeArea.MISS, (int)iMission.Value );

            case MissionType.EQUAL_LESS_MISS_EQUAL_LESS_TIME:
                return
                    this.IsEqualLessRingAreaCount( RingGaugeArea.MISS, (int)iMission.Value ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.EQUAL_LESS_JUMP:
                return this.IsEqualLessJumpCount( (int)iMission.Value );

            case MissionType.CLEAR_MAN:
                return this.IsEqualGenderClear( Gender.MAN );

            case MissionType.CLEAR_WOMAN:
                return this.IsEqualGenderClear( Gender.WOMAN );

            case MissionType.CLEAR_MAN_EQUAL_LESS_TIME:
                return
                    this.IsEqualGenderClear( Gender.MAN ) &&
                    this.IsEqualLessTime( iMission );

            case MissionType.CLEAR_WOMAN_EQUAL_LESS_TIME:
                return
                    this.IsEqualGenderClear( Gender.WOMAN ) &&
                    this.IsEqualLessTime( iMission );

            // Unknown types are never cleared.
            default:
                return false;
        }
    }

    /// <summary>
    /// Inclusive: an elapsed time exactly equal to TimeLimit passes.
    /// </summary>
    private bool IsEqualLessTime( Mission iMission )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        return ( pManager.GetElapsedTime() <= iMission.TimeLimit );
    }

    private bool IsEqualGreaterHPRate( float iRate )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        // The player is read without a null check, so these predicates assume the manager holds a
        // player once the goal is reached.
        PlayerController pPlayer = pManager.player;

        // Passes when the player's HP rate is at least iRate. A target of 0.5 passes with a rate
        // of 0.5 or more.
        return ( iRate <= pPlayer.GetHPRate() );
    }

    private bool IsEqualGreaterTreasure_Total( int iTargetCount, Mission iMission )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        // Example: 4 treasures this run and a stored total of 7 give 11, which clears a target of
        // 10.
        int pCount = pManager.GetTreasureCount() + iMission.GetTotalValue();

        return ( iTargetCount <= pCount );
    }

    private bool IsEqualGreaterTreasure( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        int pCount = pManager.GetTreasureCount();

        return ( iTargetCount <= pCount );
    }

    private bool IsEqualGreaterCoinBag_Total( int iTargetCount, Mission iMission )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        int pCount = pManager.GetCoinBagCount() + iMission.GetTotalValue();

        return ( iTargetCount <= pCount );
    }

    private bool IsEqualGreaterCoinBag( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        int pCount = pManager.GetCoinBagCount();

        return ( iTargetCount <= pCount );
    }

    private bool IsEqualGreaterSpecialModeJumpCount( int iTargetValue )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        PlayerController pPlayer = pManager.player;

        // Uses the player's special-mode jump count, which is separate from the plain jump count
        // that IsEqualLessJumpCount reads.
        return ( iTargetValue <= pPlayer.GetJumpCountSpecial() );
    }

    private bool IsEqualGreaterRingAreaCount( RingGaugeArea iArea, int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        return ( iTargetCount <= pManager.GetGaugeAreaCount( iArea ) );
    }

    private bool IsEqualGreaterGreatestCombo( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        return ( iTargetCount <= pManager.GetComboCountMaximum() );
    }

    private bool IsEqualGreaterSpecialTimeCount( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        JumpController pJump = pManager.jumpController;

        // Reads the count from the manager's jumpController rather than from the player.
        return ( iTargetCount <= pJump.GetSpecialModeCount() );
    }

    /// <summary>
    /// A manager rank of 0 is treated as no rank and always fails. Otherwise the test passes when
    /// the manager rank, as an int, is not greater than the target's int value. Example: a target
    /// of 2 passes with rank 1 or 2 and fails with 3.
    /// </summary>
    private bool IsEqualGreaterRank( ScoreRank iTargetRank )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        if ( 0 == pManager.GetRank() ||
             (int)iTargetRank < pManager.GetRank() )
        {
            return false;
        }

        return true;
    }

    private bool IsEqualLessRopeDamageRate( float iTargetRate )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        PlayerController pPlayer = pManager.player;

        // Passes when the rope damage rate is at most 1 minus iTargetRate. A target of 0.7 allows
        // a damage rate up to 0.3.
        return ( ( 1f - iTargetRate ) >= pPlayer.GetRopeDamageRate() );
    }

    private bool IsEqualLessRingAreaCount( RingGaugeArea iArea, int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        // Inclusive upper limit: a target of 2 passes with 0, 1 or 2 entries in that gauge area.
        return ( iTargetCount >= pManager.GetGaugeAreaCount( iArea ) );
    }

    private bool IsEqualLessSlipCount( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        return ( iTargetCount >= pManager.GetSlipCount() );
    }

    private bool IsEqualLessAidCount( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        return ( iTargetCount >= pManager.GetAidCount() );
    }

    private bool IsEqualLessJumpCount( int iTargetCount )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        PlayerController pPlayer = pManager.player;

        // Passes when the player's jump count is at most the target.
        return ( iTargetCount >= pPlayer.GetJumpCount() );
    }

    private bool IsEqualGenderClear( Gender iTargetGender )
    {
        ClimbDownManager pManager = ClimbDownManager.GetInstance();
        if ( null == pManager )
        {
            return false;
        }

        PlayerController pPlayer = pManager.player;

        // Also requires isGoal, the same condition IsClear checks before dispatch.
        return ( pManager.isGoal && iTargetGender == pPlayer.GetGender() );
    }
}
