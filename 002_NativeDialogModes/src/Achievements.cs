/*
 * Keeps a serializable list of achievement definitions and works out the player's progress toward
 * each one as a percentage, which it reports to the game service. Update adds Time.deltaTime to
 * mSeconds and calls CheckAchievements once the total reaches CHECK_SECONDS, then resets the
 * timer. Each Achievement pairs an internal ID with the service-side ID that is actually reported.
 * Its Type selects how progress is computed, and its integer Parameter means a stage key or a
 * target count, depending on the type. Every entry whose type has a case is reported on each
 * check, whether or not its progress changed.
 */
using UnityEngine;


//	解放対象となるアチーブメント
[System.Serializable]
public class Achievement
{
	public string ID;										//	アチーブメントID
	public string GameServiceID;							//	ゲームサービスのアチーブメントID
	public AchievementType Type;							//	アチーブメントの種類
	public int Parameter;									//	アチーブメントのパラメーター

	public Achievement()
	{

	}
	/// <summary>
	/// Reports use GameServiceID, not ID, so only the service-side ID has to match the game
	/// service's configuration.
	/// </summary>
	public string GetReportID()
	{
		return GameServiceID;
	}
}

//	アチーブメント管理クラス
public class Achievements : ST_XMLSingleton<Achievements> 
{
	private const float CHECK_SECONDS = 30.0f;				//	アチーブメント達成を確認する間隔

	public Achievement[] List;								//	アチーブメントリスト
	private float mSeconds;									//	積算時間

	//	アチーブメントリストを取得
	public Achievement[] GetAchievements()
	{
		return List;
	}

	//	インデックスでアチーブメントを取得
	public Achievement GetAchievement(int iIndex)
	{
		// Negative or too-large indices return null instead of throwing.
		if(iIndex >= 0 && iIndex < List.Length)
		{
			return List[iIndex];
		}
		return null;
	}

	//	アチーブメントの達成を確認
	public void CheckAchievements()
	{
		ST_GameCenter tGameCenter = ST_GameCenter.GetInstance();
		if(tGameCenter == null){
			return;
		}

		Achievement[] tAchievements = GetAchievements();
		// Any type with no matching case below is skipped and never reported.
		foreach(Achievement tAchievement in tAchievements)
		{
			//	境界条件を確認
			switch(tAchievement.Type)
			{

			//	チュートリアルをクリアしているか
			case AchievementType.TUTORIAL_CLEAR:
			{				
				float tProgress = 0.0f;			
                TutorialManager tm = TutorialManager.GetInstance();
				// Progress is all or nothing: 100 only when the tutorial is enabled and its FINISH
				// phase is done, otherwise 0.
				if (tm.IsEnabled() && tm.IsFinish(TutorialPhase.FINISH))
				{
					tProgress = 100.0f;
				}
                tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);                
			}			
			break;

			//	指定のステージをクリアしているか
			case AchievementType.STAGE_CLEAR:
			{	
				// For this type, Parameter is the key passed to GetStage, not a target count.
				int areaId = tAchievement.Parameter;
				Stages tStages = Stages.GetInstance();
				Stage tStage = tStages.GetStage(areaId);

				float tProgress = tStage.IsCleared() ? 100.0f : 0.0f;

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	すべてランクSでのクリアになっている割合
			case AchievementType.CLEAR_ALL_RANK_S:
			{
				Stages tStages = Stages.GetInstance();

				int tAllRankSNum = 0;
				foreach(Stage tStage in tStages.GetStages())
				{
					// A best rank of exactly 1 is counted as rank S, so with 3 of 12 stages at
					// rank 1 the reported progress is 25.
					if(tStage.GetBestScoreRank() == 1)
					{
						++tAllRankSNum;
					}
				}

				float tProgress = Mathf.Clamp((float)tAllRankSNum/(float)tStages.GetStages().Length * 100.0f,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	すべてのミッションが達成されている割合
			case AchievementType.MISSION_COMPLETE_RATE:
			{
				Stages tStages = Stages.GetInstance();

				float tProgress = Mathf.Clamp((float)tStages.GetMissionClearCountAll()/(float)tStages.GetMissionCount() * 100,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	ノーダメージでクリアしているか
			case AchievementType.CLEAR_NO_DAMAGE:
			{
				float tProgress = Game.GetInstance().IsNoDamageClear() ? 100.0f : 0.0f;

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	すべてのスキルを熟成しているか割合
			case AchievementType.UNLOCK_ALL_SKILL:
			{
				Player tPlayer = Players.GetInstance().GetCurrent();

				int tUnlockedSkillNum = 0;
				// A skill counts as unlocked when its level is above zero; for example, 4 unlocked
				// out of 8 entries gives 50.
				foreach(int tLevel in tPlayer.GetSkillLevels().Values)
				{
					if(tLevel > 0)
					{
						++tUnlockedSkillNum;
					}
				}
				
				float tProgress = Mathf.Clamp((float)tUnlockedSkillNum/(float)tPlayer.GetSkillLevels().Count * 100.0f,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	過去に取得した総金貨数
			case AchievementType.COIN_TOTAL:
			{
				int tAccCoins = Coins.GetInstance().GetAccumulatedCount();

				// For the count types, Parameter is the target. For example, 2500 coins with a
				// Parameter of 10000 gives 25, while 15000 coins would give 150, which is clamped
				// to 100.
				float tProgress = Mathf.Clamp((float)tAccCoins/(float)tAchievement.Parameter * 100.0f,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	過去に一度で獲得した最大金貨数
			case AchievementType.COIN_GREATEST:
			{
				int tCoinMax = Coins.GetInstance().GetGreatestCount();

				float tProgress = Mathf.Clamp((float)tCoinMax/(float)tAchievement.Parameter * 100.0f,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			//	コンボ最大数
			case AchievementType.COMBO:
			{
				int tCombo = Game.GetInstance().GetGreatestCombo();

				float tProgress = Mathf.Clamp((float)tCombo/(float)tAchievement.Parameter * 100.0f,0.0f,100.0f);

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			case AchievementType.UNLOCK_ALL_TREASURE:
			{
				float tProgress = Treasures.GetInstance().IsUnlockAllTreasure() ? 100.0f : 0.0f;

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			case AchievementType.UNLOCK_ALL_COSTUME:
			{
				float tProgress = Players.GetInstance().IsCompleteSkin() ? 100.0f : 0.0f;

				tGameCenter.ReportAchievement(tAchievement.GetReportID(), tProgress);
			}			
			break;

			}
		}
	}

	//	初期化
	protected override void Initialize()
	{
		// Starting from zero puts the first check about CHECK_SECONDS after initialization.
		mSeconds = 0.0f;
	}

	//	更新
	private void Update()
	{
		// The triggering frame does not add its deltaTime, and the reset to zero drops any
		// overshoot, so checks run at least 30 seconds apart.
		if(mSeconds >= CHECK_SECONDS)
		{
			CheckAchievements();
			mSeconds = 0.0f;
		}
		else
		{
			mSeconds += Time.deltaTime;
		}
	}

}
