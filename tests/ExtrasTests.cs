using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static TestWorld;

// The debug menu, achievements, ads and tutorials, booted as the real start boots.
public class ExtrasTests
{
	// A tap on the control at that path under the root, then a few frames.
	static void Tap(Component iRoot, string iPath)
	{
		Transform aControl = iPath == "" ? iRoot.transform : iRoot.transform.Find(iPath);
		Assert.True(aControl != null, iPath + " not found");
		Assert.True(aControl.GetComponent<UIButton>().SimulatePress(), iPath + " took no press");
		EngineLoop.Run(0.1f);
	}

	const string P = "AnchorTop/PageList/Page_001/";

	static string Label(STEZ_Menu iMenu, string iPath) { return iMenu.transform.Find(iPath + "/Label").GetComponent<SpriteText>().Text; }

	// Opens the debug menu with the debug button shown over the screen of a development build.
	static Menu_Debug OpenDebugMenu()
	{
		Transform aButton = ST_DebugManager.GetInstance().transform.Find("UI_DebugButton");
		Debug.isDebugBuild = true;
		EngineLoop.Step();
		Assert.True(aButton.gameObject.activeSelf);
		Tap(aButton, "");
		Menu_Debug aMenu = null;
		Assert.True(EngineLoop.RunUntil(() => (aMenu = Menu<Menu_Debug>("Menu_Debug")) != null && aMenu.IsBoot(), 3f));
		Assert.True(ST_DebugManager.GetInstance().IsDebugMenu());
		EngineLoop.Run(0.5f);
		Assert.False(aButton.gameObject.activeSelf);
		return aMenu;
	}

	[Fact]
	public void DebugButtonOpensTheDebugMenuWhoseButtonsChangeTheGame()
	{
		Launch(Scene.TITLE);
		EngineLoop.Run(1f);
		// A plain run (not a development build) shows no debug button.
		Assert.False(ST_DebugManager.GetInstance().transform.Find("UI_DebugButton").gameObject.activeSelf);
		Menu_Debug aMenu = OpenDebugMenu();
		Coins aCoins = Coins.GetInstance();
		int aCoin = aCoins.GetPossessCount();

		// Coins: the step grows 0 -> 1 -> 2, then 2 are added and 2 taken back.
		Tap(aMenu, P + "CoinAdd/Add");
		Tap(aMenu, P + "CoinAdd/Add");
		Assert.Equal("2", Label(aMenu, P + "CoinAdd"));
		Tap(aMenu, P + "Coin/Add");
		Assert.Equal(aCoin + 2, aCoins.GetPossessCount());
		Assert.Equal((aCoin + 2).ToString(), Label(aMenu, P + "Coin"));
		Tap(aMenu, P + "Coin/Sub");
		Assert.Equal(aCoin, aCoins.GetPossessCount());

		// Status points, player, stage and the daily bonus day step by one.
		int aPoints = StatusPoints.GetInstance().GetTotalPoint();
		Tap(aMenu, P + "StatusPoints/Add");
		Assert.Equal(aPoints + 1, StatusPoints.GetInstance().GetTotalPoint());
		int aPlayer = Players.GetInstance().GetCurrent().GetID();
		Tap(aMenu, P + "CurrentPlayer/Add");
		Assert.Equal(aPlayer + 1, Players.GetInstance().GetCurrent().GetID());
		Assert.Equal(String.Format("[{0:000}]", aPlayer + 1), Label(aMenu, P + "CurrentPlayer"));
		int aStage = Stages.GetInstance().GetCurrent().ID;
		Tap(aMenu, P + "CurrentStage/Add");
		Assert.Equal(aStage + 1, Stages.GetInstance().GetCurrent().ID);
		Tap(aMenu, P + "CurrentStage/Sub");
		Assert.Equal(aStage, Stages.GetInstance().GetCurrent().ID);
		int aDay = DailyBonuses.GetInstance().GetPayableBonusIndex();
		Tap(aMenu, P + "DailyBonusDay/Add");
		Assert.Equal(aDay + 1, DailyBonuses.GetInstance().GetPayableBonusIndex());

		// Switches: unlock all opens every player, ads off, the background and the render overlay.
		Tap(aMenu, P + "UnlockAll");
		Assert.True(Array.TrueForAll(Players.GetInstance().List, iPlayer => iPlayer.IsUnlocked()));
		Assert.Equal("True", Label(aMenu, P + "UnlockAll"));
		Tap(aMenu, P + "DisableAds");
		Assert.True(Game.GetInstance().IsDisableAds());
		Tap(aMenu, P + "DebugMenuBG");
		Assert.True(aMenu.Background.enabled);
		Tap(aMenu, P + "DebugRender");
		Menu_DebugRender aRender = null;
		Assert.True(EngineLoop.RunUntil(() => (aRender = Menu<Menu_DebugRender>("Menu_DebugRender")) != null && aRender.IsBoot(), 2f));
		Input.SetTouches(new Touch { fingerId = 3, phase = TouchPhase.Began, position = new Vector2(10, 20) });
		Assert.True(EngineLoop.RunUntil(() => aRender.TouchCount.Text == "1", 2f));
		Assert.StartsWith("FingerID[3]", aRender.Touches[0].Text);
		Assert.Equal("60.00", aRender.FPSDefine.Text);
		Assert.Matches(@"^\d+\.\d\d$", aRender.FPSReal.Text);

		// Hidden, the debug button stays off after the menu closes.
		Tap(aMenu, P + "HideDebugButton");
		Tap(aMenu, "AnchorTop/Back");
		Assert.True(EngineLoop.RunUntil(() => !aMenu.IsBoot(), 2f));
		EngineLoop.Run(0.1f);
		Assert.False(ST_DebugManager.GetInstance().IsDebugMenu());
		Assert.False(ST_DebugManager.GetInstance().transform.Find("UI_DebugButton").gameObject.activeSelf);
	}

