/*
 * Boots the game into the title scene and checks its first-run questions, server sign-up, options,
 * credits, gender pick, sign-in buttons and back-key quit. The local Launch wraps
 * TestWorld.Launch: it hooks the server log into sServerLog before the first frame, then waits for
 * the title menu. LaunchPastQuestions adds the language OK and the tutorial No. Tap waits for a
 * control through Shown, which searches the whole scene and accepts only controls whose menu can
 * take input. Relaunching with Launch(false) reuses the last prefs to check what was saved.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestWorld;

// The title scene's jobs, from the start the program makes (Boot.Start).
public class TitleTests
{
	/// <summary>
	/// Lines logged by the server during the current run; every read and write takes a lock on the
	/// list.
	/// </summary>
	static readonly System.Collections.Generic.List<string> sServerLog = new System.Collections.Generic.List<string>();

	// A new run of the game on a new save, or on the save the last run left.
	static void Launch(bool iIsNewSave = true)
	{
		// The hook runs before the first frame, so the log is emptied and attached before any
		// request the boot sends.
		TestWorld.Launch(Scene.TITLE, iIsNewSave, () =>
		{
			sServerLog.Clear();
			Boot.Server.Log = iLine => { lock (sServerLog) { sServerLog.Add(iLine); } };
		});
		// The title menu gets up to 20 s to boot.
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Title"), 20.0f));
	}

	// A first run up to the title: language question OK, tutorial question No.
	static void LaunchPastQuestions()
	{
		Launch();
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Language"), 3.0f));
		Tap("Menu_Language/AnchorCenter/OK");
		Assert.True(EngineLoop.RunUntil(() => Booted("Dialog_Common"), 3.0f));
		Answer(STEZ_Dialog.Button.NO);
		// The title is ready only once the dialog is gone and the title menu is enabled again.
		Assert.True(EngineLoop.RunUntil(() => !ST_UIManager.GetInstance().IsBootCommonDialog() && Menu<Menu_Title>("Menu_Title").IsEnable(), 3.0f));
	}

	/// <summary>
	/// True while the named menu is booted and not shutting down; false when there is no UI manager
	/// or no such menu.
	/// </summary>
	static bool Booted(string iName)
	{
		ST_UIManager aUI = ST_UIManager.GetInstance();
		STEZ_Menu aMenu = aUI != null ? aUI.GetMenu<STEZ_Menu>(iName, false) : null;
		return aMenu != null && aMenu.IsBoot() && !aMenu.IsTerminate();
	}

	// A tap on the shown control whose path ends with iPath, as EZ GUI delivers it; then a few frames.
	static void Tap(string iPath)
	{
		UIButton aButton = null;
		// Waits up to 2 s for a usable control; the assertion below reports a miss.
		EngineLoop.RunUntil(() => (aButton = Shown(iPath)) != null, 2.0f);
		Assert.True(aButton != null, iPath + " not shown");
		Assert.True(aButton.SimulatePress(), iPath + " took no press");
		EngineLoop.Run(0.1f);
	}

	// The control, once its menu is booted and takes input (a child menu or a transition done).
	static UIButton Shown(string iPath)
	{
		// Unlike HomeTests.Tap, this searches every UIButton in the scene, and the suffix match
		// has no leading "/". A button with no menu above it is always accepted; otherwise its
		// menu must be booted, enabled and not terminating.
		return Object.FindObjectsOfType<UIButton>().LastOrDefault(iButton => iButton.gameObject.activeInHierarchy && PathOf(iButton.transform).EndsWith(iPath)
			&& (iButton.GetComponentInParent<STEZ_Menu>() == null || (iButton.GetComponentInParent<STEZ_Menu>().IsBoot() && iButton.GetComponentInParent<STEZ_Menu>().IsEnable() && !iButton.GetComponentInParent<STEZ_Menu>().IsTerminate())));
	}

	static void Answer(STEZ_Dialog.Button iButton)
	{
		// The enum value is used as the index into the dialog's Buttons array.
		Assert.True(Menu<STEZ_Dialog>("Dialog_Common").Buttons[(int)iButton].GetComponent<UIButton>().SimulatePress());
		EngineLoop.Run(0.1f);
	}

	static void Touch(TouchPhase iPhase, float iX)
	{
		// Every touch is at height 400; only x varies, and each phase gets 0.1 s of frames.
		Input.SetTouches(new UnityEngine.Touch(0, new Vector2(iX, 400.0f), iPhase));
		EngineLoop.Run(0.1f);
	}

	static string Text(string iPath)
	{
		// Last throws when no SpriteText path ends with iPath, failing the test.
		return Object.FindObjectsOfType<SpriteText>().Last(iText => PathOf(iText.transform).EndsWith(iPath)).Text;
	}

	[Fact]
	public void BootSignsUpAndShowsTheTitleWithItsMusic()
	{
		Launch();
		// The scene manager reports the current scene as a plain name string.
		Assert.Equal("TITLE", ST_SceneManager.GetInstance().GetCurrentScene());
		Assert.True(ST_SoundManager.GetInstance().IsCurrentBGM(BGM.TITLE));
		Assert.NotNull(Menu<Menu_Title>("Menu_Title").Logo.Find("UI_Production_TitleLogo"));
		Assert.True(Menu<Menu_Title>("Menu_Title").StartButton.gameObject.activeInHierarchy);
		// the anonymous sign-up: a new UUID and token from the server, then the user registered with them
		Assert.True(EngineLoop.RunUntil(() => { lock (sServerLog) { return sServerLog.Any(iLine => iLine.StartsWith("server: POST /api/v1/users ")); } }, 10.0f));
		string aUUID = Game.GetInstance().GetUUID();
		lock (sServerLog)
		{
			// The pre-signup request must carry the UUID as a JSON number followed by a comma,
			// together with the access token the game now holds.
			Assert.Contains(sServerLog, iLine => iLine.Contains("pre_signup") && iLine.Contains("\"uuid\":" + aUUID + ",") && iLine.Contains(Game.GetInstance().GetAccessToken()));
			Assert.Contains(sServerLog, iLine => iLine.StartsWith("server: POST /api/v1/users ") && iLine.Contains("\"success\":true"));
		}
	}

	[Fact]
	public void FirstRunAsksTheLanguageThenTheTutorial()
	{
		Launch();
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Language"), 3.0f));
		Assert.False(Menu<Menu_Title>("Menu_Title").IsEnable());
		Tap("Japanese/Button");
		Assert.Equal(ST_Language.JAPANESE, ST_Localize.GetInstance().GetLanguage());
		// Picking the language updates the title's labels right away.
		Assert.Equal("ゲームサービスにサインイン", Text("Google+/Message"));
		Tap("Menu_Language/AnchorCenter/OK");
		Assert.True(EngineLoop.RunUntil(() => Booted("Dialog_Common"), 3.0f));
		Assert.False(Booted("Menu_Language"));
		Assert.Equal("チュートリアルをプレイしますか？", Menu<STEZ_Dialog>("Dialog_Common").Message.Text);
		Answer(STEZ_Dialog.Button.NO);
		Assert.True(EngineLoop.RunUntil(() => TutorialManager.GetInstance().IsFinish(TutorialPhase.START_QUESTION), 2.0f));
		Assert.False(TutorialManager.GetInstance().IsEnabled());
		string aUUID = Game.GetInstance().GetUUID();

		// the language was saved (with the sign-up): a new run speaks Japanese, does not ask again
		// and does not sign up again
		Launch(false);
		Assert.Equal(ST_Language.JAPANESE, ST_Localize.GetInstance().GetLanguage());
		Assert.Equal(aUUID, Game.GetInstance().GetUUID());
		EngineLoop.Run(1.5f);
		Assert.False(Booted("Menu_Language"));
	}

	/// <summary>
	/// Covers volumes, language, policy and help; the saved volumes, BGM 0 and SE 0.7, are checked
	/// on a new run.
	/// </summary>
	[Fact]
	public void OptionsChangeVolumesLanguageAndShowPolicyAndHelp()
	{
		LaunchPastQuestions();
		ST_SoundManager aSound = ST_SoundManager.GetInstance();
		Tap("AnchorCenter/Option");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Option"), 2.0f));
		Menu_Option aOption = Menu<Menu_Option>("Menu_Option");

		Tap("BGM/Off");
		Assert.Equal(0.0f, aSound.GetVolumeBGM());
		Tap("SE/On");
		Assert.Equal(1.0f, aSound.GetVolumeSE());
		// dragging the SE cursor 90 pixels left on a 300 wide gauge
		Touch(TouchPhase.Began, 240.0f);
		Tap("SE/Slider/Cursor");
		Touch(TouchPhase.Moved, 150.0f);
		Touch(TouchPhase.Ended, 150.0f);
		EngineLoop.Run(0.2f);
		Assert.Equal(0.7f, aSound.GetVolumeSE(), 2);
		Assert.Equal(0.7f, aOption.SESlider.GetValue(), 2);

		// Next steps from the first language entry to the second, and only the selected entry's
		// renderer is on.
		Tap("Language/Next");
		Assert.Equal(ST_Language.JAPANESE, ST_Localize.GetInstance().GetLanguage());
		Assert.True(aOption.Languages[1].renderer.enabled);
		Assert.False(aOption.Languages[0].renderer.enabled);

		Tap("PrivacyPolicy");
		WebViewObject aWebView = Object.FindObjectOfType<WebViewObject>();
		Assert.True(aWebView.IsVisible);
		// The policy page's URL follows the current language.
		Assert.EndsWith("/privacy-policies/japanese.html", aWebView.Url);
		Tap("CloseWebView");
		Assert.Null(Object.FindObjectOfType<WebViewObject>());

		Tap("Help");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Help_Top"), 2.0f));
		Assert.Equal("ジャンプ", Text("TopIndex_02/Label"));
		Tap("TopIndex_02");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Help_002"), 2.0f));
		Menu_Help aHelp = Menu<Menu_Help>("Menu_Help_002");
		Assert.Equal(3, aHelp.PageList.GetItemCount());
		Assert.Equal(0, aHelp.PageList.GetCurrentPage());
		// A 300 px drag to the left advances the help list from page 0 to page 1 of 3.
		Touch(TouchPhase.Began, 400.0f);
		Touch(TouchPhase.Moved, 100.0f);
		Touch(TouchPhase.Ended, 100.0f);
		EngineLoop.Run(1.0f);
		Assert.Equal(1, aHelp.PageList.GetCurrentPage());
		Tap("Menu_Help_002/AnchorTop/Back");
		Tap("Menu_Help_Top/AnchorTop/Back");
		Tap("Menu_Option/AnchorTop/Back");
		Assert.True(EngineLoop.RunUntil(() => !Booted("Menu_Option") && Menu<Menu_Title>("Menu_Title").IsEnable(), 2.0f));

		// the volumes go with the game's next save (the code saves them with everything else)
		ST_GameData.GetInstance().Save();
		Launch(false);
		Assert.Equal(0.0f, ST_SoundManager.GetInstance().GetVolumeBGM());
		Assert.Equal(0.7f, ST_SoundManager.GetInstance().GetVolumeSE(), 2);
	}

	[Fact]
	public void CreditsScrollAndBackReturnsToTheTitle()
	{
		LaunchPastQuestions();
		Tap("AnchorCenter/Credit");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Credit"), 10.0f));
		Assert.Equal("CREDIT", ST_SceneManager.GetInstance().GetCurrentScene());
		Menu_Credit aCredit = Menu<Menu_Credit>("Menu_Credit");
		Assert.Equal("Programming", Text("Texts/Program"));
		float aY = aCredit.Scroll.localPosition.y;
		EngineLoop.Run(1.0f);
		// After one second the scroll has moved up by ScrollSpeed, compared at 0 decimal places.
		Assert.Equal(aY + aCredit.ScrollSpeed, aCredit.Scroll.localPosition.y, 0);
		Tap("Menu_Credit/AnchorTop/Back");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_Title"), 10.0f));
		Assert.Equal("TITLE", ST_SceneManager.GetInstance().GetCurrentScene());
	}

	[Fact]
	public void GenderPickWomanUnlocksHerSavesAndGoesHome()
	{
		LaunchPastQuestions();
		Tap("AnchorCenter/GameStart");
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_GenderPick"), 2.0f));
		Assert.False(Booted("Menu_Title"));
		Tap("Woman/Button");
		Tap("Menu_GenderPick/AnchorCenter/OK");
		Assert.True(EngineLoop.RunUntil(() => Booted("Dialog_Common"), 2.0f));
		Answer(STEZ_Dialog.Button.YES);
		// The Yes on the confirmation dialog changes the scene to HOME.
		Assert.True(EngineLoop.RunUntil(() => ST_SceneManager.GetInstance().GetCurrentScene() == "HOME", 10.0f));
		// HOME's first visit of the day pays the daily bonus, which saves the game
		Assert.True(EngineLoop.RunUntil(() => Booted("Menu_DailyBonus"), 5.0f));

		// what was saved: a new run finds her picked, unlocked, with her default skin and skill
		Launch(false);
		Assert.True(Game.GetInstance().IsGenderPicked());
		Player aWoman = Players.GetInstance().GetCurrent();
		Assert.Equal(Gender.WOMAN, aWoman.Gender);
		Assert.True(aWoman.IsUnlocked());
		Assert.False(Players.GetInstance().GetPlayer(Gender.MAN).IsUnlocked());
		Assert.True(aWoman.GetCurrentSkin().Default && aWoman.GetCurrentSkin().IsUnlocked());
		Assert.Equal(aWoman.DefaultSkillLevel, aWoman.GetSkillLevel(aWoman.DefaultSkillID));
	}

	[Fact]
	public void SignInShowsSignedOutGoogleAndFacebookLogsInAndOut()
	{
		LaunchPastQuestions();
		Menu_Title aTitle = Menu<Menu_Title>("Menu_Title");
		Tap("Google+/SignIn");
		Assert.True(aTitle.GoogleSignIn.activeSelf);
		Assert.False(aTitle.GoogleSignOut.activeSelf);
		Assert.Equal("Sign in to game services", Text("Google+/Message"));

		// no account on the device: the login is cancelled and nothing changes
		Tap("Facebook/LogIn");
		// Reset leaves no signed-in user, so the login cancels and the manager stays disconnected.
		Assert.True(EngineLoop.RunUntil(() => !Booted("Dialog_Facebook") && !FacebookManager.GetInstance().IsRunning(), 2.0f));
		Assert.False(FacebookManager.GetInstance().IsConnected());

		FB.SetSignedInUser("10001", "Test User", "token");
		Tap("Facebook/LogIn");
		// The login may already have finished within Tap's frames, so either the dialog is up or
		// the connection is made.
		Assert.True(Booted("Dialog_Facebook") || FacebookManager.GetInstance().IsConnected());
		Assert.True(EngineLoop.RunUntil(() => !Booted("Dialog_Facebook") && FacebookManager.GetInstance().IsConnected(), 2.0f));
		Assert.True(aTitle.FacebookLogOut.activeSelf);
		Assert.Equal("Log out of Facebook", Text("Facebook/Message"));

		Tap("Facebook/LogOut");
		Assert.True(EngineLoop.RunUntil(() => !FacebookManager.GetInstance().IsConnected(), 2.0f));
		Assert.True(aTitle.FacebookLogIn.activeSelf);
		Assert.Equal("Log in to Facebook", Text("Facebook/Message"));
	}

	[Fact]
	public void BackKeyAsksToQuitAndYesEndsTheProgram()
	{
		LaunchPastQuestions();
		// Escape is the back key; half a second later the quit question is showing.
		Input.SimulateKeyDown(KeyCode.Escape);
		EngineLoop.Run(0.5f);
		Assert.Equal("Quit the game?", Menu<STEZ_Dialog>("Dialog_Common").Message.Text);
		Assert.False(EngineLoop.Quit);
		Answer(STEZ_Dialog.Button.YES);
		// Yes sets EngineLoop.Quit within 2 s.
		Assert.True(EngineLoop.RunUntil(() => EngineLoop.Quit, 2.0f));
	}
}
