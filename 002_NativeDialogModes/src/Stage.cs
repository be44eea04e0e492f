using System;
using UnityEngine;

/// <summary>
/// ステージ. 設定値（マップ、制限時間、ランク基準、ミッション、壁など）と進行状況を持つ.
/// </summary>
[Serializable]
public class Stage : ST_IIdentifiable<int>
{
	#region プロパティとフィールド

	public int			ID;
	public int			MapID;						// マップ ID（シーン Map_NNN）
	public int			LayoutID;					// マップレイアウト ID
	public int			TreasureID;					// お宝 ID
	public int			ScoreID;					// スコア配点 ID
	public int			StarCount;					// 解放に必要な星の数
	public int			ClearBonus;					// クリアボーナス（コイン）
	public float		TimeLimit;					// 制限時間（秒）

	public float		ScoreRankS;					// ランク S のスコア
	public float		ScoreRankA;					// ランク A のスコア
	public float		ScoreRankB;					// ランク B のスコア
	public float		ScoreRankC;					// ランク C のスコア
	public float		ScoreRankD;					// ランク D のスコア

	public Mission[]	Missions;					// ミッション
	public Wall[]		Walls;						// 壁の設定
	public int[]		HelpIDs;					// 初回プレイ時に表示するギミックヘルプ

	public int			WindProbability;			// 風の発生率（%）
	public float		WindMin;					// 風の最小の強さ
	public float		WindMax;					// 風の最大の強さ
	public float		WindCoolTimeMin;			// 風の最小間隔
	public float		WindCoolTimeMax;			// 風の最大間隔

	public float		RopeDamagePerSecond;		// ロープの減り（秒）

	public float		LightningDamage;			// 落雷のダメージ
	public float		LightningRange;				// 落雷の範囲
	public float		LightningCoolTimeMin;		// 落雷の最小間隔
	public float		LightningCoolTimeMax;		// 落雷の最大間隔（0 なら落雷なし）
	public float		ThunderboltCoolTimeMin;		// 雷の最小間隔
	public float		ThunderboltCoolTimeMax;		// 雷の最大間隔（0 なら雷なし）
	public float		RubbleDamage;				// 落石のダメージ
	public float		RubbleCoolTimeMin;			// 落石の最小間隔
	public float		RubbleCoolTimeMax;			// 落石の最大間隔（0 なら落石なし）

	private int			mIndex;						// リスト内の位置
	private bool		mIsUnlocked;				// 解放済みか
	private bool		mIsUnlockRequest;			// 解放演出待ちか
	private bool		mIsCleared;					// クリア済みか
	private float		mBestTime;					// 最高記録（残り時間、高いほど良い）
	private int			mBestScoreRank;				// 最高ランク（ScoreRank、0 は未取得）
	private bool		mIsFirstPlay;				// 初回プレイか

	#endregion

	#region ST_IIdentifiable<int> の実装

	/// <summary>識別子を返す.</summary>
	public int GetID()
	{
		return this.ID;
	}

	#endregion

	#region Public メソッド

	/// <summary>リスト内の位置を設定.</summary>
	public void SetIndex(int iIndex)
	{
		this.mIndex = iIndex;
	}

	/// <summary>リスト内の位置を取得.</summary>
	public int GetIndex()
	{
		return this.mIndex;
	}

	/// <summary>次のステージを取得. 最後なら null.</summary>
	public Stage GetNext()
	{
		Stage[] aStages = ST_Singleton<Stages>.GetInstance().GetStages();
		return (this.mIndex + 1 < aStages.Length) ? aStages[this.mIndex + 1] : null;
	}

	/// <summary>前のステージを取得. 最初なら null.</summary>
	public Stage GetPrevious()
	{
		Stage[] aStages = ST_Singleton<Stages>.GetInstance().GetStages();
		return (this.mIndex > 0) ? aStages[this.mIndex - 1] : null;
	}

	public void SetUnlocked(bool iIs)
	{
		this.mIsUnlocked = iIs;
	}

	public bool IsUnlocked()
	{
		return this.mIsUnlocked;
	}

