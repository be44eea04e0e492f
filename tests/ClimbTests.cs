using UnityEngine;
using Xunit;

// The climb, from a stage's start to its result.
public class ClimbTests
{
	// Boots straight into the climb with the main tutorial done (and the fever hint seen) and stage iStageID selected, as
	// Menu_Stage_Mission's Start would leave it.
	static ClimbDownManager StartStage(int iStageID)
	{
		TestWorld.NewRun();
		Boot.Start(Scene.CLIMB_DOWN);
		EngineLoop.Step();
		TutorialManager.GetInstance().SkipMainTutorial();
		TutorialManager.GetInstance().SetFinish(TutorialPhase.FEVER, true);
		Stages aStages = Stages.GetInstance();
		aStages.SetCurrent(aStages.GetStage(iStageID));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30.0f));
		return ClimbDownManager.GetInstance();
	}

	[Fact]
	public void StartAStage()
	{
		ClimbDownManager aManager = StartStage(1);
		Assert.NotNull(GameObject.FindWithTag("SpawnPoint"));
		Assert.Equal(900.0f, Object.FindObjectOfType<GimmickActiveChecker>().transform.position.y);
		WallCondition[] aWalls = Object.FindObjectsOfType<WallCondition>();
		Assert.Equal(4, aWalls.Length);
		Assert.All(aWalls, iWall => Assert.NotNull(iWall.GetRingGauge()));
		Assert.Equal(3.0f, aManager.player.jumpDistMax);
		Assert.Equal(0.0f, aManager.player.GetDamageRate());
		Assert.NotNull(aManager.rope);
		Assert.True(IsBooted("Menu_ClimbDown"));
		Assert.Single(Object.FindObjectsOfType<TreasureRader>());

		float aTime = aManager.GetRemainingTime();
		Assert.InRange(aTime, 115.0f, 120.0f);
		EngineLoop.Run(1.0f);
		Assert.InRange(aManager.GetRemainingTime(), aTime - 1.1f, aTime - 0.9f);
		PlayerController aPlayer = WaitReady(aManager);
		Assert.Equal(GameObject.FindWithTag("SpawnPoint").transform.position, aPlayer.transform.position);
	}

	// Waits for the player to stand still on the wall, ready for the next aim.
	static PlayerController WaitReady(ClimbDownManager iManager)
	{
		Assert.True(EngineLoop.RunUntil(() => iManager.IsGameState(GameState.JUMP) && iManager.player.IsIdle() && iManager.player.GetRequestState() == PlayerState.IDLE
			&& iManager.jumpController.GetJumpQueueCount() == 0 && !iManager.jumpController.IsInReset(), 10.0f));
		return iManager.player;
	}

	// Holds a finger on the wall at iDown below the player until the ring shrinks to iScale, then lets go.
	static UI_JumpGauge Aim(ClimbDownManager iManager, float iDown, float iScale)
	{
		Vector3 aTarget = iManager.player.transform.position + Vector3.down * iDown;
		Vector2 aScreen = iManager.cameraController.GetCamera().WorldToScreenPoint(aTarget);
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Began));
		UI_JumpGauge aGauge = Object.FindObjectOfType<UI_JumpGauge>();
		Assert.True(EngineLoop.RunUntil(() => aGauge.IsPlaying(), 1.0f));
		Assert.True(EngineLoop.RunUntil(() => aGauge.GetRingScale() <= iScale, 2.0f));
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Ended));
		EngineLoop.Step();
		return aGauge;
	}

	[Fact]
	public void AimAndJump()
	{
		ClimbDownManager aManager = StartStage(1);
		PlayerController aPlayer = WaitReady(aManager);
		Vector3 aStart = aPlayer.transform.position;
		aPlayer.SetRopeDamage(2.0f);

		Aim(aManager, 1.5f, 0.5f);
		Assert.Equal(1, aManager.GetComboCount());
		Assert.True(aManager.jumpController.GetSpecialModeRate() > 0.0f);
		Assert.True(aPlayer.GetRopeDamageRate() < 0.2f);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.JUMP, 1.0f));
		aPlayer = WaitReady(aManager);
		Assert.InRange(aPlayer.transform.position.y, aStart.y - 2.0f, aStart.y - 1.0f);
	}

	[Fact]
	public void TheReleaseIsJudgedFromTheRingScale()
	{
		ClimbDownManager aManager = StartStage(1);
		PlayerController aPlayer = WaitReady(aManager);
		float aRope = aPlayer.GetRopeDamageRate();
		// Ring gauge 1: PERFECT 0.44-0.56, GOOD 0.3-0.7, BAD 0.1-0.9, MISS outside.
		Aim(aManager, 1.0f, 0.05f);
		Assert.Equal(1, aManager.GetGaugeAreaCount(RingGaugeArea.MISS));
		Assert.InRange(aPlayer.GetRopeDamageRate() - aRope, 0.09f, 0.11f);
		WaitReady(aManager);
		Aim(aManager, 1.0f, 0.25f);
		Assert.Equal(1, aManager.GetGaugeAreaCount(RingGaugeArea.BAD));
		WaitReady(aManager);
		Aim(aManager, 1.0f, 0.5f);
		Assert.Equal(1, aManager.GetComboCount());
		WaitReady(aManager);
		Aim(aManager, 1.0f, 0.65f);
		Assert.Equal(1, aManager.GetGaugeAreaCount(RingGaugeArea.GOOD));
		Assert.Equal(0, aManager.GetComboCount());
		Assert.Equal(1, aManager.GetGaugeAreaCount(RingGaugeArea.PERFECT));
	}

	// Presses the active control of that name in the booted menu, as EZ GUI would after its raycast.
	static void Press(string iMenu, string iButton)
	{
		STEZ_Menu aMenu = ST_UIManager.GetInstance().GetMenu<STEZ_Menu>(iMenu, false);
		UIButton aFound = null;
		foreach (UIButton aButton in aMenu.GetComponentsInChildren<UIButton>())
		{
			if (aButton.name == iButton) { aFound = aButton; }
		}
		Assert.NotNull(aFound);
		aFound.SimulatePress();
		EngineLoop.Step();
	}

	static bool IsBooted(string iMenu)
	{
		STEZ_Menu aMenu = ST_UIManager.GetInstance().GetMenu<STEZ_Menu>(iMenu, false);
		return aMenu != null && aMenu.IsBoot() && aMenu.gameObject.activeInHierarchy;
	}

	// PERFECT jumps straight down the middle take the player from the spawn point through the coins and treasure into the goal area:
	// 2.5 below while the guide is small, 3.2 once two PERFECTs have grown it, iStep apart once past iSlowFrom.
	static void PlayToGoal(ClimbDownManager iManager, float iSlowFrom = 0.0f, float iStep = 3.2f)
	{
		for (int i = 0; i < 60 && !iManager.isGoal; ++i)
		{
			float aDown = iManager.jumpController.GetAreaIndex() < 2 ? 2.5f : iManager.player.transform.position.y < iSlowFrom ? iStep : 3.2f;
			HazardTests.JumpDown(iManager, aDown);
			Assert.True(EngineLoop.RunUntil(() => iManager.isGoal || iManager.player.GetCurrentState() != PlayerState.JUMP, 5.0f));
		}
		Assert.True(EngineLoop.RunUntil(() => iManager.isGoal, 5.0f));
	}

	// Stage 1 played to its goal by chained PERFECTs: the chain fills the fever gauge on the way (the combo table's special values
	// per PERFECT reach 100 within the stage) and fever's jumps are counted; the coins and the three treasure boxes below are taken.
	[Fact]
	public void GoalShowsTheResultsThenSavesThem()
	{
		ClimbDownManager aManager = StartStage(1);
		Stage aStage = Stages.GetInstance().GetCurrent();
		PlayToGoal(aManager, 921.0f, 2.0f);
		int aPerfects = aManager.GetGaugeAreaCount(RingGaugeArea.PERFECT);
		Assert.Equal(aManager.player.GetJumpCount(), aPerfects);
		Assert.True(aManager.jumpController.GetSpecialModeCount() >= 1);
		Assert.True(aManager.player.GetJumpCountSpecial() >= Players.GetInstance().GetCurrent().SpecialModeCountLimit);
		Assert.Equal(1000, aManager.GetCoinCount());
		Assert.Equal(3, aManager.GetTreasureCount());
		Assert.True(aManager.GetTimeRecord() > 60.0f);
		Assert.Equal(aManager.GetTimeRecord(), aStage.GetBestTime());
		Assert.True(aManager.IsNewTimeRecord());

		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Result"), 10.0f));
		Menu_Result aResult = ST_UIManager.GetInstance().GetMenu<Menu_Result>("Menu_Result", false);
		// The count-up runs with the buttons hidden, then shows Next and the share button (no replay off a device).
		Assert.True(EngineLoop.RunUntil(() => aResult.IsProduction(), 1.0f));
		Assert.False(aResult.Next.activeInHierarchy || aResult.FacebookFeed.activeInHierarchy || aResult.Movie.activeInHierarchy);
		Assert.True(EngineLoop.RunUntil(() => aResult.Next.activeSelf && !aResult.IsProduction(), 10.0f));
		Assert.True(aResult.FacebookFeed.activeInHierarchy);
		Assert.False(aResult.Movie.activeInHierarchy);
		// Sharing asks for a Facebook login first; not signed in, it ends and the result goes on.
		Press("Menu_Result", "FeedScore");
		Assert.False(ST_Singleton<FacebookManager>.GetInstance().IsConnected());
		UI_ScoreJump aPerfect = aResult.PerfectLocator.GetComponentInChildren<UI_ScoreJump>();
		Assert.Equal(aPerfects, (int)typeof(UI_ScoreJump).GetField("mTotal", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(aPerfect));
		Assert.Equal("UI_Production_Rank" + Stages.GetInstance().GetRankString(aManager.GetRank()), aResult.RankLocator.GetChild(0).name);

		int aPoints = StatusPoints.GetInstance().GetTotalPoint();
		Press("Menu_Result", "Next");
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Result_Mission"), 5.0f));
		Menu_Result_Mission aMissions = ST_UIManager.GetInstance().GetMenu<Menu_Result_Mission>("Menu_Result_Mission", false);
		Assert.True(EngineLoop.RunUntil(() => aMissions.StageSelect.activeSelf, 30.0f));
		// All five missions, the last two swapped in and met on the same run: time, coin bags, no miss, rank B, a treasure.
		Assert.True(aStage.IsCompleteMissions());
		Assert.Equal(aPoints + aStage.GetClearMissionCount(), StatusPoints.GetInstance().GetTotalPoint());

		int aCoins = Coins.GetInstance().GetPossessCount();
		Treasure aTreasure = Treasures.GetInstance().GetTreasure(aStage.TreasureID);
		Press("Menu_Result_Mission", "StageSelect");
		Assert.Equal(aCoins + aStage.ClearBonus + aManager.GetCoinCount() + 3 * aTreasure.Price, Coins.GetInstance().GetPossessCount());
		Assert.Equal(3, aTreasure.GetAccumulatedCount());
		Assert.True(aStage.IsCleared());
		Assert.True(EngineLoop.RunUntil(() => ST_SceneManager.GetInstance().IsCurrentScene(Scene.STAGE), 10.0f));

		// What was saved comes back from the save file.
		int aSaved = Coins.GetInstance().GetPossessCount();
		float aBest = aStage.GetBestTime();
		Coins.GetInstance().SetPossessCount(0);
		aStage.SetCleared(false);
		ST_GameData.GetInstance().Load();
		Assert.Equal(aSaved, Coins.GetInstance().GetPossessCount());
		Assert.True(Stages.GetInstance().GetStage(1).IsCleared());
		Assert.Equal(aBest, Stages.GetInstance().GetStage(1).GetBestTime());
		Assert.Equal(5, Stages.GetInstance().GetStage(1).GetClearMissionCount());
		Assert.True(Stages.GetInstance().GetStage(2).IsUnlockRequest());
	}

	// The failed result lists its buttons once its production is over.
	static Menu_Result_Failed WaitFailedResult(ClimbDownManager iManager, DamageType iReason)
	{
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Result_Failed"), 15.0f));
		Assert.False(iManager.isPlaying);
		Assert.Equal(iReason, iManager.GetFailed());
		Menu_Result_Failed aFailed = ST_UIManager.GetInstance().GetMenu<Menu_Result_Failed>("Menu_Result_Failed", false);
		Assert.True(EngineLoop.RunUntil(() => aFailed.Retry.activeSelf && aFailed.StageSelect.activeSelf && aFailed.Home.activeSelf && !aFailed.IsProduction(), 10.0f));
		Assert.False(aFailed.Movie.activeInHierarchy);
		return aFailed;
	}

	[Fact]
	public void TheRopeWearsWithTimeAndBreaks()
	{
		ClimbDownManager aManager = StartStage(1);
		PlayerController aPlayer = WaitReady(aManager);
		float aWear = aPlayer.GetRopeDamageRate();
		EngineLoop.Run(1.0f);
		// (stage 0.05 + player 0.05) per second against a toughness of 10.
		Assert.InRange(aPlayer.GetRopeDamageRate() - aWear, 0.009f, 0.011f);

		aPlayer.SetRopeDamage(aPlayer.GetRopeDamageMax() - 0.05f);
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsRopeBreak(), 1.0f));
		Assert.True(EngineLoop.RunUntil(() => aPlayer.GetCurrentState() == PlayerState.DEAD, 3.0f));
		WaitFailedResult(aManager, DamageType.ROPE);
	}

	[Fact]
	public void DamageToFullHealthFailsWithHP()
	{
		ClimbDownManager aManager = StartStage(1);
		PlayerController aPlayer = WaitReady(aManager);
		aPlayer.AddCondition(new PlayerController.Damage(aPlayer.GetDamageMax() * 0.5f, DamageType.HP));
		EngineLoop.Step();
		Assert.Equal(0.5f, aPlayer.GetDamageRate(), 3);
		Assert.False(aPlayer.IsDead());
		aPlayer.AddCondition(new PlayerController.Damage(aPlayer.GetDamageMax() * 0.5f, DamageType.HP));
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsDead(), 1.0f));
		WaitFailedResult(aManager, DamageType.HP);
	}

	// A jump that leaves the 20-wide wall's side lands on the map chip's dead area beside it, which kills at once (NG).
	[Fact]
	public void AJumpOffTheWallsSideDiesOnTheDeadArea()
	{
		ClimbDownManager aManager = StartStage(1);
		HazardTests.DescendTo(aManager, 990.0f, 8.5f, 8.5f);
		HazardTests.JumpDown(aManager, 1.5f, 2.5f);
		Assert.True(EngineLoop.RunUntil(() => aManager.player.IsDead(), 5.0f));
		Assert.True(aManager.player.transform.position.x > 10.0f);
		WaitFailedResult(aManager, DamageType.NG);
	}

	[Fact]
	public void TimeUpFailsAndHomeSavesTheCoins()
	{
		ClimbDownManager aManager = StartStage(1);
		HazardTests.DescendTo(aManager, 919.0f, 0.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetCoinCount() == 200, 3.0f));
		aManager.AddRemainingTime(1.0f - aManager.GetRemainingTime());
		Assert.True(EngineLoop.RunUntil(() => !aManager.isPlaying, 2.0f));
		Assert.Equal(0.0f, aManager.GetRemainingTime());
		Menu_Result_Failed aFailed = WaitFailedResult(aManager, DamageType.TIME);

		int aCoins = Coins.GetInstance().GetPossessCount();
		Press("Menu_Result_Failed", "Home");
		Assert.Equal(aCoins + 200, Coins.GetInstance().GetPossessCount());
		Assert.False(Stages.GetInstance().GetCurrent().IsCleared());
		Assert.True(EngineLoop.RunUntil(() => ST_SceneManager.GetInstance().IsCurrentScene(Scene.HOME), 10.0f));
	}

	[Fact]
	public void ACoinATreasureAndAnAidAreCollectedOnce()
	{
		ClimbDownManager aManager = StartStage(1);
		PlayerController aPlayer = WaitReady(aManager);
		Assert.NotNull(Object.FindObjectOfType<AidObject>());
		aPlayer.AddCondition(new PlayerController.Damage(aPlayer.GetDamageMax() * 0.5f, DamageType.HP));
		HazardTests.DescendTo(aManager, 985.0f, 0.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetAidCount() == 1, 3.0f));
		WaitReady(aManager);
		Assert.Equal(1, aManager.GetAidCount());
		Assert.True(aPlayer.GetDamageRate() < 0.5f);
		Assert.Null(Object.FindObjectOfType<AidObject>());

		// The first coin bag (200) and, just below, the first treasure box, each landed by.
		HazardTests.DescendTo(aManager, 919.0f, 0.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetCoinCount() == 200, 3.0f));
		WaitReady(aManager);
		Assert.Equal(200, aManager.GetCoinCount());
		Assert.Equal(4, Object.FindObjectsOfType<Coin>().Length);
		HazardTests.DescendTo(aManager, 917.0f, 0.0f, 0.0f);
		Assert.True(EngineLoop.RunUntil(() => aManager.GetTreasureCount() == 1, 3.0f));
		WaitReady(aManager);
		Assert.Equal(1, aManager.GetTreasureCount());
		Assert.Equal(200, aManager.GetCoinCount());
		Assert.Equal(1, aManager.GetAidCount());
	}

	[Fact]
	public void PauseStopsTheClockAndRestartOrQuitAsk()
	{
		ClimbDownManager aManager = StartStage(1);
		WaitReady(aManager);
		Press("Menu_ClimbDown", "Pause");
		Assert.True(aManager.isPause);
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Pause"), 2.0f));
		Menu_Pause aPause = ST_UIManager.GetInstance().GetMenu<Menu_Pause>("Menu_Pause", false);
		Assert.True(EngineLoop.RunUntil(() => aPause.MissionsLocator.GetComponentInChildren<UI_Missions>() != null, 2.0f));
		float aTime = aManager.GetRemainingTime();
		EngineLoop.Run(1.0f);
		Assert.Equal(aTime, aManager.GetRemainingTime());

		Press("Menu_Pause", "Resume");
		Assert.True(EngineLoop.RunUntil(() => !aManager.isPause, 2.0f));
		EngineLoop.Run(1.0f);
		Assert.True(aManager.GetRemainingTime() < aTime - 0.5f);

		// Restart asks, then plays the stage again from its start.
		Press("Menu_ClimbDown", "Pause");
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Pause"), 2.0f));
		EngineLoop.Run(0.5f);
		Press("Menu_Pause", "Restart");
		Assert.True(EngineLoop.RunUntil(() => ST_UIManager.GetInstance().IsBootCommonDialog(), 2.0f));
		EngineLoop.Run(0.5f);
		Press("Dialog_Common", "Yes");
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != aManager && ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30.0f));
		aManager = ClimbDownManager.GetInstance();
		Assert.InRange(aManager.GetRemainingTime(), 110.0f, 120.0f);

		// Quit asks, then goes back to the stage select.
		WaitReady(aManager);
		Press("Menu_ClimbDown", "Pause");
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Pause"), 2.0f));
		EngineLoop.Run(0.5f);
		Press("Menu_Pause", "Quit");
		Assert.True(EngineLoop.RunUntil(() => ST_UIManager.GetInstance().IsBootCommonDialog(), 2.0f));
		EngineLoop.Run(0.5f);
		Press("Dialog_Common", "Yes");
		Assert.True(EngineLoop.RunUntil(() => ST_SceneManager.GetInstance().IsCurrentScene(Scene.STAGE), 10.0f));
	}

	// Plays the stage set current from the stage select as a careful climber plays it for its missions: down the free lane past the
	// hazards, then down the middle through the coin bags and treasure, every jump a PERFECT; then its results, saved on the way back.
	static Stage PlayForTheMissions(int iStageID)
	{
		ClimbDownManager aLast = ClimbDownManager.GetInstance();
		Stages.GetInstance().SetCurrent(Stages.GetInstance().GetStage(iStageID));
		Assert.True(ST_SceneManager.GetInstance().RequestScene(Scene.CLIMB_DOWN, true));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance() != aLast && ClimbDownManager.GetInstance().isPlaying, 30.0f));
		ClimbDownManager aManager = ClimbDownManager.GetInstance();
		HazardTests.DescendTo(aManager, 921.0f);
		PlayToGoal(aManager, 921.0f, 2.0f);
		Menu_Result aResult = null;
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Result") && (aResult = ST_UIManager.GetInstance().GetMenu<Menu_Result>("Menu_Result", false)).Next.activeSelf && !aResult.IsProduction(), 20.0f));
		Press("Menu_Result", "Next");
		Assert.True(EngineLoop.RunUntil(() => IsBooted("Menu_Result_Mission") && ST_UIManager.GetInstance().GetMenu<Menu_Result_Mission>("Menu_Result_Mission", false).StageSelect.activeSelf, 40.0f));
		// The missions met are replaced in their slots by the next ones; one not met stays where it was.
		UI_Missions aMissions = ST_UIManager.GetInstance().GetMenu<Menu_Result_Mission>("Menu_Result_Mission", false).GetComponentInChildren<UI_Missions>();
		Mission[] aCurrent = Stages.GetInstance().GetStage(iStageID).GetCurrentMissions();
		for (int i = 0; i < aCurrent.Length; ++i) { Assert.Same(aCurrent[i], aMissions.MissionUIs[i].GetMission()); }
		Press("Menu_Result_Mission", "StageSelect");
		Assert.True(EngineLoop.RunUntil(() => ST_SceneManager.GetInstance().IsCurrentScene(Scene.STAGE) && !ST_SceneManager.GetInstance().IsChangeScene(), 20.0f));
		return Stages.GetInstance().GetStage(iStageID);
	}

	// Each mission of stages 2-5 is met by play, one run each (stage 4 once with each player; the woman is bought at the costume
	// menu, see HomeTests): the coin bags, treasure boxes, PERFECTs, combos, fever and time the missions name are all in a run, its
	// hazards can be passed unhurt and the slip and aid left alone. The stars of stages 2-4 alone then unlock stage 5.
	[Fact]
	public void EveryMissionOfStages2To5IsMetByPlay()
	{
		StartStage(1);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		foreach (TutorialPhase aPhase in new[] { TutorialPhase.ACCIDENT, TutorialPhase.WIND, TutorialPhase.SLIP }) { aTutorial.SetFinish(aPhase, true); }
		foreach (Stage aStage in Stages.GetInstance().GetStages()) { aStage.SetFirstPlay(false); }
		foreach (int aStageID in new[] { 2, 3, 4 })
		{
			Assert.True(PlayForTheMissions(aStageID).GetClearMissionCount() >= 4, "stage " + aStageID);
		}
		Player aWoman = Players.GetInstance().GetPlayer(Gender.WOMAN);
		Assert.True(Coins.GetInstance().GetPossessCount() >= aWoman.GetDefaultSkin().Price);
		aWoman.SetUnlocked(true);
		aWoman.GetDefaultSkin().SetUnlocked(true);
		Players.GetInstance().SetCurrent(aWoman);
		PlayForTheMissions(4);
		foreach (int aStageID in new[] { 2, 3, 4 })
		{
			Assert.True(Stages.GetInstance().GetStage(aStageID).IsCompleteMissions(), "stage " + aStageID);
		}
		Assert.True(Stages.GetInstance().GetStage(5).IsUnlockRequest());
		// Stage 5's lightning strikes at random near the climber, who does not dodge it, so its run is played on a sequence whose
		// strikes miss.
		Random.seed = 9;
		Assert.True(PlayForTheMissions(5).IsCompleteMissions());
	}

}
