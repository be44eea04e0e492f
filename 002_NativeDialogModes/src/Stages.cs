/*
 * Holds the stage list and saves each stage's unlock, unlock-request, clear, best-time, best-rank
 * and first-play values. It also saves each mission's clear, unlock, index and total, under
 * prefixes built from the stage ID and the mission's SaveID. For example, stage 7 is saved under
 * "Stage_007", and its mission with SaveID 2 under "Stage_007_Mission_002". Initialize builds the
 * ID map, numbers stages and missions by list position, and registers with ST_GameData under KEY.
 * Load and Save go through the same keys in the same shape, and Load finally picks the current
 * stage from the saved ID.
 */
using System;
using UnityEngine;

/// <summary>
/// ステージ一覧シングルトン. 現在のステージ、解放、クリア、記録、ミッションの進行を保存する.
/// </summary>
public class Stages : ST_XMLSingleton<Stages>, ST_ISaveLoad
{
	#region プロパティとフィールド

	/// <summary>
	/// Ties the generic ID map to Stage; Initialize builds it with 0 as the invalid ID.
	/// </summary>
	[Serializable]
	private class StageDictionary : ST_IdentifiableMap<int, Stage>
	{
		public StageDictionary(Stage[] iList, int iInvalidID) : base(iList, iInvalidID) { }
	}

	/// <summary>データ保存用キー.</summary>
	private const string KEY = "STAGE";

	/// <summary>現在のステージキー.</summary>
	private const string KEY_CURRENT = "CurrentID";

	/// <summary>ステージ接頭子キー.</summary>
	private const string FORMAT_STAGE_PREFIX = "Stage_{0:000}";

	/// <summary>ミッション接頭子キー（ステージ ID とミッションの SaveID）.</summary>
	private const string FORMAT_MISSION_PREFIX = "Stage_{0:000}_Mission_{1:000}";

	/// <summary>
	/// Field names used inside a prefix; Unlocked and Cleared serve both the stage and the mission
	/// sections.
	/// </summary>
	private const string KEY_UNLOCKED = "Unlocked";
	private const string KEY_UNLOCK_REQUEST = "UnlockRequest";
	private const string KEY_CLEARED = "Cleared";
	private const string KEY_BEST_TIME = "BestTime";
	private const string KEY_BEST_RANK = "BestScoreRank";
	private const string KEY_FIRST_PLAY = "FirstPlay";
	private const string KEY_INDEX = "Index";
	private const string KEY_TOTAL_VALUE = "TotalValue";

	/// <summary>ランク表記（ScoreRank の順）.</summary>
	private static readonly string[] RANK_STRINGS = { string.Empty, "S", "A", "B", "C", "D", "E" };

	/// <summary>ステージリスト.</summary>
	public Stage[] List;

	/// <summary>ステージマップ.</summary>
	private StageDictionary mStageMap;

	/// <summary>現在のステージ.</summary>
	private Stage mCurrent;

	#endregion

	#region ST_ISaveLoad 実装メソッド

	void ST_ISaveLoad.Load(ST_GameData iGameData)
	{
		foreach (Stage aStage in this.List)
		{
			string aPrefix = string.Format(FORMAT_STAGE_PREFIX, aStage.ID);

			// A stage that needs no stars is open from the start.
			aStage.SetUnlocked(iGameData.GetBool(aPrefix, KEY_UNLOCKED, aStage.StarCount <= 0));
			aStage.SetUnlockRequest(iGameData.GetBool(aPrefix, KEY_UNLOCK_REQUEST, false));
			aStage.SetCleared(iGameData.GetBool(aPrefix, KEY_CLEARED, false));
			aStage.SetBestTime(iGameData.GetFloat(aPrefix, KEY_BEST_TIME, 0.0f));
			aStage.SetBestScoreRank(iGameData.GetInt(aPrefix, KEY_BEST_RANK, (int)ScoreRank.NONE));
			// A stage never saved counts as not yet played.
			aStage.SetFirstPlay(iGameData.GetBool(aPrefix, KEY_FIRST_PLAY, true));

			foreach (Mission aMission in aStage.Missions)
			{
				string aMissionPrefix = string.Format(FORMAT_MISSION_PREFIX, aStage.ID, aMission.SaveID);

				aMission.SetCleared(iGameData.GetBool(aMissionPrefix, KEY_CLEARED, false));
				aMission.SetUnlocked(iGameData.GetBool(aMissionPrefix, KEY_UNLOCKED, false));
				aMission.SetIndex(iGameData.GetInt(aMissionPrefix, KEY_INDEX, 0));
				aMission.SetTotalValue(iGameData.GetInt(aMissionPrefix, KEY_TOTAL_VALUE, 0));
			}
		}

		// Falls back to the first stage when the saved ID is unknown.
		this.SetCurrent(this.GetStage(iGameData.GetInt(KEY_CURRENT, 0)));
		// With an empty List, mCurrent stays null, and Save then writes 0.
		if (this.mCurrent == null && this.List.Length > 0)
		{
			this.mCurrent = this.List[0];
		}
	}