	public void SetUnlockRequest(bool iIs)
	{
		this.mIsUnlockRequest = iIs;
	}

	public bool IsUnlockRequest()
	{
		return this.mIsUnlockRequest;
	}

	public void SetCleared(bool iIs)
	{
		this.mIsCleared = iIs;
	}

	public bool IsCleared()
	{
		return this.mIsCleared;
	}

	public void SetFirstPlay(bool iIs)
	{
		this.mIsFirstPlay = iIs;
	}

	public bool IsFirstPlay()
	{
		return this.mIsFirstPlay;
	}

	/// <summary>最高記録（残り時間）を設定.</summary>
	public void SetBestTime(float iTime)
	{
		this.mBestTime = Mathf.Clamp(iTime, 0.0f, Game.TIME_MAX);
	}

	/// <summary>最高記録（残り時間）を取得.</summary>
	public float GetBestTime()
	{
		return this.mBestTime;
	}

	/// <summary>
	/// 記録を更新. The record is the remaining time, so only a higher one replaces it.
	/// </summary>
	public bool TryUpdateBestTime(float iTime)
	{
		if (iTime <= this.mBestTime)
		{
			return false;
		}
		this.SetBestTime(iTime);
		return true;
	}

	/// <summary>最高ランクを設定.</summary>
	public void SetBestScoreRank(int iRank)
	{
		this.mBestScoreRank = Mathf.Clamp(iRank, (int)ScoreRank.NONE, (int)ScoreRank.E);
	}

	/// <summary>最高ランクを取得（ScoreRank の値、0 は未取得）.</summary>
	public int GetBestScoreRank()
	{
		return this.mBestScoreRank;
	}

	/// <summary>
	/// ランクを更新. A lower non-zero value is a better rank; NONE never replaces a record.
	/// </summary>
	public bool TryUpdateBestScoreRank(int iRank)
	{
		if (iRank == (int)ScoreRank.NONE)
		{
			return false;
		}
		if (this.mBestScoreRank != (int)ScoreRank.NONE && iRank >= this.mBestScoreRank)
		{
			return false;
		}
		this.SetBestScoreRank(iRank);
		return true;
	}

	/// <summary>クリアしたミッションの数（星の数）を取得.</summary>
	public int GetClearMissionCount()
	{
		int aCount = 0;
		foreach (Mission aMission in this.Missions)
		{
			if (aMission.IsCleared())
			{
				++aCount;
			}
		}
		return aCount;
	}

	/// <summary>全ミッションをクリアしたか.</summary>
	public bool IsCompleteMissions()
	{
		return this.GetClearMissionCount() == this.Missions.Length;
	}

	/// <summary>
	/// 挑戦中のミッションを取得. 枠は Game.MISSION_ACTIVE_MAX 個で、空き枠は null.
	/// Each slot holds the shown, uncleared mission whose index is that slot. A slot whose mission
	/// is cleared takes the next mission not shown yet, in list order, so calling this after a
	/// clear replaces the cleared missions.
	/// </summary>
	public Mission[] GetCurrentMissions()
	{
		Mission[] aMissions = new Mission[Game.MISSION_ACTIVE_MAX];

		foreach (Mission aMission in this.Missions)
		{
			int aSlot = aMission.GetIndex();
			if (aMission.IsUnlocked() && !aMission.IsCleared() && 0 <= aSlot && aSlot < aMissions.Length && aMissions[aSlot] == null)
			{
				aMissions[aSlot] = aMission;
			}
		}

		for (int i = 0; i < aMissions.Length; ++i)
		{
			if (aMissions[i] != null)
			{
				continue;
			}

			Mission aNext = null;
			foreach (Mission aMission in this.Missions)
			{
				if (!aMission.IsUnlocked() && !aMission.IsCleared())
				{
					aNext = aMission;
					break;
				}
			}

			// Every mission has been shown: the slot stays empty.
			if (aNext == null)
			{
				break;
			}

			aNext.SetUnlocked(true);
			aNext.SetIndex(i);
			aMissions[i] = aNext;
		}

		return aMissions;
	}

	#endregion
}
