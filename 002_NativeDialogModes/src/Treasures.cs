/*
 * A singleton loaded from XML keeps the list of all treasures and a map from ID to treasure.
 * Initialize builds the map and registers this object with the game data under "Treasure". Through
 * ST_ISaveLoad, Load and Save then read and write each treasure's accumulated count. Lookups by ID
 * depend on Initialize having run.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class Treasures : ST_XMLSingleton<Treasures>, ST_ISaveLoad
{
    #region プロパティとフィールド

    /// <summary>
    /// The map is built from List with 0 given as its invalid ID, and it is used only by
    /// GetTreasure.
    /// </summary>
    [Serializable]
    private class TreasureDictionary : ST_IdentifiableMap<int, Treasure>
    {
        public TreasureDictionary(Treasure[] iList, int iInvalidID) : base(iList, iInvalidID) { }
    }

    /// <summary>名前キー</summary>
    private const string NAME_FORMAT = "Treasure_Name_{0:000}";


    /// <summary>データ保存用キー.</summary>
    private const string KEY = "Treasure";

    /// <summary>累積コイン数キー.</summary>
    private const string KEY_ACCUMULATED = "AccumulatedCount";

    /// <summary>累積コイン数接頭子キー.</summary>
    private const string FORMAT_TREASURE_PREFIX = "Treasure_{0:000}";


    /// <summary>お宝リスト.</summary>
    public Treasure[] List;

    /// <summary>コインマップ.</summary>
    private TreasureDictionary mTreasureMap;

    #endregion

    #region ST_ISaveLoad 実装メソッド

    /// <summary>
    /// Each treasure is read from its own section, such as "Treasure_003" for ID 3, with a default
    /// of 0. The value passes through the clamping setter, so out-of-range saved values are brought
    /// back into range.
    /// </summary>
    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        foreach (Treasure lTreasure in this.GetTreasures())
        {
            string lExpandKey = string.Format(FORMAT_TREASURE_PREFIX, lTreasure.ID);
            lTreasure.SetAccumulatedCount(iGameData.GetInt(lExpandKey, KEY_ACCUMULATED, 0));
        }
    }

    /// <summary>
    /// Save uses the same section and field names as Load, so the two stay paired.
    /// </summary>
    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        foreach (Treasure lTreasure in this.GetTreasures())
        {
            string lExpandKey = string.Format(FORMAT_TREASURE_PREFIX, lTreasure.ID);
            iGameData.SetInt(lExpandKey, KEY_ACCUMULATED, lTreasure.GetAccumulatedCount());
        }
    }

    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
        // Nothing...
    }

    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
        // Nothing...
    }

    #endregion

    #region Public メソッド

    /// <summary>コインリスト取得.</summary>
    public Treasure[] GetTreasures()
    {
        return this.List;
    }

    /// <summary>コインデータ取得.</summary>
    public Treasure GetTreasure(int iID)
    {
        // An unknown ID returns null, so callers must check the result before using it.
        return (this.mTreasureMap.ContainsKey(iID)) ? this.mTreasureMap[iID] : null;
    }

    /// <summary>お宝名取得.</summary>
    public static string GetName(int iID)
    {
        // The text key pads the ID to three digits, so ID 12 looks up "Treasure_Name_012".
        return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(NAME_FORMAT, iID));
    }

    /// <summary>
    /// お宝を全解除したかどうか.
    /// </summary>
    public bool IsUnlockAllTreasure()
    {
        // A treasure counts as unlocked only when its accumulated count is above 0. An empty list
        // returns true.
        foreach (Treasure lTreasure in this.List)
        {
            if (lTreasure.GetAccumulatedCount() <= 0)
            {
                return false;
            }
        }

        return true;
    }

    #endregion

    #region 初期化

    protected override void Initialize()
    {
        this.mTreasureMap = new TreasureDictionary(this.List, 0);

        // Registration under KEY comes after the map is built, so this object is fully set up
        // before it is handed to the game data.
        ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
    }

    #endregion
}