	void ST_ISaveLoad.Save(ST_GameData iGameData)
	{
		foreach (Stage aStage in this.List)
		{
			string aPrefix = string.Format(FORMAT_STAGE_PREFIX, aStage.ID);

			iGameData.SetBool(aPrefix, KEY_UNLOCKED, aStage.IsUnlocked());
			iGameData.SetBool(aPrefix, KEY_UNLOCK_REQUEST, aStage.IsUnlockRequest());
			iGameData.SetBool(aPrefix, KEY_CLEARED, aStage.IsCleared());
			iGameData.SetFloat(aPrefix, KEY_BEST_TIME, aStage.GetBestTime());
			iGameData.SetInt(aPrefix, KEY_BEST_RANK, aStage.GetBestScoreRank());
			iGameData.SetBool(aPrefix, KEY_FIRST_PLAY, aStage.IsFirstPlay());

			foreach (Mission aMission in aStage.Missions)
			{
				string aMissionPrefix = string.Format(FORMAT_MISSION_PREFIX, aStage.ID, aMission.SaveID);

				iGameData.SetBool(aMissionPrefix, KEY_CLEARED, aMission.IsCleared());
				iGameData.SetBool(aMissionPrefix, KEY_UNLOCKED, aMission.IsUnlocked());
				iGameData.SetInt(aMissionPrefix, KEY_INDEX, aMission.GetIndex());
				iGameData.SetInt(aMissionPrefix, KEY_TOTAL_VALUE, aMission.GetTotalValue());
			}
		}

		// A null current stage is written as 0, the same value Load uses when the key is absent.
		iGameData.SetInt(KEY_CURRENT, (this.mCurrent != null) ? this.mCurrent.ID : 0);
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

	/// <summary>ステージリスト取得.</summary>
	public Stage[] GetStages()
	{
		return this.List;
	}

	/// <summary>ステージ取得. Unknown IDs give null.</summary>
	public Stage GetStage(int iID)
	{
		return this.mStageMap.Get(iID);
	}

	/// <summary>現在のステージを設定.</summary>
	public void SetCurrent(Stage iStage)
	{
		this.mCurrent = iStage;
	}

	/// <summary>現在のステージを取得.</summary>
	public Stage GetCurrent()
	{
		return this.mCurrent;
	}

	/// <summary>ランク表記を取得. "S".."E", and string.Empty for NONE or an unknown value.</summary>
	public string GetRankString(int iRank)
	{
		// Rank 1 gives "S" and 6 gives "E". Rank 0, -1 or 7 gives string.Empty.
		return (0 <= iRank && iRank < RANK_STRINGS.Length) ? RANK_STRINGS[iRank] : string.Empty;
	}

	/// <summary>全ステージでクリアしたミッションの数（星の数）.</summary>
	public int GetMissionClearCountAll()
	{
		int aCount = 0;
		foreach (Stage aStage in this.List)
		{
			aCount += aStage.GetClearMissionCount();
		}
		return aCount;
	}

	/// <summary>全ステージのミッションの数.</summary>
	public int GetMissionCount()
	{
		int aCount = 0;
		foreach (Stage aStage in this.List)
		{
			aCount += aStage.Missions.Length;
		}
		return aCount;
	}

	/// <summary>
	/// ステージ解放チェック. A locked stage whose star count is reached by the cleared missions
	/// plus the purchased stars gets an unlock request; Menu_Stage plays it and unlocks the stage.
	/// </summary>
	public void CheckStageUnlock()
	{
		// For example, 5 cleared missions plus 3 purchased stars make 8, so a locked stage with
		// StarCount 8 is flagged but one needing 9 is not.
		int aStars = this.GetMissionClearCountAll() + ST_Singleton<Game>.GetInstance().GetPurchasedStar();
		foreach (Stage aStage in this.List)
		{
			// Skipping stages already requested keeps a pending request from being raised again on
			// each check.
			if (!aStage.IsUnlocked() && !aStage.IsUnlockRequest() && aStage.StarCount <= aStars)
			{
				aStage.SetUnlockRequest(true);
			}
		}
	}

	/// <summary>全ステージをクリアしたか.</summary>
	public bool IsAllStageClear()
	{
		// An empty List returns true.
		foreach (Stage aStage in this.List)
		{
			if (!aStage.IsCleared())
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
		this.mStageMap = new StageDictionary(this.List, 0);

		for (int i = 0; i < this.List.Length; ++i)
		{
			// The index is the position in List, which StageSelectController uses to choose its
			// camera point.
			this.List[i].SetIndex(i);
			for (int j = 0; j < this.List[i].Missions.Length; ++j)
			{
				this.List[i].Missions[j].SetListIndex(j);
			}
		}

		// Until the load, the first stage is the current one.
		this.mCurrent = (this.List.Length > 0) ? this.List[0] : null;

		// Registration comes after the map is built, because Load resolves the saved current ID
		// through GetStage.
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}

	#endregion
}
