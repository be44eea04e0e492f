/*
 * Holds one playable character's inspector-set tuning and its runtime progress. The nested Status
 * turns invested points into a stat value, and Skin tracks a cosmetic's unlock state and builds
 * resource paths from the owning player ID. The Player keeps per-skill levels in a dictionary
 * keyed by skill ID. UpdateSkills reads each level's definition from the Skills singleton and
 * copies its parameter into the matching private bonus field, which the getters expose. Initialize
 * must run before a skin's paths are built, because it stamps this player's ID into each skin.
 * Lookups by ID, type or default flag scan the arrays and return the first match or null.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//--------------------
// プレイヤー
//--------------------
[Serializable]
public class Player : ST_IIdentifiable<int>
{
    //--------------------
    // クラス定義
    //--------------------
    // [Player.Status] ステータス
    [Serializable]
    public class Status
    {
        public StatusType Type;                     // 種類
        public float      DefaultValue;             // 初期値
        public int        PointMax;                 // ポイントの最大値
        public float      PointPerValue;            // ポイント当たりの値

        /// <summary>
        /// mCurrentValue is written only through SetValue, which SetPoint calls, so the value
        /// always follows the point count and is never set on its own.
        /// </summary>
        private float mCurrentValue;                // 現在値
        private int   mCurrentPoint;                // 現在のポイント

        /// <summary>
        /// 指定したポイントを値にする
        /// </summary>
        /// <param name="iPoint"></param>
        public float ToValue(int iPoint)
        {
            // Linear mapping with no clamp: DefaultValue 1, PointPerValue 0.5 and 4 points give 1
            // + 0.5 × 4 = 3.
            return DefaultValue + PointPerValue * iPoint;
        }

        /// <summary>
        /// ポイントをセット
        /// </summary>
        /// <param name="iPoint"></param>
        public void SetPoint(int iPoint)
        {
            // Points are kept within 0..PointMax, and the value is recomputed from the clamped
            // point so the two always agree.
            mCurrentPoint = Mathf.Clamp(iPoint, 0, this.PointMax);
            this.SetValue(this.ToValue(this.GetPoint()));
        }

        /// <summary>
        /// ポイントを取得
        /// </summary>
        /// <returns></returns>
        public int GetPoint()
        {
            return mCurrentPoint;
        }

        /// <summary>
        /// ポイントを加算
        /// </summary>
        /// <param name="iPoint">マイナスの場合は減算</param>
        /// <returns>加算後のポイント</returns>
        public int AddPoint(int iPoint)
        {
            // The direction is taken from the request, not the result, so the checks below can
            // catch a result that moved the wrong way.
            bool isAdd = (0 <= iPoint);
            var  prevPoint = this.GetPoint();
            this.SetPoint(prevPoint + iPoint);

            // With PointMax 10, prev 8 and iPoint 5, SetPoint(13) clamps to 10 and diff is 2.
            var diffPoint = (this.GetPoint() - prevPoint);
            if (isAdd)
            {
                // An addition can lower the point, for instance, when prevPoint + iPoint wraps
                // past int.MaxValue into a negative number that clamps to 0. In that case the
                // point is pushed to the cap instead.
                if (diffPoint < 0)
                {
                    this.SetPoint(this.PointMax);
                }
            }
            else
            {
                // Mirror case: a subtraction that wraps below int.MinValue becomes a large
                // positive number and clamps to PointMax, so it is forced to 0 instead.
                if (0 < diffPoint)
                {
                    this.SetPoint(0);
                }
            }
            // Returns the change actually applied, which can be smaller than iPoint when a bound
            // is hit, for example 2 instead of 5 in the case above.
            return (this.GetPoint() - prevPoint);
        }

        /// <summary>
        /// 値をセット
        /// </summary>
        /// <param name="iValue"></param>
        private void SetValue(float iValue)
        {
            // The value stays between the value at 0 points and the value at PointMax points.
            mCurrentValue = Mathf.Clamp(iValue, this.DefaultValue, this.ToValue(this.PointMax));
        }

        /// <summary>
        /// 値を取得
        /// </summary>
        /// <returns></returns>
        public float GetValue()
        {
            return mCurrentValue;
        }
    }

    // [Player.Skin] スキン
    [Serializable]
    public class Skin
    {
        public int  ID;                          // ID
        public bool Default;                     // デフォルトで使用されるならtrue
        public int  Price;                       // 価格

        /// <summary>
        /// Runtime state, set through SetUnlocked and SetPlayerID rather than through the public
        /// inspector fields above.
        /// </summary>
        private bool mIsUnlocked;                // 解除されているならtrue
        private int  mPlayerID;                  // プレイヤーID

        /// <summary>
        /// IDを取得
        /// </summary>
        ///<returns></returns>
        public int GetID() { return ID; }

        /// <summary>
        /// アンロック設定
        /// </summary>
        /// <param name="iIs"></param>
        public void SetUnlocked(bool iIs)
        {
            mIsUnlocked = iIs;
        }

        /// <summary>
        /// 解除されているか
        /// </summary>
        /// <returns></returns>
        public bool IsUnlocked()
        {
            return mIsUnlocked;
        }

        /// <summary>
        /// プレイヤーのIDを設定
        /// </summary>
        /// <param name="iID"></param>
        public void SetPlayerID(int iID)
        {
            mPlayerID = iID;
        }

        /// <summary>
        /// プレイヤーのIDを取得
        /// </summary>
        /// <returns></returns>
        public int GetPlayerID()
        {
            return mPlayerID;
        }

        /// <summary>
        /// リソースのパスを取得
        /// </summary>
        /// <returns></returns>
        public string GetResourcePath()
        {
            // The player ID is padded to two digits and the skin ID to three, so player 3 skin 12
            // gives Players/Player_03_012. mPlayerID stays 0 until Initialize on the owning Player
            // has run.
            return string.Format("Players/Player_{0:00}_{1:000}", this.mPlayerID, this.ID);
        }

        /// <summary>
        /// UIに表示するイメージのパスを取得
        /// </summary>
        /// <returns></returns>
        public string GetImageUIPath()
        {
            // Uses the same padding as GetResourcePath, so player 3 skin 12 gives
            // CharacterImages/UI_CharacterImage_03_012.
            return string.Format("CharacterImages/UI_CharacterImage_{0:00}_{1:000}", this.mPlayerID, this.ID);
        }
    }

    //--------------------
    // 変数
    //--------------------
    // 外部設定
    public int    ID;                                   // ID
    public Gender Gender;                               // プレイヤーの性別

    public int DefaultSkillID;                          // スキルのデフォルトID
    public int DefaultSkillLevel;                       // スキルのデフォルトレベル

    public float DistanceUpRateSecond;                  // 距離加算率2位
    public float DistanceUpRateThird;                   // 距離加算率3位

    public float RopeDamagePerSecond;                   // 綱がダメージを受ける割合(秒)
    public float RopeDamageOnMiss;                      // 綱がダメージを受ける割合(ミス)
    public float RopeReparationOnPerfect;               // 綱が修繕される量(パーフェクト)

    public int   SpecialModeCountLimit;                 // スペシャルモード発射カウント数

    public float FootGripRatePerfect;                   // 足場固定(パーフェクト)
    public float FootGripRateGood;                      // 足場固定(グッド)
    public float FootGripRateBad;                       // 足場固定(バッド)
    public float FootGripRateMiss;                      // 足場固定(ミス)

    /// <summary>
    /// Lookups by StatusType and by skin ID scan these arrays in order, so when entries repeat,
    /// only the first one is found.
    /// </summary>
    public Status[] Statuses;                           // 基本ステータス
    public Skin[]   Skins;                              // スキン

    // 内部設定
    private bool mIsUnlocked;                           // アンロックしているならtrue
    /// <summary>
    /// Initialize does not set this, so it stays null until SetCurrentSkin is called.
    /// </summary>
    private Skin mCurrentSkin;                          // 現在装備中のスキン

    /// <summary>
    /// Skill bonuses are written only by UpdateSkills and read through the getters below. Each
    /// starts at 0 and keeps its last value when no active skill targets it. Only GetCoinAreaSize
    /// substitutes a value, returning 1 while its field is 0 or below.
    /// </summary>
    private float mWindResist;                          // 風耐性
    private float mTreasureSensorRange;                 // ネスラン感知範囲
    private float mCoinAreaSize;                        // リングの取得範囲(高さ)
    private float mMonsterResist;                       // モンスター避ける確率UP(%)
    private float mAidAppearanceUp;                     // 助けてくれる確率UP(%)
    private float mRopeRecovery;                        // 綱回復力向上(秒間追加回復量)
    private float mShortStan;                           // 短時間のえチー判定回数(回)
    private float mHealthRecoveryUp;                    // 体力回復アイテムの出現確率UP

    /// <summary>
    /// Maps skill ID to level. An ID that is missing from the map reads as level 0.
    /// </summary>
    private Dictionary<int, int> mSkillLevels = new Dictionary<int, int>();
                                                        // スキルのレベル

    //--------------------
    // メソッド
    //--------------------
    /// <summary>
    /// IDの取得
    /// </summary>
    /// <returns></returns>
    public new int GetID() { return this.ID; }

    /// <summary>
    /// 風耐性の取得
    /// </summary>
    /// <returns></returns>
    public float GetWindResist() { return this.mWindResist; }

    /// <summary>
    /// ネスラン感知範囲の取得
    /// </summary>
    /// <returns></returns>
    public float GetTreasureRaderRange() { return this.mTreasureSensorRange; }

    /// <summary>
    /// リングの取得範囲(線形)の取得
    /// </summary>
    /// <returns></returns>
    public float GetCoinAreaSize() { return (0 < this.mCoinAreaSize) ? this.mCoinAreaSize : 1; }

    /// <summary>
    /// モンスターの発生率の取得
    /// </summary>
    /// <returns></returns>
    public float GetMonsterResist() { return this.mMonsterResist; }

    /// <summary>
    /// 助けてくれる確率UP(%)
    /// </summary>
    /// <returns></returns>
    public float GetAidAppearanceUp() { return this.mAidAppearanceUp; }

    /// <summary>
    /// 綱回復力向上(秒間追加回復量)
    /// </summary>
    /// <returns></returns>
    public float GetRopeRecovery() { return this.mRopeRecovery; }

    /// <summary>
    /// 短時間のえチー判定回数(回)
    /// </summary>
    /// <returns></returns>
    public float GetShorsStan() { return this.mShortStan; }

    /// <summary>
    /// 体力回復アイテムの出現確率UP
    /// </summary>
    public float GetHealthRecoveryUp() { return this.mHealthRecoveryUp; }

    /// <summary>
    /// アンロック設定
    /// </summary>
    /// <param name="iIs"></param>
    public void SetUnlocked(bool iIs)
    {
        mIsUnlocked = iIs;
    }

    /// <summary>
    /// アンロックしているか
    /// </summary>
    /// <returns></returns>
    public bool IsUnlocked()
    {
        // The ST_DebugManager unlock-all flag overrides the stored flag, so this can return true
        // while mIsUnlocked is false.
        return this.mIsUnlocked || ST_Singleton<ST_DebugManager>.GetInstance().IsUnlockAll();
    }

    /// <summary>
    /// 現在装備中のスキンを設定
    /// </summary>
    /// <param name="iSkin"></param>
    public void SetCurrentSkin(Skin iSkin)
    {
        mCurrentSkin = iSkin;
    }

    /// <summary>
    /// 現在装備中のスキンを取得
    /// </summary>
    /// <returns></returns>
    public Skin GetCurrentSkin()
    {
        return mCurrentSkin;
    }

    /// <summary>
    /// 指定したIDのスキンを取得
    /// </summary>
    /// <param name="iID"></param>
    /// <returns></returns>
    public Skin GetSkin(int iID)
    {
        // Returns the first skin whose ID matches, or null when none does.
        foreach (var skin in this.Skins)
        {
            if (skin.GetID() == iID)
            {
                return skin;
            }
        }
        return null;
    }

    /// <summary>
    /// デフォルトのスキンを取得
    /// </summary>
    /// <returns></returns>
    public Skin GetDefaultSkin()
    {
        // Returns the first skin flagged Default, or null when no skin is flagged.
        foreach (var skin in this.Skins)
        {
            if (skin.Default)
            {
                return skin;
            }
        }
        return null;
    }

    /// <summary>
    /// 全てのスキンをアンロックしているか
    /// </summary>
    /// <returns></returns>
    public bool IsUnlockedSkinAll()
    {
        // An empty Skins array counts as all unlocked and returns true.
        foreach (var skin in this.Skins)
        {
            if (skin.IsUnlocked() == false)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// 基本ステータスを取得
    /// </summary>
    /// <returns></returns>
    public Status[] GetStatuses()
    {
        // Returns the array itself, so callers that change its entries change this player's
        // statuses.
        return this.Statuses;
    }

    /// <summary>
    /// 指定したステータスを取得
    /// </summary>
    /// <param name="iType"></param>
    /// <returns></returns>
    public Status GetStatus(StatusType iType)
    {
        // Returns null for a type with no entry, so callers must check the result before use.
        foreach (var status in this.Statuses)
        {
            if (status.Type == iType)
            {
                return status;
            }
        }
        return null;
    }

    /// <summary>
    /// スキルのレベルの取得
    /// </summary>
    /// <returns></returns>
    public Dictionary<int, int> GetSkillLevels()
    {
        // The field itself is returned, so edits made by callers change this player's levels.
        return this.mSkillLevels;
    }

    /// <summary>
    /// スキルのレベルの取得
    /// </summary>
    /// <param name="iSkillID"></param>
    /// <returns></returns>
    public int GetSkillLevel(int iSkillID)
    {
        return mSkillLevels.ContainsKey(iSkillID) ? this.mSkillLevels[iSkillID] : 0;
    }

    /// <summary>
    /// スキルのレベルの設定
    /// </summary>
    /// <param name="iSkillID"></param>
    /// <param name="iLevel"></param>
    public void SetSkillLevel(int iSkillID, int iLevel)
    {
        // Adds a new entry or overwrites the existing one. The level is stored as given, with no
        // range check.
        if (this.mSkillLevels.ContainsKey(iSkillID) == false)
        {
            this.mSkillLevels.Add(iSkillID, iLevel);
        }
        else
        {
            this.mSkillLevels[iSkillID] = iLevel;
        }
    }

    /// <summary>
    /// スキルのレベルを加算
    /// </summary>
    public int AddSkillLevel(int iSkillID, int iLevel)
    {
        bool isAdd = (0 <= iLevel);
        var  prevLevel = this.GetSkillLevel(iSkillID);
        this.SetSkillLevel(iSkillID, prevLevel + iLevel);

        // With no clamp, 3 + (-5) stores -2 and diff is -5, so the check below does nothing. It
        // fires only when the sum wraps below int.MinValue and shows up as a rise.
        var diffLevel = (this.GetSkillLevel(iSkillID) - prevLevel);
        if (!isAdd)
        {
            if (0 < diffLevel)
            {
                this.SetSkillLevel(iSkillID, 0);
            }
        }
        // Returns the change applied. Unlike Status.AddPoint, additions have no upper cap.
        return (this.GetSkillLevel(iSkillID) - prevLevel);
    }

    /// <summary>
    /// Recomputes the bonus fields from mSkillLevels. Call it after levels change, because the
    /// getters see only what the last run wrote.
    /// </summary>
    public void UpdateSkills()
    {
        foreach (var skillID in this.mSkillLevels.Keys)
        {
            var skills = ST_Singleton<Skills>.GetInstance();
            var skill  = skills.GetSkill(skillID);
            // The stored level number selects that skill's level entry. A null entry, or one whose
            // Value is 0 or less, is skipped and leaves its bonus field unchanged.
            var level  = skill.GetLevel(this.mSkillLevels[skillID]);

            if (null == level)
            {
                continue;
            }
            if (0 >= level.Value)
            {
                continue;
            }
            // Each level carries one ParameterType, and its Parameter replaces the matching field
            // rather than adding to it. If two skills share a type, the one enumerated later wins.
            // Types that are not listed here are ignored.
            switch (level.ParameterType)
            {
            case ParameterType.WIND_RESIST:
                this.mWindResist = level.Parameter;
                break;
            case ParameterType.TREASURE_SENSOR:
                this.mTreasureSensorRange = level.Parameter;
                break;
            case ParameterType.COIN_AREA:
                this.mCoinAreaSize = level.Parameter;
                break;
            case ParameterType.MONSTER_RESIST:
                this.mMonsterResist = level.Parameter;
                break;
            case ParameterType.ROPE_RECOVERY:
                this.mRopeRecovery = level.Parameter;
                break;
            case ParameterType.AID_APPEARANCE_UP:
                this.mAidAppearanceUp = level.Parameter;
                break;
            case ParameterType.SHORT_STAN:
                this.mShortStan = level.Parameter;
                break;
            case ParameterType.HEALTH_RECOVERY_UP:
                this.mHealthRecoveryUp = level.Parameter;
                break;
            }
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public void Initialize()
    {
        // スキンを初期化
        foreach (var skin in this.Skins)
        {
            // Stamps this player's ID into each skin so that its resource and UI paths point at
            // this player.
            skin.SetPlayerID(this.ID);
        }
    }
}
