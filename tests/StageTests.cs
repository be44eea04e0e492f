using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestWorld;

// The stage select and its mission view, booted as the real start boots.
public class StageTests
{
	// The save a player has after the tutorial, the man picked; iSetUp changes the progress;
	// then the game is started again straight into the stage select.
	static Menu_Stage StartStage(Action iSetUp = null, Action iBooted = null)
	{
		Launch(Scene.TITLE, true);
		TutorialManager aTutorial = ST_Singleton<TutorialManager>.GetInstance();
		aTutorial.SetFinish(TutorialPhase.START_QUESTION, true);
		aTutorial.SkipMainTutorial();
		ST_Singleton<Game>.GetInstance().SetLanguageQuestion(true);
		Player aMan = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.MAN);
		aMan.SetUnlocked(true);
		ST_Singleton<Players>.GetInstance().SetCurrent(aMan);
		ST_Singleton<Game>.GetInstance().SetGenderPicked(true);
		if (iSetUp != null) { iSetUp(); }
		ST_Singleton<ST_GameData>.GetInstance().Save();
		return EnterStage(iBooted);
	}

	// A new run on the last save, straight into the stage select (today's bonus taken first).
	static Menu_Stage EnterStage(Action iBooted = null)
	{
		Launch(Scene.STAGE, false, iBooted);
		Menu_Stage aStage = null;
		STEZ_Menu aBonus = null;
		Assert.True(EngineLoop.RunUntil(() => ((aStage = Menu<Menu_Stage>("Menu_Stage")) != null && aStage.IsBoot()) || ((aBonus = Menu<STEZ_Menu>("Menu_DailyBonus")) != null && aBonus.IsBoot()) || IsOnScreen("UI_Production_StageComplete"), 20f));
		if (aBonus != null)
		{
			// the first visit of the day: the bonus is paid first
			Answer("OK");
			Assert.True(EngineLoop.RunUntil(() => (aStage = Menu<Menu_Stage>("Menu_Stage")) != null && aStage.IsBoot(), 5f));
		}
		EngineLoop.Run(0.5f);
		return aStage;
	}

	static bool IsOnScreen(string iName) { return Object.FindObjectsOfType<Transform>().Any(iObject => iObject.name == iName && iObject.gameObject.activeInHierarchy); }

	// A tap on the active control whose path under the menu ends with iPath, then a few frames.
	static void Tap(STEZ_Menu iMenu, string iPath)
	{
		UIButton aControl = iMenu.GetComponentsInChildren<UIButton>().LastOrDefault(iButton => iButton.gameObject.activeInHierarchy && PathOf(iButton.transform).EndsWith("/" + iPath));
		Assert.True(aControl != null, iPath + " not found");
		aControl.SimulatePress();
		EngineLoop.Run(0.1f);
	}

	// The common dialog now open: its message, answered with the given button.
	static string Answer(string iButton)
	{
		STEZ_Dialog aDialog = null;
		Assert.True(EngineLoop.RunUntil(() => (aDialog = Menu<STEZ_Dialog>("Dialog_Common")) != null && aDialog.IsBoot(), 10f));
		EngineLoop.Run(0.3f);
		string aMessage = aDialog.Message.Text;
		Tap(aDialog, iButton);
		EngineLoop.RunUntil(() => !aDialog.IsBoot(), 5f);
		EngineLoop.Run(0.2f);
		return aMessage;
	}

	static UI_Stage Card(Menu_Stage iMenu, int iPage) { return iMenu.StageList.GetItem(iPage).GetComponent<UI_Stage>(); }

	// A finger drag across the list, released at the end: one page to the right when iLeft.
	static void Swipe(bool iLeft)
	{
		float aX = iLeft ? 400 : 80;
		Input.SetTouches(new Touch(0, new Vector2(aX, 400), TouchPhase.Began));
		EngineLoop.Step();
		for (int i = 0; i < 6; ++i)
		{
			aX += iLeft ? -40 : 40;
			Input.SetTouches(new Touch(0, new Vector2(aX, 400), TouchPhase.Moved));
			EngineLoop.Step();
		}
		Input.SetTouches(new Touch(0, new Vector2(aX, 400), TouchPhase.Ended));
		EngineLoop.Run(1.0f);
	}

	[Fact]
	public void StageListPagesThroughTheStagesAndBackGoesHome()
	{
		Menu_Stage aMenu = StartStage(() =>
		{
			Stage aFirst = ST_Singleton<Stages>.GetInstance().GetStage(1);
			aFirst.Missions[0].SetCleared(true);
			aFirst.SetBestTime(75.2f);
			aFirst.SetBestScoreRank((int)ScoreRank.A);
		});
		Assert.Equal(0, aMenu.StageList.GetCurrentPage());
		UI_Stage aCard = Card(aMenu, 0);
		Assert.True(aCard.UnlockedGroup.activeSelf);
		Assert.Equal("01", Shown(aCard.CurrentStars));
		Assert.Equal("~05", Shown(aCard.MaxStars));
		Assert.Equal("01_16", Shown(aCard.BestTime));
		Assert.Equal("UI_Production_RankA", aCard.RankLocator.GetChild(0).name);
		Assert.True(aMenu.OKButton.activeSelf);
		StageSelectController aMap = ST_Singleton<StageSelectController>.GetInstance();
		Assert.True(aMap.SelectCamera.gameObject.activeInHierarchy);
		Assert.Equal(aMap.Points[0].position, aMap.SelectCamera.transform.position);

		Swipe(true);
		Assert.Equal(1, aMenu.StageList.GetCurrentPage());
		UI_Stage aLocked = Card(aMenu, 1);
		Assert.True(aLocked.LockedGroup.activeSelf);
		Assert.Equal(Text("Stage_Unlock_Condition", 2), aLocked.Message.Text);
		Assert.False(aMenu.OKButton.activeSelf);
		Assert.Equal(aMap.Points[1].position, aMap.SelectCamera.transform.position);

		Swipe(false);
		Assert.Equal(0, aMenu.StageList.GetCurrentPage());
		Assert.True(aMenu.OKButton.activeSelf);

		Tap(aMenu, "Back");
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME) && !Scenes().IsChangeScene(), 20f));
	}

	// Waits for a game-server request sent through the game's ServerManager.
	static T Send<T>(T iAPI) where T : ServerAPI
	{
		ST_Singleton<ServerManager>.GetInstance().Request(iAPI);
		Assert.True(EngineLoop.RunUntil(() => iAPI.IsDone(), 10f));
		return iAPI;
	}

	[Fact]
	public void CardShowsTheStagesWorldStatsFromTheServer()
	{
		// The first run signs up with the server and reports two climbs of stage 1, one made, one failed;
		// the next run (a new process with its own server stand-in) signs up no more and shows them.
		string aUUID = null;
		Menu_Stage aMenu = StartStage(() =>
		{
			Game aGame = ST_Singleton<Game>.GetInstance();
			Assert.True(EngineLoop.RunUntil(() => aGame.GetUUID() != "0", 10f));
			aUUID = aGame.GetUUID();
			Send(new ServerAPIs.UploadStageInfo(aGame.GetUUID(), aGame.GetAccessToken(), 1, 1, 0));
			Send(new ServerAPIs.UploadStageInfo(aGame.GetUUID(), aGame.GetAccessToken(), 1, 0, 1));
		});
		UI_Stage aCard = Card(aMenu, 0);
		Assert.True(EngineLoop.RunUntil(() => aCard.Value_003.Text.EndsWith("%"), 10f));
		Game aNow = ST_Singleton<Game>.GetInstance();
		Assert.Equal(aUUID, aNow.GetUUID());
		StageInfo aInfo = Send(new ServerAPIs.GetStageInfo(aNow.GetUUID(), aNow.GetAccessToken(), 1)).GetInfo();
		int aAttempts = aInfo.WorldSucceedCount + aInfo.WorldFailureCount;
		Assert.True(aAttempts >= 2 && aInfo.WorldFailureCount >= 1);
		Assert.Equal(string.Format("{0:#,0}", aAttempts), aCard.Value_001.Text);
		Assert.Equal(string.Format("{0:#,0}", aInfo.WorldSucceedCount), aCard.Value_002.Text);
		Assert.Equal(string.Format("{0:0.0}%", 100.0f * aInfo.WorldSucceedCount / aAttempts), aCard.Value_003.Text);

		// a player the server never signed up (it is down) sees no stats
		aMenu = StartStage(() => ST_Singleton<Game>.GetInstance().SetUUID("0"), () => Boot.Server.IsDown = true);
		EngineLoop.Run(1.5f);
		Assert.Equal("0", ST_Singleton<Game>.GetInstance().GetUUID());
		Assert.Equal("-----", Card(aMenu, 0).Value_001.Text);
		Assert.Equal("-----", Card(aMenu, 0).Value_003.Text);
	}

	[Fact]
	public void EnoughStarsUnlockTheNextStageOnEntryAndLockedOKDoesNothing()
	{
		// one cleared mission and one bought star reach stage 2's two stars
		Menu_Stage aMenu = StartStage(() =>
		{
			ST_Singleton<Stages>.GetInstance().GetStage(1).Missions[0].SetCleared(true);
			ST_Singleton<Game>.GetInstance().AddPurchasedStar(1);
		});
		Stage aSecond = ST_Singleton<Stages>.GetInstance().GetStage(2);
		Assert.True(EngineLoop.RunUntil(() => IsOnScreen("UI_Production_StageUnlock"), 3f));
		Assert.True(aSecond.IsUnlocked());
		Assert.True(EngineLoop.RunUntil(() => !IsOnScreen("UI_Production_StageUnlock"), 5f));
		Assert.True(EngineLoop.RunUntil(() => aMenu.StageList.IsEnabled(), 3f));
		Assert.Equal(1, aMenu.StageList.GetCurrentPage());
		Assert.True(Card(aMenu, 1).UnlockedGroup.activeSelf);

		// saved: the next run finds it open with nothing left to play
		string aReview = Answer("No");
		Assert.Equal(Text("ReviewMessage"), aReview);
		aMenu = EnterStage();
		Assert.True(ST_Singleton<Stages>.GetInstance().GetStage(2).IsUnlocked());
		EngineLoop.Run(1.0f);
		Assert.False(IsOnScreen("UI_Production_StageUnlock"));

		// stage 3 needs five stars: its OK is not even pressable, and a press does nothing
		Swipe(true);
		Swipe(true);
		Assert.Equal(2, aMenu.StageList.GetCurrentPage());
		Assert.False(aMenu.OKButton.activeSelf);
		aMenu.OKButton.GetComponent<UIButton>().SimulatePress();
		EngineLoop.Run(0.5f);
		Assert.False(Menu<STEZ_Menu>("Menu_Stage_Mission").IsBoot());
		Assert.Equal(1, ST_Singleton<Stages>.GetInstance().GetCurrent().ID);
	}

	// The texts of the mission view's shown slots, top first.
	static string[] MissionTexts(Menu_Stage_Mission iMenu)
	{
		return iMenu.MissionsLocator.GetComponentsInChildren<UI_Mission>().Select(iUI => iUI.Text.Text).ToArray();
	}

	[Fact]
	public void OKShowsTheStagesMissionsAndStartRequestsTheClimb()
	{
		Menu_Stage aMenu = StartStage(() =>
		{
			Stages aStages = ST_Singleton<Stages>.GetInstance();
			foreach (Mission aMission in aStages.GetStage(1).Missions) { aMission.SetCleared(true); }
			aStages.GetStage(2).SetUnlocked(true);
			aStages.GetStage(3).SetUnlocked(true);
			aStages.SetCurrent(aStages.GetStage(2));
		});
		Stage aSecond = ST_Singleton<Stages>.GetInstance().GetStage(2);
		Assert.Equal(1, aMenu.StageList.GetCurrentPage());
		Tap(aMenu, "OK");
		Menu_Stage_Mission aMissions = Menu<Menu_Stage_Mission>("Menu_Stage_Mission");
		Assert.True(EngineLoop.RunUntil(() => aMissions.IsBoot() && aMissions.Start.activeSelf, 3f));
		Assert.Equal(aSecond.Missions.Take(3).Select(iMission => iMission.GetText()), MissionTexts(aMissions));
		Assert.False(IsOnScreen("UI_Production_MissionCompleteText"));
		Assert.False(aMenu.OKButton.activeSelf);

		// Back closes it and the list pages again
		Tap(aMissions, "Back");
		Assert.True(EngineLoop.RunUntil(() => !aMissions.IsBoot() && aMenu.OKButton.activeSelf, 3f));
		Assert.True(aMenu.StageList.IsEnabled());

		// stage 1 has every mission done: no mission left, the complete text instead
		Swipe(false);
		Assert.Equal(0, aMenu.StageList.GetCurrentPage());
		Tap(aMenu, "OK");
		Assert.True(EngineLoop.RunUntil(() => aMissions.IsBoot() && aMissions.Start.activeSelf, 3f));
		Assert.Empty(MissionTexts(aMissions));
		Assert.True(IsOnScreen("UI_Production_MissionCompleteText"));

		Tap(aMissions, "Start");
		Assert.True(Scenes().IsRequestScene(Scene.CLIMB_DOWN));
		Assert.Equal(1, ST_Singleton<Stages>.GetInstance().GetCurrent().ID);
		Assert.True(EngineLoop.RunUntil(() => !aMenu.IsBoot() && !aMissions.IsBoot(), 5f));
	}

	[Fact]
	public void RecordingOnSaysNotAvailableAndStaysOff()
	{
		Menu_Stage aMenu = StartStage();
		Tap(aMenu, "OK");
		Menu_Stage_Mission aMissions = Menu<Menu_Stage_Mission>("Menu_Stage_Mission");
		Assert.True(EngineLoop.RunUntil(() => aMissions.IsBoot() && aMissions.Start.activeSelf, 3f));
		Assert.True(aMissions.RecON.activeSelf);
		Assert.False(aMissions.RecOFF.activeSelf);

		Tap(aMissions, "Rec_ON");
		Assert.Equal(Text("Everyplay_Recording_NotAvailable"), Answer("OK"));
		Assert.False(ST_Singleton<Game>.GetInstance().IsEnableEveryplay());
		Assert.True(aMissions.RecON.activeSelf);
		Assert.False(aMissions.RecOFF.activeSelf);
	}

	[Fact]
	public void AllStagesClearedPlaysTheCompleteProductionOnce()
	{
		StartStage(() =>
		{
			foreach (Stage aStage in ST_Singleton<Stages>.GetInstance().GetStages())
			{
				aStage.SetUnlocked(true);
				aStage.SetCleared(true);
			}
			ST_Singleton<Game>.GetInstance().SetClear(true);
		});
		Assert.True(IsOnScreen("UI_Production_StageComplete"));
		Assert.False(Menu<STEZ_Menu>("Menu_Stage").IsBoot());
		Assert.True(EngineLoop.RunUntil(() => ST_Singleton<Game>.GetInstance().IsClearProduction(), 8f));
		Assert.False(IsOnScreen("UI_Production_StageComplete"));
		// then today's bonus, then the list
		Answer("OK");
		Assert.True(EngineLoop.RunUntil(() => Menu<STEZ_Menu>("Menu_Stage").IsBoot(), 5f));

		// saved as seen: the next visit goes straight to the list
		Menu_Stage aMenu = EnterStage();
		Assert.True(aMenu.IsBoot());
		Assert.True(ST_Singleton<Game>.GetInstance().IsClearProduction());
		Assert.False(IsOnScreen("UI_Production_StageComplete"));
	}
}
