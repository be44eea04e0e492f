/*
 * Drives the home hub through full boots and checks coins, status points, skills, costumes, the
 * store, the daily bonus and the review prompt. StartHome launches on a new save and walks the
 * title's first-run dialogs to HOME. EnterHome relaunches on the same save. Both end in WaitHome,
 * which settles the daily bonus before handing back the hub. Tap presses a button found by the end
 * of its path under one menu, and Answer reads and answers the common dialog. sBonusMessage is
 * shared state that each WaitHome resets, so it reflects only the latest home entry.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using static TestWorld;

// The home scene and its menus, booted as the real start boots.
public class HomeTests
{
	// A first run from the start: the language's OK, the tutorial offer's No, Game Start and the
	// gender pick's man with Yes, which goes HOME; iCoins and iSetUp give the save what earlier
	// play would have left (the pick saves it). The first home visit of the day adds the
	// day-1 bonus of 100 coins.
	static Menu_Main StartHome(int iCoins, Action iSetUp = null)
	{
		// A new prefs file, so the run starts with no progress and the first-run questions are
		// asked.
		Launch(Scene.TITLE, true);
		// Coins and iSetUp are applied only once the language menu is up, so the boot has loaded
		// its data and the later gender pick's save writes these values.
		Assert.True(EngineLoop.RunUntil(() => Open(Menu<STEZ_Menu>("Menu_Language")), 20f));
		ST_Singleton<Coins>.GetInstance().SetPossessCount(iCoins);
		if (iSetUp != null) { iSetUp(); }
		Tap(Menu<STEZ_Menu>("Menu_Language"), "OK");
		Answer("No");
		Menu_Title aTitle = Menu<Menu_Title>("Menu_Title");
		Assert.True(EngineLoop.RunUntil(() => Open(aTitle) && aTitle.IsEnable(), 5f));
		Tap(aTitle, "GameStart");
		STEZ_Menu aPick = Menu<STEZ_Menu>("Menu_GenderPick");
		Assert.True(EngineLoop.RunUntil(() => Open(aPick), 5f));
		Tap(aPick, "Man/Button");
		Tap(aPick, "AnchorCenter/OK");
		Answer("Yes");
		// The Yes on the gender pick's dialog starts the scene change, which gets up to 10
		// seconds.
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.HOME), 10f));
		return WaitHome();
	}

	// A new run on the same save, straight into HOME; the daily bonus is taken if it opens.
	static Menu_Main EnterHome()
	{
		// false keeps the prefs path, so this boot loads what the previous run saved.
		Launch(Scene.HOME, false);
		return WaitHome();
	}

	// The daily bonus message the last WaitHome answered, if the bonus opened.
	static string sBonusMessage;

	/// <summary>
	/// Waits up to 20 s for the hub or the daily bonus, whichever opens first, and answers the
	/// bonus if it did. It stores that bonus dialog's message in sBonusMessage, or null when no
	/// bonus opened, and returns the hub after a half-second settle.
	/// </summary>
	static Menu_Main WaitHome()
	{
		Menu_Main aMain = null;
		STEZ_Menu aBonus = null;
		// The || stops at the first true side, so aBonus is only assigned on frames where the hub
		// is not open; a frame that finds the hub leaves aBonus as it was, null or shut.
		Assert.True(EngineLoop.RunUntil(() => (Open(aMain = Menu<Menu_Main>("Menu_Main"))) || (Open(aBonus = Menu<STEZ_Menu>("Menu_DailyBonus"))), 20f));
		sBonusMessage = null;
		// Open tolerates null, which is the case when the hub came up first.
		if (Open(aBonus))
		{
			// the first visit of the day: the bonus is paid first, the hub after it
			Assert.False(Open(Menu<Menu_Main>("Menu_Main")));
			sBonusMessage = Answer("OK");
			Assert.True(EngineLoop.RunUntil(() => Open(aMain = Menu<Menu_Main>("Menu_Main")), 5f));
		}
		// Lets the hub finish bringing itself in before callers tap it.
		EngineLoop.Run(0.5f);
		return aMain;
	}

	// Brought in and taking presses.
	static bool Open(STEZ_Menu iMenu) { return iMenu != null && iMenu.IsBoot() && !iMenu.IsTerminate(); }

	// A tap on the active control whose path under the menu ends with iPath, then a few frames.
	static void Tap(STEZ_Menu iMenu, string iPath)
	{
		// The match must cover whole path segments ("/" + iPath), so "OK" does not match
		// "AnchorCenter/NotOK". When several active buttons match, the last one in
		// GetComponentsInChildren order is used.
		UIButton aControl = iMenu.GetComponentsInChildren<UIButton>().LastOrDefault(iButton => iButton.gameObject.activeInHierarchy && PathOf(iButton.transform).EndsWith("/" + iPath));
		// On failure, lists the names of every active button under the menu to show what was there
		// instead.
		Assert.True(aControl != null, iPath + " not found in " + string.Join(",", iMenu.GetComponentsInChildren<UIButton>().Where(iButton => iButton.gameObject.activeInHierarchy).Select(iButton => iButton.name)));
		Assert.True(aControl.SimulatePress(), iPath + " took no press");
		EngineLoop.Run(0.1f);
	}

	// The common dialog now open: its message, answered with the given button.
	static string Answer(string iButton)
	{
		STEZ_Dialog aDialog = null;
		// Waits up to 10 s for Dialog_Common to be booted and not terminating.
		Assert.True(EngineLoop.RunUntil(() => Open(aDialog = Menu<STEZ_Dialog>("Dialog_Common")), 10f));
		// The message is read only after 0.3 s, once the dialog has filled in its text.
		EngineLoop.Run(0.3f);
		string aMessage = aDialog.Message.Text;
		Tap(aDialog, iButton);
		// The close wait is not asserted; after at most 5 s the helper goes on either way.
		EngineLoop.RunUntil(() => !aDialog.IsBoot(), 5f);
		EngineLoop.Run(0.2f);
		return aMessage;
	}

	/// <summary>
	/// 12245 coins plus the 100-coin bonus shows as "12,345", with the grouping comma rendered by
	/// the coin string.
	/// </summary>
	[Fact]
	public void HubShowsCoinsAndModelAndSwitchesMenus()
	{
		Menu_Main aMain = StartHome(12245);
		Assert.Equal("12,345", Shown(aMain.CoinCount));
		// The current player's model is the first child under ModelLocator, and its name starts
		// with this prefab prefix.
		Assert.StartsWith("Player_01_001", aMain.ModelLocator.GetChild(0).name);
		// The costume tab is the one booted with the hub.
		Assert.True(Menu<STEZ_Menu>("Menu_Costume").IsBoot());

		Tap(aMain, "Top/Buttons/Status");
		// Each tab switch must boot the new tab and shut down the previous one.
		Assert.True(EngineLoop.RunUntil(() => Open(Menu<STEZ_Menu>("Menu_Status")) && !Menu<STEZ_Menu>("Menu_Costume").IsBoot(), 3f));
		Tap(aMain, "Top/Buttons/Skill");
		Assert.True(EngineLoop.RunUntil(() => Open(Menu<STEZ_Menu>("Menu_Skill")) && !Menu<STEZ_Menu>("Menu_Status").IsBoot(), 3f));
		Tap(aMain, "Top/Buttons/Costume");
		Assert.True(EngineLoop.RunUntil(() => Open(Menu<STEZ_Menu>("Menu_Costume")) && !Menu<STEZ_Menu>("Menu_Skill").IsBoot(), 3f));

		Tap(aMain, "Top/Store");
		// The store replaces the hub, so the hub itself is no longer booted.
		Assert.True(EngineLoop.RunUntil(() => Open(Menu<STEZ_Menu>("Menu_Store")) && !aMain.IsBoot(), 3f));
		// Entering the store opens the limited-purchase notice, which must be dismissed before
		// Back can be pressed.
		Assert.Equal(Text("Store_PurchaseLimited"), Answer("OK"));
		Tap(Menu<STEZ_Menu>("Menu_Store"), "Top/Back");
		Assert.True(EngineLoop.RunUntil(() => Open(aMain) && !Menu<STEZ_Menu>("Menu_Store").IsBoot(), 3f));
		EngineLoop.Run(0.5f);

		// Title leaves HOME for the TITLE scene.
		Tap(aMain, "Top/Title");
		Assert.True(EngineLoop.RunUntil(() => Scenes().IsCurrentScene(Scene.TITLE), 10f));
	}

	/// <summary>
	/// Two points are granted in the save, then moved between the pool and health, reset, and one
	/// is placed in the second status.
	/// </summary>
	[Fact]
	public void StatusPointsMoveBetweenPoolAndStatusAndAreSaved()
	{
		// The two points are added before the gender pick, so they are in the saved progress.
		Menu_Main aMain = StartHome(0, () => ST_Singleton<StatusPoints>.GetInstance().AddTotalPoint(2));
		Tap(aMain, "Top/Buttons/Status");
		Menu_Status aMenu = Menu<Menu_Status>("Menu_Status");
		Assert.True(EngineLoop.RunUntil(() => Open(aMenu), 3f));
		StatusPoints aPoints = ST_Singleton<StatusPoints>.GetInstance();
		Player.Status aHealth = ST_Singleton<Players>.GetInstance().GetCurrent().GetStatus(StatusType.HEALTH);

		Tap(aMenu, "Status_0/Add");
		Tap(aMenu, "Status_0/Add");
		// Both Adds went to health, emptying the pool, so Add is disabled.
		Assert.Equal(2, aHealth.GetPoint());
		Assert.Equal(0, aPoints.GetUsablePoint());
		Assert.Equal("0", Shown(aMenu.Points));
		Assert.False(aMenu.UIStatuses[0].AddButton.IsEnable());
		Tap(aMenu, "Status_0/Sub");
		Assert.Equal(1, aHealth.GetPoint());
		Assert.Equal(1, aPoints.GetUsablePoint());
		// Reset returns every point placed in the status back to the pool.
		Tap(aMenu, "ResetStatus");
		Assert.Equal(0, aHealth.GetPoint());
		Assert.Equal(2, aPoints.GetUsablePoint());
		// Status_1 is the jump-distance row, as the assertion after the reload checks.
		Tap(aMenu, "Status_1/Add");

		// the game's next save (here the one a climb's start makes) writes them
		ST_Singleton<ST_GameData>.GetInstance().Save();
		// A new run on the saved prefs must find the point in jump distance and one point left in
		// the pool.
		EnterHome();
		Player aMan = ST_Singleton<Players>.GetInstance().GetCurrent();
		Assert.Equal(1, aMan.GetStatus(StatusType.JUMP_DISTANCE).GetPoint());
		Assert.Equal(1, ST_Singleton<StatusPoints>.GetInstance().GetUsablePoint());
	}

	// Menu_StatusPoint, opened from the status menu.
	static Menu_StatusPoint OpenStatusPoint(Menu_Main iMain)
	{
		Tap(iMain, "Top/Buttons/Status");
		Menu_Status aStatus = Menu<Menu_Status>("Menu_Status");
		Assert.True(EngineLoop.RunUntil(() => Open(aStatus), 3f));
		Tap(aStatus, "BuyStatusPoint");
		Menu_StatusPoint aMenu = Menu<Menu_StatusPoint>("Menu_StatusPoint");
		Assert.True(EngineLoop.RunUntil(() => Open(aMenu), 3f));
		EngineLoop.Run(0.2f);
		return aMenu;
	}

	/// <summary>
	/// 4800 coins plus the 100 bonus gives 4900 on screen. The menu starts at one point, and Add
	/// makes two at 2000 each, so 4000 in total. After the purchase, 4900 - 4000 leaves 900.
	/// </summary>
	[Fact]
	public void BuyingStatusPointsTakesTwoThousandCoinsAPoint()
	{
		Menu_StatusPoint aMenu = OpenStatusPoint(StartHome(4800));
		Assert.Equal("4,900", Shown(aMenu.CurrentCoin));
		Tap(aMenu, "Window/Add");
		Assert.Equal("4,000", Shown(aMenu.TotalPrice));
		Assert.False(aMenu.AddButton.IsEnable());		// a third point would be 6,000
		Tap(aMenu, "Window/Buy");
		Assert.Equal(Text("StatusPoint_PurchaseQuestion"), Answer("Yes"));
		Assert.Equal(Text("StatusPoint_PurchaseSucceeded"), Answer("OK"));
		Assert.Equal(900, ST_Singleton<Coins>.GetInstance().GetPossessCount());
		Assert.Equal(2, ST_Singleton<StatusPoints>.GetInstance().GetTotalPoint());
		Assert.Equal("900", Shown(aMenu.CurrentCoin));
	}

	/// <summary>
	/// The save holds max-1 points; buying two would reach max+1, so the buy is refused after the
	/// Yes and neither coins nor points change.
	/// </summary>
	[Fact]
	public void BuyingStatusPointsIsRefusedBeyondTheCapOrTheCoins()
	{
		StatusPoints aPoints = null;
		Menu_StatusPoint aMenu = OpenStatusPoint(StartHome(10000, () => ST_Singleton<StatusPoints>.GetInstance().AddTotalPoint(ST_Singleton<StatusPoints>.GetInstance().GetPointMax() - 1)));
		aPoints = ST_Singleton<StatusPoints>.GetInstance();
		Tap(aMenu, "Window/Add");
		Tap(aMenu, "Window/Buy");
		Answer("Yes");
		Assert.Equal(Text("StatusPoint_TooManyPocket", aPoints.GetPointMax()), Answer("OK"));
		Assert.Equal(10100, ST_Singleton<Coins>.GetInstance().GetPossessCount());
		Assert.Equal(aPoints.GetPointMax() - 1, aPoints.GetTotalPoint());

		// With 1999 coins, even a single 2000-coin point is unaffordable, so the buy is refused
		// for lack of money.
		ST_Singleton<Coins>.GetInstance().SetPossessCount(1999);
		Tap(aMenu, "Window/Sub");
		Tap(aMenu, "Window/Buy");
		Assert.Equal(Text("Common_MoneyInShortage"), Answer("OK"));
		Assert.Equal(1999, ST_Singleton<Coins>.GetInstance().GetPossessCount());
	}

	/// <summary>
	/// 900 coins plus the bonus makes 1000, which the first grade-up of skill 2 uses entirely; the
	/// second grade-up finds 0 coins and is refused.
	/// </summary>
	[Fact]
	public void SkillGradeUpAsksThenRaisesTheLevelAndTakesTheCoins()
	{
		Menu_Main aMain = StartHome(900);
		Tap(aMain, "Top/Buttons/Skill");
		Menu_Skill aMenu = Menu<Menu_Skill>("Menu_Skill");
		Assert.True(EngineLoop.RunUntil(() => Open(aMenu), 3f));
		Player aMan = ST_Singleton<Players>.GetInstance().GetCurrent();

		Tap(aMenu, "Skill_2/Icon/SkillIcon_002");
		Assert.Equal(Skills.GetName(2), aMenu.Name.Text);
		Tap(aMenu, "GradeUp");
		Assert.Equal(Text("Skill_Upgrade_Question"), Answer("Yes"));
		Assert.Equal(1, aMan.GetSkillLevel(2));
		Assert.Equal(0, ST_Singleton<Coins>.GetInstance().GetPossessCount());
		// Slot 1 of SkillUIs is where skill 2's level is shown.
		Assert.Equal("01", aMenu.SkillUIs[1].LevelCurrent.Text);

		Tap(aMenu, "GradeUp");
		Assert.Equal(Text("Common_MoneyInShortage"), Answer("OK"));
		Assert.Equal(1, aMan.GetSkillLevel(2));
	}

	/// <summary>
	/// 7900 coins plus the bonus makes 8000. Skin 2 takes 3000, leaving 5000, and the woman takes
	/// the remaining 5000, leaving 0, so her skin 6 cannot be bought.
	/// </summary>
	[Fact]
	public void CostumeBuysAndEquipsSkinsAndTheOtherCharacter()
	{
		Menu_Main aMain = StartHome(7900);
		Menu_Costume aMenu = Menu<Menu_Costume>("Menu_Costume");
		Players aPlayers = ST_Singleton<Players>.GetInstance();
		Player aMan = aPlayers.GetPlayer(Gender.MAN);
		Coins aCoins = ST_Singleton<Coins>.GetInstance();

		Tap(aMenu, "Skin_1/Image/UI_CharacterImage_01_002");
		// Equip stays hidden while the selected skin is still locked.
		Assert.False(aMenu.Equip.activeSelf);
		Tap(aMenu, "Buy");
		Assert.Equal(Text("Costume_PurchaseQuestion"), Answer("Yes"));
		Assert.Equal(Text("Costume_PurchaseSucceeded"), Answer("OK"));
		Assert.True(aMan.GetSkin(2).IsUnlocked());
		Assert.Equal(5000, aCoins.GetPossessCount());
		Tap(aMenu, "Equip");
		Assert.Equal(2, aMan.GetCurrentSkin().GetID());
		Assert.True(aMenu.Equipped.activeSelf);

		// The woman tab selects the character itself, so Buy buys her rather than a skin.
		Tap(aMenu, "Woman/Button");
		Tap(aMenu, "Buy");
		Assert.Equal(Text("Character_PurchaseQuestion"), Answer("Yes"));
		Assert.Equal(Text("Character_PurchaseSucceeded"), Answer("OK"));
		Player aWoman = aPlayers.GetPlayer(Gender.WOMAN);
		Assert.True(aWoman.IsUnlocked());
		Assert.Equal(0, aCoins.GetPossessCount());
		Tap(aMenu, "Equip");
		Assert.Same(aWoman, aPlayers.GetCurrent());

		Tap(aMenu, "Skin_2/Image/UI_CharacterImage_02_006");
		Tap(aMenu, "Buy");
		Assert.Equal(Text("Common_MoneyInShortage"), Answer("OK"));
		Assert.False(aWoman.GetSkin(6).IsUnlocked());
	}

	/// <summary>
	/// With no billing available, entering the store and pressing a product both give the limited
	/// notice, and coins stay at the bonus's 100.
	/// </summary>
	[Fact]
	public void StoreIsLimitedWithoutBillingAndGrantsAReportedPurchase()
	{
		Menu_Main aMain = StartHome(0);
		Tap(aMain, "Top/Store");
		Menu_Store aStore = Menu<Menu_Store>("Menu_Store");
		Assert.Equal(Text("Store_PurchaseLimited"), Answer("OK"));
		Tap(aStore, "Product_0/Button");
		Assert.Equal(Text("Store_PurchaseLimited"), Answer("OK"));
		Assert.Equal(100, ST_Singleton<Coins>.GetInstance().GetPossessCount());

		// the billing service reports a purchase
		ST_PurchaseManager.PurchaseSucceededEvent("coin_pack_10000");
		// A granted purchase shows its own dialog, not Dialog_Common.
		STEZ_Dialog aDialog = Menu<STEZ_Dialog>("Dialog_Purchase");
		Assert.True(EngineLoop.RunUntil(() => Open(aDialog), 3f));
		Assert.Equal(Text("Store_PurchaseSucceeded"), aDialog.Message.Text);
		Assert.Equal(10100, ST_Singleton<Coins>.GetInstance().GetPossessCount());
		Assert.Equal("10,100", Shown(aStore.CoinCount));
		// One effect is spawned under the store's effect locator for the grant.
		Assert.Equal(1, aStore.EffectLocator.childCount);
		// a star pack adds bought stars; a refund takes the coins back
		ST_PurchaseManager.PurchaseSucceededEvent("star_pack_3");
		int aStars = ST_Singleton<Products>.GetInstance().GetProduct("star_pack_3").Count;
		Assert.Equal(aStars, ST_Singleton<Game>.GetInstance().GetPurchasedStar());
		// The refund takes back the pack's 10000, returning coins from 10100 to 100.
		ST_PurchaseManager.PurchaseRefundedEvent("coin_pack_10000");
		Assert.Equal(100, ST_Singleton<Coins>.GetInstance().GetPossessCount());

		// a grant is saved at once
		EnterHome();
		Assert.Equal(aStars, ST_Singleton<Game>.GetInstance().GetPurchasedStar());
	}

	/// <summary>
	/// The first home visit pays 100 coins with its message; a second run on the same save and day
	/// finds sBonusMessage null and no coins added.
	/// </summary>
	[Fact]
	public void DailyBonusOpensOnTheFirstVisitOfTheDayOnly()
	{
		StartHome(0);
		Assert.Equal(Text("DailyBonus_Message_COIN", 100), sBonusMessage);
		Assert.Equal(100, ST_Singleton<Coins>.GetInstance().GetPossessCount());

		EnterHome();
		Assert.Null(sBonusMessage);
		Assert.Equal(100, ST_Singleton<Coins>.GetInstance().GetPossessCount());
	}

	[Fact]
	public void ReviewPromptIsAskedOnceStageTwoIsUnlocked()
	{
		// what unlocking stage 2 leaves in the save (Menu_Stage sets the flag and saves)
		StartHome(0, () => ST_Singleton<Game>.GetInstance().SetReviewQuestion(true));
		Assert.Equal(Text("ReviewMessage"), Answer("Yes"));
		Assert.False(ST_Singleton<Game>.GetInstance().IsReviewQuestion());

		// the game's next save keeps the answer
		ST_Singleton<ST_GameData>.GetInstance().Save();
		EnterHome();
		// After the Yes was saved, the next run opens no common dialog at home.
		Assert.False(ST_Singleton<ST_UIManager>.GetInstance().IsBootCommonDialog());
	}
}