	[Fact]
	public void DebugMenuResetsTheGameAndQuits()
	{
		Launch(Scene.TITLE);
		EngineLoop.Run(1f);
		Coins.GetInstance().SetPossessCount(500);
		ST_GameData.GetInstance().Save();
		Menu_Debug aMenu = OpenDebugMenu();
		Tap(aMenu, P + "ResetGame");
		Assert.True(EngineLoop.RunUntil(() => !aMenu.IsBoot(), 2f));
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.TITLE) && !Scenes().IsChangeScene(), 20f));
		Assert.Equal(0, Coins.GetInstance().GetPossessCount());
		aMenu = OpenDebugMenu();
		Tap(aMenu, P + "QuitGame");
		Assert.True(EngineLoop.Quit);
	}

	// Straight into the climb of stage iStageID with the main tutorial done (and the in-climb hints seen), as the stage select leaves it.
	static ClimbDownManager StartStage(int iStageID, bool iIsHintsSeen = true)
	{
		Launch(Scene.CLIMB_DOWN);
		TutorialManager.GetInstance().SetFinish(TutorialPhase.START_QUESTION, true);
		TutorialManager.GetInstance().SkipMainTutorial();
		foreach (TutorialPhase aPhase in new[] { TutorialPhase.ACCIDENT, TutorialPhase.FEVER, TutorialPhase.WIND, TutorialPhase.SLIP }) { TutorialManager.GetInstance().SetFinish(aPhase, iIsHintsSeen); }
		Stages.GetInstance().GetStage(iStageID).SetFirstPlay(!iIsHintsSeen);
		Stages.GetInstance().SetCurrent(Stages.GetInstance().GetStage(iStageID));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30f));
		return ClimbDownManager.GetInstance();
	}

	[Fact]
	public void DebugMenuSwitchesWindAndPerfectJumpsAndForcesTheEnd()
	{
		ClimbDownManager aManager = StartStage(1);
		Menu_Debug aMenu = OpenDebugMenu();
		bool aWind = aManager.windController.IsEnable();
		Tap(aMenu, P + "DisableWind");
		Assert.Equal(!aWind, aManager.windController.IsEnable());
		Assert.Equal(aWind.ToString(), Label(aMenu, P + "DisableWind"));
		Tap(aMenu, P + "PerfetJumpMode");
		Assert.True(aManager.jumpController.IsDebugPerfectMode());
		Tap(aMenu, P + "ForceFinish/Goal");
		Assert.True(aManager.isGoal);

		aManager = StartStage(1);
		aMenu = OpenDebugMenu();
		Tap(aMenu, P + "ForceFinish/TimeUp");
		Assert.False(aManager.isGoal);
		Assert.True(EngineLoop.RunUntil(() => Menu<STEZ_Menu>("Menu_Result_Failed") != null && Menu<STEZ_Menu>("Menu_Result_Failed").IsBoot(), 15f));
		Assert.Equal(DamageType.TIME, aManager.GetFailed());
	}

	// Long waits in quarter-second frames.
	static void RunCoarse(float iSeconds)
	{
		float aFrame = EngineLoop.FrameSeconds;
		EngineLoop.FrameSeconds = 0.25f;
		try { EngineLoop.Run(iSeconds); }
		finally { EngineLoop.FrameSeconds = aFrame; }
	}

	// The platform game service, signed in: what a device would receive.
	class SignedInGameService : ST_IGameCenter
	{
		public readonly Dictionary<string, double> Reports = new Dictionary<string, double>();
		public bool IsLogin() { return true; }
		public bool Login() { return true; }
		public bool Logout() { return true; }
		public bool ShowAchievements() { return true; }
		public bool ReportAchievement(string iAchievementID, double iProgress) { Reports[iAchievementID] = iProgress; return true; }

		// Signs this service in as the game center's platform service (a test's own call).
		public static SignedInGameService SignIn()
		{
			SignedInGameService aService = new SignedInGameService();
			typeof(ST_GameCenter).GetField("mGameCenter", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).SetValue(ST_GameCenter.GetInstance(), aService);
			return aService;
		}
	}

	[Fact]
	public void AchievementsReportTheirProgressEveryThirtySeconds()
	{
		// No game service here: the checks run and nothing is sent or fails.
		Launch(Scene.TITLE);
		RunCoarse(31f);

		Launch(Scene.TITLE);
		SignedInGameService aService = SignedInGameService.SignIn();
		Coins.GetInstance().AddPossessCount(25000);
		Coins.GetInstance().SetGreatestCount(1000);
		Game.GetInstance().SetGreatestCombo(15);
		Stages.GetInstance().GetStage(1).SetCleared(true);
		RunCoarse(29f);
		Assert.Empty(aService.Reports);
		RunCoarse(2f);
		Assert.Equal(Achievements.GetInstance().List.Length, aService.Reports.Count);
		Assert.Equal(100.0, aService.Reports["achievement_02"]);
		Assert.Equal(0.0, aService.Reports["achievement_03"]);
		Assert.Equal(25.0, aService.Reports["achievement_08"], 3);
		Assert.Equal(20.0, aService.Reports["achievement_09"], 3);
		Assert.Equal(50.0, aService.Reports["achievement_10"], 3);
		Assert.Equal(0.0, aService.Reports["achievement_01"]);

		// After a result: the cleared stage is reported as the result is saved.
		ClimbDownManager aManager = StartStage(1);
		aService = SignedInGameService.SignIn();
		aManager.Goal();
		Menu_Result aResult = null;
		Assert.True(EngineLoop.RunUntil(() => (aResult = Menu<Menu_Result>("Menu_Result")) != null && aResult.IsBoot() && aResult.Next.activeSelf && !aResult.IsProduction(), 20f));
		EngineLoop.Run(0.5f);
		Assert.True(aResult.Next.GetComponentInChildren<UIButton>().SimulatePress());
		Menu_Result_Mission aMissions = null;
		Assert.True(EngineLoop.RunUntil(() => (aMissions = Menu<Menu_Result_Mission>("Menu_Result_Mission")) != null && aMissions.IsBoot() && aMissions.StageSelect.activeSelf, 20f));
		aService.Reports.Clear();
		Assert.True(aMissions.StageSelect.GetComponent<UIButton>().SimulatePress());
		Assert.Equal(100.0, aService.Reports["achievement_02"]);
		Assert.Equal(100.0, aService.Reports["achievement_06"]);
		Assert.Equal(Achievements.GetInstance().List.Length, aService.Reports.Count);
	}

	// Time runs out on that stage and the failed result's Home is taken; the device calls made meanwhile.
	static List<string> LeaveStageForHome(int iStageID)
	{
		ClimbDownManager aManager = StartStage(iStageID);
		aManager.AddRemainingTime(0.1f - aManager.GetRemainingTime());
		Menu_Result_Failed aFailed = null;
		Assert.True(EngineLoop.RunUntil(() => (aFailed = Menu<Menu_Result_Failed>("Menu_Result_Failed")) != null && aFailed.IsBoot() && aFailed.Home.activeSelf && !aFailed.IsProduction(), 20f));
		EngineLoop.Run(0.3f);
		AndroidJNI.Calls.Clear();
		Assert.True(aFailed.Home.GetComponent<UIButton>().SimulatePress());
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME), 20f));
		return AndroidJNI.Calls.Where(iCall => iCall.EndsWith("Banner")).ToList();
	}

	[Fact]
	public void BannerFollowsTheAdSwitchesAndLeavingLaterStagesShowsTheFullScreenAd()
	{
		// A device whose activity shows the banner.
		AndroidJNI.HasClass = iName => iName.EndsWith("/MainActivity");
		try
		{
			Launch(Scene.TITLE);
			EngineLoop.Run(0.5f);
			Assert.True(Native.GetInstance().IsInitialize());
			Assert.Contains("InitializeBanner", AndroidJNI.Calls);
			AndroidJNI.Calls.Clear();
			Game aGame = Game.GetInstance();
			aGame.SetHideAds(true);
			aGame.SetHideAds(false);
			aGame.SetDisableAds(true);
			aGame.SetHideAds(false);
			Assert.Equal(new[] { "TerminateBanner", "InitializeBanner", "TerminateBanner", "TerminateBanner" }, AndroidJNI.Calls);

			// Leaving a stage asks for the full-screen ad from stage 4 on; offline it is over at
			// once (the banner is put back as it closes) and HOME comes up.
			Assert.Empty(LeaveStageForHome(3));
			Assert.Equal(new[] { "InitializeBanner", "InitializeBanner" }, LeaveStageForHome(4));
			Assert.False(Native.GetInstance().IsFullScreenAds());
		}
		finally
		{
			AndroidJNI.HasClass = iName => false;
			AndroidJNI.Calls.Clear();
		}
	}

	#region Tutorials

	// The active control whose path ends with iSuffix (the latest found), as the host's tap finds it.
	static UIButton Control(string iSuffix)
	{
		return UnityEngine.Object.FindObjectsOfType<UIButton>().LastOrDefault(iButton => iButton.gameObject.activeInHierarchy && PathOf(iButton.transform).EndsWith(iSuffix));
	}

	// A press on that control, then a few frames; whether the control took it.
	static bool Press(string iSuffix)
	{
		UIButton aButton = null;
		Assert.True(EngineLoop.RunUntil(() => (aButton = Control(iSuffix)) != null, 5f), iSuffix + " not found");
		bool aIsTaken = aButton.SimulatePress();
		EngineLoop.Run(0.1f);
		return aIsTaken;
	}

	// Taps that control once it and its menu respond (as a player would wait for it).
	static void TapWhenReady(string iSuffix)
	{
		UIButton aButton = null;
		Assert.True(EngineLoop.RunUntil(() => (aButton = Control(iSuffix)) != null && aButton.controlIsEnabled && aButton.GetComponentInParent<STEZ_Menu>().IsEnable() && !Scenes().IsChangeScene(), 10f), iSuffix + " never responds");
		EngineLoop.Run(0.3f);
		Assert.True(aButton.SimulatePress(), iSuffix + " took no tap");
		EngineLoop.Run(0.1f);
	}

	static bool HasGuide(string iName) { return GameObject.Find("UI_Tutorial_" + iName) != null; }

	// The next tutorial message, read and closed with its OK button.
	static string NextMessage()
	{
		Dialog_Tutorial aDialog = null;
		Assert.True(EngineLoop.RunUntil(() => (aDialog = Menu<Dialog_Tutorial>("Dialog_Tutorial")) != null && aDialog.IsBoot() && aDialog.Buttons[0].gameObject.activeInHierarchy, 20f), "no tutorial message");
		EngineLoop.Run(0.2f);
		string aMessage = aDialog.Message.Text;
		Assert.True(EngineLoop.RunUntil(() => aDialog.Buttons[0].GetComponent<UIButton>().SimulatePress(), 5f));
		Assert.True(EngineLoop.RunUntil(() => !aDialog.IsBoot(), 3f));
		return aMessage;
	}

	static void AssertMessages(string iName, params int[] iIndices)
	{
		foreach (int aIndex in iIndices) { Assert.Equal(Text(string.Format("Tutorial_{0}_Message{1:000}", iName, aIndex)), NextMessage()); }
	}

	// The title's language and tutorial questions, answered.
	static void AnswerTitleQuestions(string iTutorialAnswer)
	{
		Assert.True(EngineLoop.RunUntil(() => Menu<STEZ_Menu>("Menu_Language") != null && Menu<STEZ_Menu>("Menu_Language").IsBoot(), 20f));
		EngineLoop.Run(0.5f);
		TapWhenReady("Menu_Language/AnchorCenter/OK");
		STEZ_Dialog aQuestion = null;
		Assert.True(EngineLoop.RunUntil(() => (aQuestion = Menu<STEZ_Dialog>("Dialog_Common")) != null && aQuestion.IsBoot(), 10f));
		EngineLoop.Run(0.5f);
		Assert.Equal(Text("Tutorial_Question"), aQuestion.Message.Text);
		TapWhenReady("Dialog_Common/Locator_2/" + (iTutorialAnswer == "Yes" ? "Right/Yes" : "Left/No"));
		EngineLoop.Run(0.5f);
	}

	static void PickTheMan()
	{
		TapWhenReady("Menu_Title/AnchorCenter/GameStart");
		EngineLoop.Run(1f);
		TapWhenReady("Menu_GenderPick/AnchorCenter/Man/Button");
		EngineLoop.Run(0.5f);
		TapWhenReady("Menu_GenderPick/AnchorCenter/OK");
		EngineLoop.Run(0.5f);
		TapWhenReady("Dialog_Common/Locator_2/Right/Yes");
	}

	[Fact]
	public void AcceptedTutorialGuidesTitleBriefingAndStageSelectInOrder()
	{
		Launch(Scene.TITLE);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		AnswerTitleQuestions("Yes");

		// Title: only the start button works, and a tap guide points at it.
		Assert.True(aTutorial.IsBoot());
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapLeft"), 2f));
		Assert.False(Press("Menu_Title/AnchorCenter/Credit"));
		Assert.False(Press("Menu_Title/AnchorCenter/Option"));
		TapWhenReady("Menu_Title/AnchorCenter/GameStart");
		EngineLoop.Run(1f);
		Assert.True(HasGuide("TapRight") && HasGuide("TapLeft"));
		TapWhenReady("Menu_GenderPick/AnchorCenter/Man/Button");
		Assert.False(aTutorial.IsBoot());
		Assert.True(aTutorial.IsFinish(TutorialPhase.TITLE));
		EngineLoop.Run(0.5f);
		TapWhenReady("Menu_GenderPick/AnchorCenter/OK");
		EngineLoop.Run(0.5f);
		TapWhenReady("Dialog_Common/Locator_2/Right/Yes");

		// Briefing: the home's buttons are off while it talks, then only Stage works.
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME), 20f));
		AssertMessages("Briefing1", 0, 1, 2);
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapArrowDown"), 2f));
		Assert.False(Press("Menu_Main/Top/Buttons/Costume"));
		AssertMessages("Briefing1", 3);
		Assert.False(Press("Menu_Main/Top/Store"));
		Assert.True(HasGuide("TapDown"));
		TapWhenReady("Menu_Main/Top/Buttons/Stage");
		Assert.True(aTutorial.IsFinish(TutorialPhase.BRIEFING1));

		// Stage select: the list, Back and Store are off; OK, then Start on the missions.
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.STAGE), 20f));
		AssertMessages("Stage", 0, 1, 2);
		Assert.False(Press("Menu_Stage/Top/Back"));
		TapWhenReady("Menu_Stage/Center/OK");
		AssertMessages("Stage", 3);
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapArrowRight"), 2f));
		Assert.False(Press("Menu_Stage_Mission/Top/Back"));
		AssertMessages("Stage", 4);
		TapWhenReady("Menu_Stage_Mission/Center/Start");
		Assert.True(EngineLoop.RunUntil(() => aTutorial.IsFinish(TutorialPhase.STAGE), 2f));

		// The main climb starts on the tutorial map, with its first message.
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.CLIMB_DOWN), 20f));
		Assert.Equal(Text("Tutorial_Main1_Message000"), NextMessage());
		Assert.NotNull(GameObject.Find("Map_201"));
		Assert.NotNull(TutorialManager.GetInstance().GetComponent<TutorialRespawn>());
	}

	[Fact]
	public void DeclinedTutorialIsSkipped()
	{
		Launch(Scene.TITLE);
		AnswerTitleQuestions("No");
		TutorialManager aTutorial = TutorialManager.GetInstance();
		Assert.False(aTutorial.IsBoot());
		Assert.False(aTutorial.IsEnabled());
		Assert.True(aTutorial.IsFinish(TutorialPhase.FINISH));
		Assert.False(HasGuide("TapLeft"));
		PickTheMan();
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME) && !Scenes().IsChangeScene(), 20f));
		EngineLoop.Run(3f);
		Assert.Null(Menu<Dialog_Tutorial>("Dialog_Tutorial"));
		Assert.False(aTutorial.IsBoot());
	}

	// The save the first steps leave: the man picked, tutorial accepted.
	static void PickTheManInSave()
	{
		Game.GetInstance().SetLanguageQuestion(true);
		Player aMan = Players.GetInstance().GetPlayer(Gender.MAN);
		aMan.SetUnlocked(true);
		aMan.SetSkillLevel(aMan.DefaultSkillID, aMan.DefaultSkillLevel);
		foreach (Player.Skin aSkin in aMan.Skins.Where(iSkin => iSkin.Default))
		{
			aMan.SetCurrentSkin(aSkin);
			aSkin.SetUnlocked(true);
		}
		Players.GetInstance().SetCurrent(aMan);
		Game.GetInstance().SetGenderPicked(true);
	}

	[Fact]
	public void SecondBriefingWalksTheHomeGrantsCoinsAndFinishesTheTutorial()
	{
		// As the main climb leaves it: every phase up to MAIN1 done, back to HOME in the same run.
		Launch(Scene.TITLE);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		foreach (TutorialPhase aPhase in new[] { TutorialPhase.START_QUESTION, TutorialPhase.TITLE, TutorialPhase.BRIEFING1, TutorialPhase.STAGE, TutorialPhase.MAIN1 }) { aTutorial.SetFinish(aPhase, true); }
		PickTheManInSave();
		Assert.True(EngineLoop.RunUntil(() => !Scenes().IsChangeScene(), 20f));
		Assert.True(Scenes().RequestScene(Scene.HOME, false));
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME), 20f));
		Assert.Equal(0, Coins.GetInstance().GetPossessCount());

		AssertMessages("Briefing2", 0);
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapArrowDown"), 2f));
		AssertMessages("Briefing2", 1);
		Assert.False(Press("Menu_Main/Top/Buttons/Skill"));
		TapWhenReady("Menu_Main/Top/Buttons/Status");
		AssertMessages("Briefing2", 2, 3, 4);
		TapWhenReady("Menu_Main/Top/Buttons/Skill");
		AssertMessages("Briefing2", 5, 6, 7);
		Assert.True(EngineLoop.RunUntil(() => Coins.GetInstance().GetPossessCount() == 1000, 2f));
		AssertMessages("Briefing2", 8);
		Assert.True(EngineLoop.RunUntil(() => !aTutorial.IsBoot(), 2f));
		Assert.True(aTutorial.IsFinish(TutorialPhase.FINISH));
		TapWhenReady("Menu_Main/Top/Buttons/Costume");

		// Saved: a new start keeps the coins and the finished tutorial.
		Launch(Scene.TITLE, false);
		Assert.True(TutorialManager.GetInstance().IsFinish(TutorialPhase.FINISH));
		Assert.True(TutorialManager.GetInstance().IsFinish(TutorialPhase.BRIEFING2));
		Assert.Equal(1000, Coins.GetInstance().GetPossessCount());
	}

	static bool IsReady(ClimbDownManager iManager) { return iManager.IsGameState(GameState.JUMP) && iManager.player.IsIdle() && !iManager.jumpController.IsInReset(); }

	// A finger held on the wall 2.6 below the player until the ring is half shrunk, then lifted.
	static void Jump(ClimbDownManager iManager)
	{
		Assert.True(EngineLoop.RunUntil(() => IsReady(iManager), 10f), "never ready to jump");
		Vector2 aScreen = iManager.cameraController.GetCamera().WorldToScreenPoint(iManager.player.transform.position + Vector3.down * 2.6f);
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Began));
		UI_JumpGauge aGauge = UnityEngine.Object.FindObjectOfType<UI_JumpGauge>();
		EngineLoop.RunUntil(() => aGauge.IsPlaying() && aGauge.GetRingScale() <= 0.5f, 2f);
		Input.SetTouches(new Touch(0, aScreen, TouchPhase.Ended));
		EngineLoop.Step();
		EngineLoop.RunUntil(() => !IsReady(iManager), 1f);
	}

	[Fact]
	public void MainClimbTutorialTeachesOnTheTutorialMapThenHandsOverToTheSecondBriefing()
	{
		Launch(Scene.CLIMB_DOWN);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		foreach (TutorialPhase aPhase in new[] { TutorialPhase.START_QUESTION, TutorialPhase.TITLE, TutorialPhase.BRIEFING1, TutorialPhase.STAGE }) { aTutorial.SetFinish(aPhase, true); }
		PickTheManInSave();
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != null && GameObject.Find("Map_201") != null, 30f));
		ClimbDownManager aManager = ClimbDownManager.GetInstance();

		// The rules, with the jump gauge shown three times.
		AssertMessages("Main1", 0, 1);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("UI_Tutorial_JumpGauge") != null, 2f));
		Assert.False(aManager.isPlaying);
		Assert.False(Press("Menu_ClimbDown/AnchorTC/Pause"));
		AssertMessages("Main1", 2, 3);

		// The rope does not break and a fall puts the player back on the wall.
		PlayerController aPlayer = aManager.player;
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapLong"), 2f));
		aPlayer.AddRopeDamage(aPlayer.GetRopeDamageMax() * 2f, false);
		Assert.False(aPlayer.IsRopeBreak());
		aPlayer.AddCondition(new PlayerController.Damage(aPlayer.GetDamageMax(), DamageType.HP));
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsDead(), 1f));
		Assert.True(EngineLoop.RunUntil(() => !aPlayer.IsDead() && IsReady(aManager), 5f));
		Assert.False(aManager.isGoal);

		// Three jumps (a fall counts them anew), the rope gauge, then the NG line is shown with the camera.
		Jump(aManager);
		Assert.False(HasGuide("TapLong"));
		Jump(aManager);
		// A fall after two landings puts the player back beside the first.
		Assert.True(EngineLoop.RunUntil(() => IsReady(aManager), 5f));
		float aFallY = aPlayer.transform.position.y;
		aPlayer.AddCondition(new PlayerController.Damage(aPlayer.GetDamageMax(), DamageType.HP));
		Assert.True(EngineLoop.RunUntil(() => aPlayer.IsDead(), 1f));
		Assert.True(EngineLoop.RunUntil(() => !aPlayer.IsDead() && IsReady(aManager), 5f));
		Assert.InRange(aPlayer.transform.position.y - aFallY, 2f, 3f);
		for (int i = 0; i < 3; ++i) { Jump(aManager); }
		AssertMessages("Main1", 4, 5, 6);
		Assert.True(EngineLoop.RunUntil(() => HasGuide("TapArrowRight"), 2f));
		AssertMessages("Main1", 7);
		Jump(aManager);
		AssertMessages("Main1", 8, 9, 10, 11);
		Assert.True(EngineLoop.RunUntil(() => aTutorial.GetComponent<TutorialRespawn>() == null, 3f));

		// A free descent of 30, then the closing words and the second briefing at HOME.
		float aStart = aManager.GetRemainingDistance();
		for (int i = 0; i < 20 && aStart - aManager.GetRemainingDistance() < 30f; ++i) { Jump(aManager); }
		AssertMessages("Main1", 12, 14, 15, 16, 17);
		Assert.True(EngineLoop.RunUntil(() => aTutorial.IsFinish(TutorialPhase.MAIN1), 2f));
		Assert.False(aTutorial.IsFinish(TutorialPhase.FINISH));
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME), 20f));
		AssertMessages("Briefing2", 0);
	}

	[Fact]
	public void ClimbHintsShowTheFirstTimeEachHappens()
	{
		// Stage 5 blows and slips, and its first play explains its gimmicks.
		Launch(Scene.CLIMB_DOWN);
		TutorialManager aTutorial = TutorialManager.GetInstance();
		aTutorial.SetFinish(TutorialPhase.START_QUESTION, true);
		aTutorial.SkipMainTutorial();
		Stage aStage = Stages.GetInstance().GetStage(5);
		Stages.GetInstance().SetCurrent(aStage);
		AssertMessages("Wind", 0, 1, 2, 3);
		AssertMessages("Slip", 0, 1);
		foreach (string aHelp in new[] { "UI_Gimmick_001", "UI_Gimmick_002" })
		{
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find(aHelp) != null, 5f), aHelp);
			EngineLoop.Run(0.5f);
			TapScreen();
			Assert.True(EngineLoop.RunUntil(() => GameObject.Find(aHelp) == null, 2f), aHelp);
		}
		ClimbDownManager aManager = ClimbDownManager.GetInstance();
		Assert.True(EngineLoop.RunUntil(() => aManager.isPlaying, 5f));
		Assert.False(aStage.IsFirstPlay());
		Assert.True(aTutorial.IsFinish(TutorialPhase.WIND) && aTutorial.IsFinish(TutorialPhase.SLIP));

		// The first fever stops the climb to explain it.
		aManager.jumpController.SetDebugPerfectMode(true);
		Jump(aManager);
		Assert.True(aManager.jumpController.IsSpecialMode());
		AssertMessages("Fever", 0, 1);
		Assert.True(EngineLoop.RunUntil(() => aTutorial.IsFinish(TutorialPhase.FEVER) && aManager.isPlaying, 3f));

		// Played again, the stage starts at once.
		Assert.True(Scenes().RequestScene(Scene.CLIMB_DOWN, true));
		Assert.True(EngineLoop.RunUntil(() => ClimbDownManager.GetInstance() != aManager && ClimbDownManager.GetInstance() != null && ClimbDownManager.GetInstance().isPlaying, 30f));
		Assert.Null(Menu<Dialog_Tutorial>("Dialog_Tutorial"));

		// The first accident (stage 2's rockfall, met past its traps) is explained as it strikes.
		aManager = StartStage(2);
		aTutorial = TutorialManager.GetInstance();
		aTutorial.SetFinish(TutorialPhase.ACCIDENT, false);
		HazardTests.DescendTo(aManager, 963.8f);
		Jump(aManager);
		Assert.True(EngineLoop.RunUntil(() => aManager.IsGameState(GameState.ACCIDENT), 15f));
		AssertMessages("Accident", 0, 1);
		Assert.True(EngineLoop.RunUntil(() => aTutorial.IsFinish(TutorialPhase.ACCIDENT), 3f));
	}

	#endregion
}
