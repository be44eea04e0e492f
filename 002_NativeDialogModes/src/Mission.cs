/*
 * Describes one serializable mission: its type, a threshold Value, a TimeLimit and a Rank, plus
 * progress held in private fields (index, list index, cleared and unlocked flags, and a running
 * total capped to 0–999). GetTextID maps each MissionType to a localization key, and GetText looks
 * that key up through ST_GameStrings, filling in the arguments each type needs, so both switches
 * must cover the same types. MissionController reads MissionType, Value, TimeLimit, Rank and the
 * running total to decide whether the mission is cleared, and then marks it with SetCleared.
 */
using UnityEngine;
using System;

/// <summary>
/// Serializable so Unity can store the public fields. Under Unity's default rules the private
/// progress fields are not serialized, so they start from their initializers.
/// </summary>
[Serializable]
public class Mission
{
    public int SaveID;
    /// <summary>
    /// Selects both the clear test in MissionController and the text key and format arguments here.
    /// </summary>
    public MissionType MissionType;
    /// <summary>
    /// Threshold whose meaning depends on MissionType. HP and rope types treat it as a rate, so 0.8
    /// is shown as 80 and, for rope, allows at most 0.2 damage. Count types are cast to int by
    /// MissionController, so 3.7 is checked as 3.
    /// </summary>
    public float Value;
    /// <summary>
    /// Compared inclusively with the run's elapsed time (elapsed ≤ TimeLimit passes) and formatted
    /// with Game.FormatTime for the text.
    /// </summary>
    public float TimeLimit;
    /// <summary>
    /// Used only by the rank mission types. Its int value is compared with the manager's rank and
    /// passed to Stages.GetRankString.
    /// </summary>
    public ScoreRank Rank;
    public int StatusPoint;

    private int mIndex = 0;
    private bool mIsCleared = false;
    private bool mIsUnlocked = false;
    private int mListIndex = 0;
    /// <summary>
    /// Running total for the total-treasure and total-coin missions. MissionController adds the
    /// current run's count to it, so a target of 10 with a stored 7 needs 3 more in the run. Every
    /// write goes through SetTotalValue and stays within 0–999.
    /// </summary>
    private int mTotalVlue = 0;

    public void SetIndex( int iIndex )
    {
        this.mIndex = iIndex;
    }

    public int GetIndex()
    {
        return this.mIndex;
    }

    public void SetCleared( bool iIs )
    {
        this.mIsCleared = iIs;
    }

    public bool IsCleared()
    {
        return this.mIsCleared;
    }

    public void SetUnlocked( bool iIs )
    {
        this.mIsUnlocked = iIs;
    }

    public bool IsUnlocked()
    {
        return this.mIsUnlocked;
    }

    public void SetListIndex( int iIndex )
    {
        this.mListIndex = iIndex;
    }

    public int GetListIndex()
    {
        return this.mListIndex;
    }

    public void SetTotalValue( int iValue )
    {
        // Clamps out-of-range input instead of rejecting it: 1200 stores 999 and -5 stores 0.
        this.mTotalVlue = Mathf.Clamp( iValue, 0, 999 );
    }

    public int GetTotalValue()
    {
        return this.mTotalVlue;
    }

    /// <summary>
    /// Adds a signed amount to the running total and returns how much the total actually changed.
    /// That can be less than iValue once the 0–999 clamp applies. Example: a total of 500 plus 600
    /// gives 1100, clamped to 999, returning 499. A total of 10 plus -30 clamps to 0, returning
    /// -10.
    /// </summary>
    public int AddTotalValue( int iValue )
    {
        bool pPlus = 0 <= iValue;
        int pPrevious = GetTotalValue();

        // 加算前の値に加算し、クランプする。
        this.SetTotalValue( pPrevious + iValue );

        // In the default unchecked context, a positive iValue large enough to wrap the int sum
        // makes the clamp yield 0, so the difference comes out negative. This branch restores 999.
        // Example: 500 plus int.MaxValue wraps negative and clamps to 0, giving a difference of
        // -500, so the total becomes 999 and 499 is returned.
        int pDifferValue = GetTotalValue() - pPrevious;
        if ( pPlus && 0 > pDifferValue )
        {
            // プラスのとき、差分がマイナスならオーバーフロー
            this.SetTotalValue( 999 );
        }
        else if ( false == pPlus && 0 < pDifferValue )
        {
            // マイナスのとき、差分がプラスならアンダーフロー
            this.SetTotalValue( 0 );
        }

        // Measured after any correction, so callers see the change that was applied, not the one
        // that was requested.
        return ( this.GetTotalValue() - pPrevious );
    }

