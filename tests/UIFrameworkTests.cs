/*
 * Each test starts a new run and the UI framework through ST_Core, builds a few game objects by
 * hand, feeds touches or keys through Input, and steps EngineLoop frames before reading the
 * results. Small nested classes stand in for a scene, a dialog receiver, a button controller and a
 * paging sound source, and record what the framework calls on them. sLog is the only state the
 * tests share; they may share it because the assembly turns off parallel test runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The UI framework started by ST_Core, on the stepped loop.
public class UIFrameworkTests
{
	/// <summary>
	/// Static, so every LoggedScene writes to the same list in call order; nothing clears it
	/// between tests except the scene test itself.
	/// </summary>
	static List<string> sLog = new List<string>();

	/// <summary>
	/// Logs its ID followed by "init", "term" or the interrupt parameter, so scene A getting
	/// interrupt 1 reads "A1".
	/// </summary>
	class LoggedScene : ST_Scene
	{
		protected override IEnumerator SceneInitialize() { sLog.Add(GetID() + "init"); yield return null; }
		protected override IEnumerator SceneTerminate() { sLog.Add(GetID() + "term"); yield return null; }
		/// <summary>
		/// The entry is added before the base call, and the base result is still returned to the
		/// caller.
		/// </summary>
		public override int Interrupt(int iParameter) { sLog.Add(GetID() + iParameter); return base.Interrupt(iParameter); }
	}

	[Fact]
	public void SceneChangeFadesLoadsAndInterruptsInOrder()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		ST_SceneManager aScenes = ST_SceneManager.GetInstance();
		aScenes.RegisterScene<LoggedScene>("A");
		aScenes.RegisterScene<LoggedScene>("B");
		// The first change to A gives the manager a current scene for the next change to leave.
		Assert.True(aScenes.RequestScene("A", false));
		Assert.True(EngineLoop.RunUntil(() => !aScenes.IsChangeScene(), 10.0f));
		Assert.Equal("A", aScenes.GetCurrentScene());
		// Cleared here so that A's own start-up entries drop out and the list holds only the
		// change from A to B.
		sLog.Clear();

		Assert.True(aScenes.RequestScene("B", false));
		// A second request made while the change to B is still under way is refused.
		Assert.False(aScenes.RequestScene("A", false));
		Assert.True(ST_ScreenFade.GetInstance().IsFading());
		Assert.True(EngineLoop.RunUntil(() => ST_UIManager.GetInstance().GetLoading() != null, 5.0f));
		Assert.Equal("UI_Loading", ST_UIManager.GetInstance().GetLoading().name);
		Assert.True(EngineLoop.RunUntil(() => !aScenes.IsChangeScene(), 10.0f));
		// A gets interrupts 1 to 3, then its terminate runs, then B's initialize, then B gets 4 to
		// 6.
		Assert.Equal(new[] { "A1", "A2", "A3", "Aterm", "Binit", "B4", "B5", "B6" }, sLog);
		Assert.Equal("B", aScenes.GetCurrentScene());
		Assert.Null(ST_UIManager.GetInstance().GetLoading());
	}

	/// <summary>
	/// Given to the dialog as its receiver; Finished keeps whichever dialog last called
	/// OnDialogFinish.
	/// </summary>
	class Resume : MonoBehaviour
	{
		public STEZ_Dialog Finished;
		void OnDialogFinish(STEZ_Dialog iDialog) { Finished = iDialog; }
	}

	[Fact]
	public void YesNoDialogShowsTheMessageAndReportsYes()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		Resume aResume = new GameObject("Resume").AddComponent<Resume>();
		ST_UIManager aUI = ST_UIManager.GetInstance();
		Assert.True(aUI.BootCommonDialogYesNo(aResume.gameObject, "Quit?"));
		EngineLoop.Run(0.5f);
		STEZ_Dialog aDialog = aUI.GetMenu<STEZ_Dialog>("Dialog_Common");
		Assert.True(aUI.IsBootCommonDialog());
		Assert.Equal("Quit?", aDialog.Message.Text);
		// A yes/no dialog keeps its OK button hidden.
		Assert.False(aDialog.Buttons[(int)STEZ_Dialog.Button.OK].gameObject.activeSelf);
		Assert.True(aDialog.Buttons[(int)STEZ_Dialog.Button.YES].GetComponent<UIButton>().SimulatePress());
		EngineLoop.Run(0.5f);
		Assert.Same(aDialog, aResume.Finished);
		Assert.Equal(STEZ_Dialog.Button.YES, aDialog.GetResult());
		Assert.False(aUI.IsBootCommonDialog());

		// The back key (through ST_Core) cancels a dialog.
		aResume.Finished = null;
		Assert.True(aUI.BootCommonDialogYesNo(aResume.gameObject, "Again?"));
		EngineLoop.Run(0.5f);
		Input.SimulateKeyDown(KeyCode.Escape);
		EngineLoop.Run(0.5f);
		Assert.Same(aDialog, aResume.Finished);
		Assert.Equal(STEZ_Dialog.Button.CANCEL, aDialog.GetResult());
	}

	/// <summary>
	/// Copies the current language whenever UpdateStatus runs, so Shown tells whether a language
	/// switch reached the menu.
	/// </summary>
	class LanguageMenu : STEZ_Menu
	{
		public ST_Language Shown;
		public override void UpdateStatus() { Shown = ST_Localize.GetInstance().GetLanguage(); }
	}

	[Fact]
	public void LanguageSwitchUpdatesMenusAndIsSaved()
	{
		TestWorld.NewRun();
		// The boot scene's UI manager with a menu placed under it.
		new GameObject("ST_UI_Camera") { tag = "ST_UI_Camera" }.AddComponent<Camera>();
		GameObject aUI = new GameObject("ST_UIManager");
		GameObject aMenuObject = new GameObject("Menu_Language");
		// The menu sits under the manager object before the ST_UIManager component is added.
		aMenuObject.transform.parent = aUI.transform;
		LanguageMenu aMenu = aMenuObject.AddComponent<LanguageMenu>();
		aUI.AddComponent<ST_UIManager>();
		TestWorld.StartCore();
		ST_Localize.GetInstance().SetLanguage(ST_Language.KOREAN);
		Assert.Equal(ST_Language.KOREAN, aMenu.Shown);
		ST_GameData.GetInstance().Save();

		// Resetting only the engine stands for a restart; the new core must read the saved
		// language back from the prefs.
		EngineLoop.Reset();
		TestWorld.StartCore();
		Assert.Equal(ST_Language.KOREAN, ST_Localize.GetInstance().GetLanguage());
		Assert.Equal("KOREAN", PlayerPrefs.GetString("LCZ_Language"));
	}

	[Fact]
	public void ClocksAdvanceWithTheLoopAndStopWhilePaused()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		ST_Time aTime = ST_Time.GetInstance();
		EngineLoop.Run(1.0f);
		Assert.InRange(aTime.GetTime(), 0.95f, 1.05f);
		Assert.InRange(aTime.GetFrameTime(), 0.95f, 1.05f);
		// Fixed time gets a lower bound of 0.9 where the other two clocks get 0.95.
		Assert.InRange(aTime.GetFixedTime(), 0.9f, 1.05f);
		aTime.SetPause(true);
		float aTimeAt = aTime.GetTime(), aFrameAt = aTime.GetFrameTime(), aFixedAt = aTime.GetFixedTime();
		EngineLoop.Run(1.0f);
		// While paused, no clock moves at all, so each is compared exactly.
		Assert.Equal(aTimeAt, aTime.GetTime());
		Assert.Equal(aFrameAt, aTime.GetFrameTime());
		Assert.Equal(aFixedAt, aTime.GetFixedTime());
		aTime.SetPause(false);
		EngineLoop.Run(0.5f);
		// Half a second unpaused must move the time again; 0.4 leaves room for frame rounding.
		Assert.True(aTime.GetTime() > aTimeAt + 0.4f);
	}

	/// <summary>
	/// Sits on the same root as the STEZ_Controller and keeps the button passed to OnButtonPressed.
	/// </summary>
	class Controller : MonoBehaviour
	{
		public STEZ_ButtonAction Pressed;
		void OnButtonPressed(STEZ_ButtonAction iButton) { Pressed = iButton; }
	}

	[Fact]
	public void ButtonPressReachesItsControllerWithItsSE()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		GameObject aRoot = new GameObject("Menu");
		aRoot.AddComponent<STEZ_Controller>();
		Controller aController = aRoot.AddComponent<Controller>();
		GameObject aObject = new GameObject("Button");
		aObject.transform.parent = aRoot.transform;
		aObject.AddComponent<BoxCollider>();
		// The press is expected to spawn SE_002 as the first child of the sound manager's SE
		// object.
		aObject.AddComponent<ButtonSound>().Pressed = SE.APPROVE;
		STEZ_Button aButton = aObject.AddComponent<STEZ_Button>();
		aButton.SetUp();
		EngineLoop.Step();
		Assert.True(aObject.GetComponent<UIButton>().SimulatePress());
		Assert.Same(aButton, aController.Pressed);
		Assert.Equal("SE_002(Clone)", ST_SoundManager.GetInstance().transform.Find("SE").GetChild(0).name);
	}

	// The touches of the next frame, one finger each, then that frame.
	static void Touch(TouchPhase iPhase, params float[] iXs)
	{
		Touch[] aTouches = new Touch[iXs.Length];
		for (int i = 0; i < iXs.Length; ++i) { aTouches[i] = new Touch(i, new Vector2(iXs[i], 400.0f), iPhase); }
		Input.SetTouches(aTouches);
		EngineLoop.Step();
	}

	static void Release()
	{
		// With no touches at all every finger is lifted; 0.05 seconds of frames let the components
		// notice.
		Input.SetTouches();
		EngineLoop.Run(0.05f);
	}

	/// <summary>
	/// The size is set on the UIButton read back from the same object after the gauge is added.
	/// </summary>
	static STEZ_Gauge NewGauge(Transform iParent, float iWidth)
	{
		GameObject aObject = new GameObject("Gauge");
		aObject.transform.parent = iParent;
		STEZ_Gauge aGauge = aObject.AddComponent<STEZ_Gauge>();
		aGauge.Direction = STEZ_Gauge.GaugeDirection.RIGHT;
		aObject.GetComponent<UIButton>().SetSize(iWidth, 20.0f);
		return aGauge;
	}

	[Fact]
	public void SliderTakesItsValueFromATouch()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_Slider aSlider = new GameObject("Slider").AddComponent<STEZ_Slider>();
		aSlider.Gauge = NewGauge(aSlider.transform, 200.0f);
		aSlider.Slider = new GameObject("Cursor").transform;
		aSlider.SetUpOnStart = true;
		EngineLoop.Step();
		aSlider.SetValue(0.0f);
		// The gauge runs from x -100 to 100 around the screen centre (240).
		Touch(TouchPhase.Began, 190.0f);
		// Sampling starts after the touch's frame has run, and the value is read from that touch
		// at once.
		aSlider.StartSampling(true);
		// The gauge covers x 140 to 340, so a touch at 190 gives (190 - 140) / 200 = 0.25, and one
		// at 290 gives 0.75.
		Assert.Equal(0.25f, aSlider.GetValue(), 3);
		Touch(TouchPhase.Moved, 290.0f);
		EngineLoop.Step();
		Assert.Equal(0.75f, aSlider.GetValue(), 3);
		Assert.Equal(0.75f, aSlider.Gauge.GetValue(), 3);
		Release();
		Assert.False(aSlider.IsSampling());
	}

	class PagingSound : MonoBehaviour, STEZ_IPagingSound
	{
		int STEZ_IPagingSound.GetPagingSE() { return (int)SE.PAGE_SWIPE; }
	}

	[Fact]
	public void PagingListTurnsAPageOnASwipe()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		GameObject aObject = new GameObject("Pages");
		aObject.SetActive(false);
		STEZ_PagingList aList = aObject.AddComponent<STEZ_PagingList>();
		aObject.AddComponent<PagingSound>();
		// Each page is 200 wide; the list is configured while its object is inactive, then
		// activated.
		aList.SizeSeconds = aList.RenderSeconds = new Vector2(200.0f, 0.0f);
		aList.AutoSwapVelocity = new Vector2(5.0f, 0.0f);
		aObject.SetActive(true);
		for (int i = 0; i < 3; ++i)
		{
			GameObject aPage = new GameObject("Page" + i);
			aPage.AddComponent<Animation>().Clips = new[] { new AnimationClip { name = "Page" } };
			aList.AddItem(aPage.AddComponent<STEZ_ScrollListItem>());
		}
		EngineLoop.Step();
		Touch(TouchPhase.Began, 300.0f);
		// Moves to 280, 260, 240 and 220, an 80-unit drag to the left before the release.
		for (float x = 280.0f; x >= 220.0f; x -= 20.0f) { Touch(TouchPhase.Moved, x); }
		Release();
		Transform aSEs = ST_SoundManager.GetInstance().transform.Find("SE");
		Assert.True(EngineLoop.RunUntil(() => aSEs.childCount > 0, 2.0f));
		// The paging SE comes from PagingSound's PAGE_SWIPE.
		Assert.Equal("SE_004(Clone)", aSEs.GetChild(0).name);
		EngineLoop.Run(2.0f);
		Assert.Equal(1, aList.GetCurrentPage());
		// Page 1 rests at one page width to the left, a scroll of -200.
		Assert.Equal(-200.0f, aList.GetScroll().x, 1);
	}

	[Fact]
	public void ScrollFollowsADragInItsAreaAndSpringsBack()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_Scroll aScroll = new GameObject("Scroll").AddComponent<STEZ_Scroll>();
		aScroll.ScrollArea = new GameObject("Area").AddComponent<STEZ_Area>();
		aScroll.ScrollArea.OriginX = STEZ_Area.OriginTypeX.LEFT;
		aScroll.ScrollArea.Size = new Vector2(240.0f, 800.0f);
		aScroll.ScrollArea.OriginY = STEZ_Area.OriginTypeY.CENTER;
		aScroll.SetScrollMax(new Vector2(100.0f, 0.0f));
		// Outside its area (the right half of the screen) a drag does nothing.
		Touch(TouchPhase.Began, 200.0f);
		Touch(TouchPhase.Moved, 150.0f);
		Assert.Equal(0.0f, aScroll.GetScroll().x);
		Release();
		Touch(TouchPhase.Began, 300.0f);
		Touch(TouchPhase.Moved, 260.0f);
		// The 40-unit drag inside the area moves the scroll by -40.
		Assert.Equal(-40.0f, aScroll.GetScroll().x, 1);
		// Once the drag has started inside the area, it keeps following the finger outside it and
		// past the scroll limit of 100.
		Touch(TouchPhase.Moved, 60.0f);
		Assert.True(aScroll.GetScroll().x < -200.0f);
		Release();
		EngineLoop.Run(3.0f);
		// After the release the scroll springs back to the limit, -100.
		Assert.Equal(-100.0f, aScroll.GetScroll().x, 0);
	}

	[Fact]
	public void VirtualStickGivesTheDragsDirection()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_VirtualStick aStick = new GameObject("Stick").AddComponent<STEZ_VirtualStick>();
		aStick.IsFixed = true;
		aStick.CursorBase = new GameObject("Base").transform;
		aStick.CursorPoint = new GameObject("Point").transform;
		aStick.MoveRadius = 100.0f;
		aStick.FadeSeconds = 0.2f;
		Touch(TouchPhase.Began, 240.0f);
		aStick.BootStick(0);
		Touch(TouchPhase.Moved, 190.0f);
		// The fixed stick is centred at 240; a drag to 190 is -50, and -50 / MoveRadius 100 =
		// -0.5.
		Assert.Equal(-0.5f, aStick.GetX(), 3);
		Assert.Equal(0.0f, aStick.GetY(), 3);
		Assert.Equal(-50.0f, aStick.CursorPoint.position.x, 1);
		Release();
		// Lifting the finger deactivates the stick and zeroes its value.
		Assert.False(aStick.IsActive());
		Assert.Equal(Vector2.zero, aStick.GetValue());
	}

	[Fact]
	public void PinchScalesByTheChangeInFingerDistance()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_PinchScale aPinch = new GameObject("Pinch").AddComponent<STEZ_PinchScale>();
		aPinch.ScaleRate = 0.005f;
		aPinch.FixedMove = true;
		Touch(TouchPhase.Began, 200.0f, 280.0f);
		Touch(TouchPhase.Moved, 150.0f, 330.0f);
		// The fingers go from 80 apart to 180 apart: 100 × ScaleRate 0.005 = 0.5.
		Assert.Equal(0.5f, aPinch.GetScale(), 3);
		Touch(TouchPhase.Moved, 50.0f, 430.0f);
		Assert.Equal(1.0f, aPinch.GetScale(), 3);
		Release();
		Assert.False(aPinch.IsSampling());
	}

	[Fact]
	public void GaugeShowsItsValue()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_Gauge aGauge = NewGauge(null, 200.0f);
		EngineLoop.Step();
		aGauge.SetValue(0.25f);
		// A quarter of 200 gives width 50; the gauge grows right from -100, so its centre sits at
		// -100 + 25 = -75.
		Assert.Equal(50.0f, aGauge.GetComponent<UIButton>().width);
		Assert.Equal(-75.0f, aGauge.transform.localPosition.x, 1);
	}

	[Fact]
	public void StringShowsItsCharactersAtTheirLocatorsAndPoolsTheRest()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		GameObject aObject = new GameObject("String");
		aObject.SetActive(false);
		STEZ_String aString = aObject.AddComponent<STEZ_String>();
		aString.ResourcePath = "Fonts/Number";
		aString.IsAutoPosition = true;
		aObject.SetActive(true);
		aString.SetString("1:5");
		// Locator 0 takes the last character, so "1:5" puts "5" at 0, the colon at 1 and "1" at 2.
		Assert.Equal("5", aString.Locators[0].GetChild(0).name);
		Assert.Equal("Colon", aString.Locators[1].GetChild(0).name);
		Assert.Equal("1", aString.Locators[2].GetChild(0).name);
		aString.SetString("7");
		Assert.Equal("7", aString.Locators[0].GetChild(0).name);
		// A one-character string leaves the second locator empty; its character goes back to the
		// pool.
		Assert.Equal(0, aString.Locators[1].childCount);
	}

	[Fact]
	public void BlindFadeEndsOnTimeWhileTheGameIsPaused()
	{
		TestWorld.NewRun();
		TestWorld.StartCore();
		STEZ_Controller aMenu = new GameObject("Menu").AddComponent<STEZ_Controller>();
		GameObject aBlind = new GameObject("Blind");
		aBlind.SetActive(false);
		aBlind.transform.parent = aMenu.transform;
		aBlind.AddComponent<STEZ_Tween_Blind>().Seconds = 0.5f;
		aBlind.SetActive(true);
		// The game is paused before the tween starts, so a 0.5-second blind must still end within
		// two seconds of loop time.
		ST_Time.GetInstance().SetPause(true);
		aMenu.ExecuteTween("OnBlindActive", true);
		Assert.True(aMenu.IsExecutingTween("OnBlindActive"));
		Assert.True(EngineLoop.RunUntil(() => !aMenu.IsExecutingTween("OnBlindActive"), 2.0f));
	}
}
