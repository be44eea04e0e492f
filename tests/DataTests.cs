/*
 * Checks that progress survives a restart. Each test starts a new run and boots the game, changes
 * progress through the shared singletons, then restarts and checks the reloaded values. `Launch`
 * boots the given scene and steps one frame. `Restart` resets the test world and launches again.
 * The daily bonus test moves the stored bonus date back one day, so the next boot counts as a new
 * day.
 */
using System.IO;
using UnityEngine;
using Xunit;

// The game's data and progress, booted as the real start boots.
public class DataTests
{
	// The boot scene as the real start loads it, one frame on.
	internal static void Launch(Scene iStartScene = Scene.TITLE)
	{
		Boot.Start(iStartScene);
		EngineLoop.Step();
	}

	// A restart: the engine goes, the save stays.
	static void Restart()
	{
		TestWorld.Reset();
		Launch();
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		TestWorld.NewRun();
		Launch();
		ST_Singleton<Coins>.GetInstance().AddPossessCount(1234);
		Players aPlayers = ST_Singleton<Players>.GetInstance();
		Player aWoman = aPlayers.GetPlayer(2);
		aWoman.SetUnlocked(true);
		aWoman.GetSkin(5).SetUnlocked(true);
		aWoman.SetCurrentSkin(aWoman.GetSkin(5));
		aPlayers.SetCurrent(aWoman);
		ST_Singleton<StatusPoints>.GetInstance().AddTotalPoint(5);
		// The points returned by `AddPoint` are passed as used points, so 5 total minus 2 used
		// leaves the 3 usable points checked after the restart.
		ST_Singleton<StatusPoints>.GetInstance().AddUsedPoint(aWoman.GetStatus(StatusType.HEALTH).AddPoint(2));
		aWoman.AddSkillLevel(3, 2);
		Stage aStage = ST_Singleton<Stages>.GetInstance().GetStage(1);
		aStage.SetCleared(true);
		aStage.TryUpdateBestTime(42.5f);
		aStage.TryUpdateBestScoreRank((int)ScoreRank.A);
		aStage.SetFirstPlay(false);
		// This mission is read back after the restart through `aStage.Missions[1]`.
		Mission aMission = aStage.GetCurrentMissions()[1];
		aMission.SetCleared(true);
		aMission.AddTotalValue(7);
		ST_Singleton<Treasures>.GetInstance().GetTreasure(1).AddAccumulatedCount(300);
		// Only what is saved here can be seen after the restart.
		ST_GameData.GetInstance().Save();

		Restart();
		Assert.Equal(1234, ST_Singleton<Coins>.GetInstance().GetPossessCount());
		// Fetched again rather than reused, so the checks read the reloaded state and
		// `Assert.Same` ties the current player to the reloaded player 2.
		aPlayers = ST_Singleton<Players>.GetInstance();
		aWoman = aPlayers.GetPlayer(2);
		Assert.Same(aWoman, aPlayers.GetCurrent());
		// Skin 6 is checked too, to show that unlocking skin 5 unlocked no other skin.
		Assert.True(aWoman.IsUnlocked() && aWoman.GetSkin(5).IsUnlocked() && !aWoman.GetSkin(6).IsUnlocked());
		Assert.Equal(5, aWoman.GetCurrentSkin().GetID());
		Assert.Equal(2, aWoman.GetStatus(StatusType.HEALTH).GetPoint());
		Assert.Equal(3, ST_Singleton<StatusPoints>.GetInstance().GetUsablePoint());
		Assert.Equal(2, aWoman.GetSkillLevel(3));
		aStage = ST_Singleton<Stages>.GetInstance().GetStage(1);
		Assert.True(aStage.IsCleared() && !aStage.IsFirstPlay());
		Assert.Equal(42.5f, aStage.GetBestTime());
		Assert.Equal((int)ScoreRank.A, aStage.GetBestScoreRank());
		Assert.Equal(1, aStage.GetClearMissionCount());
		Assert.True(aStage.Missions[1].IsCleared());
		Assert.Equal(7, aStage.Missions[1].GetTotalValue());
		Assert.Equal(300, ST_Singleton<Treasures>.GetInstance().GetTreasure(1).GetAccumulatedCount());
	}

	[Fact]
	public void OneDailyBonusADayInOrder()
	{
		TestWorld.NewRun();
		Launch();
		DailyBonuses aBonuses = ST_Singleton<DailyBonuses>.GetInstance();
		aBonuses.BootDailyBonusMenu(null);
		Assert.Same(aBonuses.GetDailyBonus(0), aBonuses.PayDailyBonus());
		int aCoins = aBonuses.GetDailyBonus(0).Count;
		// The coins equal bonus 0's count alone, so the new run started with no coins.
		Assert.Equal(aCoins, ST_Singleton<Coins>.GetInstance().GetPossessCount());

		// The next day.
		PlayerPrefs.SetString("DAILYBONUS_Date", System.DateTime.Now.AddDays(-1).ToString("yyyyMMdd"));
		// Saved before the restart so the next boot reads yesterday's date, then pays bonus 1 on
		// top of bonus 0.
		PlayerPrefs.Save();
		Restart();
		aBonuses = ST_Singleton<DailyBonuses>.GetInstance();
		aBonuses.BootDailyBonusMenu(null);
		Assert.Same(aBonuses.GetDailyBonus(1), aBonuses.PayDailyBonus());
		Assert.Equal(aCoins + aBonuses.GetDailyBonus(1).Count, ST_Singleton<Coins>.GetInstance().GetPossessCount());
	}
}