    /// <summary>
    /// Returns the localization key for the mission's type. Any type not listed yields an empty
    /// string.
    /// </summary>
    public string GetTextID()
    {
        switch ( this.MissionType )
        {
            case MissionType.EQUAL_LESS_TIME:
                return "Mission_Text_EqualLess_Time";

            case MissionType.MAX_HP:
                return "Mission_Text_Max_HP";

            case MissionType.MAX_HP_LESS_TIME:
                return "Mission_Text_Max_HP_EqualLess_Time";

            case MissionType.EQUAL_GREATER_HP:
                return "Mission_Text_EqualGreater_HP";

            case MissionType.EQUAL_GREATER_HP_EQUAL_LESS_TIME:
                return "Mission_Text_EqualGreater_HP_EqualLess_Time";

			case MissionType.EQUAL_GREATER_TREASURE:
                return "Mission_Text_EqualGreater_Treasure";

            case MissionType.EQUAL_GREATER_TOTAL_TREASURE:
                return "Mission_Text_EqualGreater_Total_Treasure";

            case MissionType.EQUAL_GREATER_COIN:
                return "Mission_Text_EqualGreater_Coin";

            case MissionType.EQUAL_GREATER_TOTAL_COIN:
                return "Mission_Text_EqualGreater_Total_Coin";

			case MissionType.EQUAL_GREATER_PERFECT:
                return "Mission_Text_EqualGreater_Perfect";

            case MissionType.EQUAL_GREATER_PERFECT_EQUAL_LESS_TIME:
                return "Mission_Text_EqualGreater_Perfect_EqualLess_Time";

            case MissionType.EQUAL_GREATER_COMBO:
                return "Mission_Text_EqualGreater_Combo";

            case MissionType.EQUAL_GREATER_COMBO_EQUAL_LESS_TIME:
                return "Mission_Text_EqualGreater_Combo_EqualLess_Time";

            case MissionType.EQUAL_GREATER_SPECIAL:
                return "Mission_Text_EqualGreater_Special";

            case MissionType.EQUAL_GREATER_SPECIAL_EQUAL_LESS_TIME:
                return "Mission_Text_EqualGreater_Special_EqualLess_Time";

			case MissionType.EQUAL_GREATER_RANK:
                return "Mission_Text_EqualGreater_Rank";

            case MissionType.EQUAL_GREATER_RANK_EQUAL_LESS_TIME:
                return "Mission_Text_EqualGreater_Rank_EqualLess_Time";

            case MissionType.EQUAL_LESS_ROPE:
                return "Mission_Text_EqualLess_Rope";

            case MissionType.EQUAL_LESS_ROPE_EQUAL_LESS_TIME:
                return "Mission_Text_EqualLess_Rope_EqualLess_Time";

            case MissionType.NEVER_MISS:
                return "Mission_Text_Never_Miss";

            case MissionType.NEVER_MISS_EQUAL_LESS_TIME:
                return "Mission_Text_Never_Miss_EqualLess_Time";

            case MissionType.NEVER_SLIP:
                return "Mission_Text_Never_Slip";

            case MissionType.NEVER_SLIP_EQUAL_LESS_TIME:
                return "Mission_Text_Never_Slip_EqualLess_Time";

            case MissionType.NEVER_AID:
                return "Mission_Text_Never_Aid";

            case MissionType.NEVER_AID_EQUAL_LESS_TIME:
                return "Mission_Text_Never_Aid_EqualLess_Time";

            case MissionType.EQUAL_GREATER_SPECIAL_JUMP_COUNT:
                return "Mission_Text_EqualGreater_SpecialJump";

            case MissionType.EQUAL_LESS_MISS:
                return "Mission_Text_EqualLess_Miss";

            case MissionType.EQUAL_LESS_MISS_EQUAL_LESS_TIME:
                return "Mission_Text_EqualLess_Miss_EqualLess_Time";

            case MissionType.EQUAL_LESS_JUMP:
                return "Mission_Text_EqualLess_Jump";

            case MissionType.CLEAR_MAN:
                return "Mission_Text_Clear_Man";

            case MissionType.CLEAR_WOMAN:
                return "Mission_Text_Clear_Woman";

            case MissionType.CLEAR_MAN_EQUAL_LESS_TIME:
                return "Mission_Text_Clear_Man_EqualLess_Time";

            case MissionType.CLEAR_WOMAN_EQUAL_LESS_TIME:
                return "Mission_Text_Clear_Woman_EqualLess_Time";

            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Looks up the text for GetTextID's key and supplies format arguments by type. HP and rope
    /// rates are multiplied by 100, counts are printed from the float Value, time limits go through
    /// Game.FormatTime and ranks through Stages.GetRankString. Types with no argument, such as
    /// MAX_HP or NEVER_MISS, pass only the key.
    /// </summary>
    public string GetText()
    {
        string pText = this.GetTextID();
        // Both singletons are fetched before the switch, though only the rank cases use Stages.
        ST_GameStrings pGameStrings = ST_GameStrings.GetInstance();
        Stages pStages = Stages.GetInstance();

        switch ( this.MissionType )
        {
            case MissionType.EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.MAX_HP:
                return pGameStrings.GetString(pText);

            case MissionType.MAX_HP_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.EQUAL_GREATER_HP:
                // Value 0.75 is shown as 75, so the text shows a percentage while
                // MissionController checks the raw rate.
                return pGameStrings.GetString( pText, ( this.Value * 100f ).ToString() );

            case MissionType.EQUAL_GREATER_HP_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, ( this.Value * 100f ).ToString(), Game.FormatTime( this.TimeLimit ) );

			case MissionType.EQUAL_GREATER_TREASURE:
                return pGameStrings.GetString( pText, this.Value.ToString() );

			case MissionType.EQUAL_GREATER_TOTAL_TREASURE:
                return pGameStrings.GetString( pText, this.Value.ToString() );

			case MissionType.EQUAL_GREATER_COIN:
                return pGameStrings.GetString( pText, this.Value.ToString() );

			case MissionType.EQUAL_GREATER_TOTAL_COIN:
                return pGameStrings.GetString( pText, this.Value.ToString() );

			case MissionType.EQUAL_GREATER_PERFECT:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.EQUAL_GREATER_PERFECT_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, this.Value.ToString(), Game.FormatTime( this.TimeLimit ) );

            case MissionType.EQUAL_GREATER_COMBO:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.EQUAL_GREATER_COMBO_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, this.Value.ToString(), Game.FormatTime( this.TimeLimit ) );

            case MissionType.EQUAL_GREATER_SPECIAL:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.EQUAL_GREATER_SPECIAL_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, this.Value.ToString(), Game.FormatTime( this.TimeLimit ) );

			case MissionType.EQUAL_GREATER_RANK:
                return pGameStrings.GetString( pText, pStages.GetRankString( (int)this.Rank ) );

            case MissionType.EQUAL_GREATER_RANK_EQUAL_LESS_TIME:
                // Here the formatted time is the first argument and the rank the second. In the
                // other combined types the threshold comes before the time.
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ), pStages.GetRankString( (int)this.Rank ) );

            case MissionType.EQUAL_LESS_ROPE:
                // Shown as a percentage of Value, while the check allows rope damage up to 1 minus
                // Value.
                return pGameStrings.GetString( pText, ( this.Value * 100f ).ToString() );

            case MissionType.EQUAL_LESS_ROPE_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, ( this.Value * 100f ).ToString(), Game.FormatTime( this.TimeLimit ) );

            case MissionType.NEVER_MISS:
                return pGameStrings.GetString( pText );

            case MissionType.NEVER_MISS_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.NEVER_SLIP:
                return pGameStrings.GetString( pText );

            case MissionType.NEVER_SLIP_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.NEVER_AID:
                return pGameStrings.GetString( pText );

            case MissionType.NEVER_AID_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.EQUAL_GREATER_SPECIAL_JUMP_COUNT:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.EQUAL_LESS_MISS:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.EQUAL_LESS_MISS_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, this.Value.ToString(), Game.FormatTime( this.TimeLimit ) );

            case MissionType.EQUAL_LESS_JUMP:
                return pGameStrings.GetString( pText, this.Value.ToString() );

            case MissionType.CLEAR_MAN:
                return pGameStrings.GetString( pText );

            case MissionType.CLEAR_WOMAN:
                return pGameStrings.GetString( pText );

            case MissionType.CLEAR_MAN_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            case MissionType.CLEAR_WOMAN_EQUAL_LESS_TIME:
                return pGameStrings.GetString( pText, Game.FormatTime( this.TimeLimit ) );

            // Unlisted types return an empty string without a string lookup.
            default:
                return string.Empty;
        }
    }
}
