/*
 * Debug menu that shows and edits game state: debug display flags, ads, wind, perfect-jump mode,
 * daily bonus, coins, player, stage and status points, plus reset and quit. Button presses are
 * dispatched by GameObject name to the singleton managers, and every change that takes effect is
 * followed by UpdateStatus, which repositions the top anchors and rewrites each label from the
 * managers' current values. Grouped Add/Sub buttons arrive as an STEZ_ButtonGroup, and GetCaller
 * tells which side was pressed. The coin step size is the only state the menu keeps itself;
 * everything else is read back from the managers.
 */
using UnityEngine;
using System;

public class Menu_Debug : STEZ_Menu
{
	//========================================================
	// pwblic var member(s)
	//========================================================
	public Transform[] AnchorTops;
	public STEZ_PagingList PageList;
	public STEZ_ScrollListItem[] Pages;
	public Renderer Background;
	public SpriteText HideDebugButton;
	public SpriteText DebugMenuBG;
	public SpriteText DebugRender;
	public SpriteText CurrentStage;
	public SpriteText DisableAds;
	public SpriteText UnlockAll;
	public SpriteText CurrentStatusPoints;
	public SpriteText PerfectMode;
	public SpriteText CurrentPlayer;
	public SpriteText DisableWind;
	public SpriteText DailyBonusPayable;
	public SpriteText DailyBonusDay;
	public SpriteText Coin;
	public SpriteText CoinAdd;
	
	/// <summary>
	/// Amount the Coin Add/Sub buttons apply, stepped by the CoinAdd buttons and kept between 0 and
	/// 100000000.
	/// </summary>
	private int mCoinAdd;
	
	/// <summary>
	/// Static, so the guard in UpdateStatus is shared by every instance of this menu.
	/// </summary>
	private static bool sIsUpdating = false;
	
	//--------------------------------------------------------
	// protected method member(s)
	//--------------------------------------------------------
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		
		// Rebuilds the paging list from the Pages array on each BringIn, so pages do not pile up
		// when the menu is shown again.
		PageList.ClearItems(false);
		foreach(STEZ_ScrollListItem page in Pages)
		{
			PageList.AddItem(page);
		}
		UpdateStatus();
	}
	
	//========================================================
	// pwblic method member(s)
	//========================================================
	//--------------------------------------------------------
	// pwblic method member(s) overridden STEZ_Menu
	//--------------------------------------------------------
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_DebugManager debugManager = ST_DebugManager.GetInstance();
		Game game = Game.GetInstance();
		
		if(iButton.name == "HideDebugButton"){
			debugManager.SetHideDebugButton(!debugManager.IsHideDebugButton());
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "DebugMenuBG"){
			debugManager.SetDebugMenuBG(!debugManager.IsDebugMenuBG());
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "DebugRender"){
			debugManager.SetDebugRender(!debugManager.IsDebugRender());
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "UnlockAll"){
			debugManager.SetUnlockAll(!debugManager.IsUnlockAll());
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "DisableAds"){
			game.SetDisableAds(!game.IsDisableAds());
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "DisableWind"){
			ClimbDownManager mainGameManager = ClimbDownManager.GetInstance();
			if(mainGameManager != null)
			{
				WindController windController = mainGameManager.windController;
				if(windController != null)
				{
					windController.SetEnable(!windController.IsEnable());
					UpdateStatus();
				}
			}
			return(true);
		}else
		if(iButton.name == "DailyBonusPayable"){
			DailyBonuses dailyBonuses = DailyBonuses.GetInstance();
			// Treats the count as a flag: any positive count becomes 0, and 0 becomes 1.
			dailyBonuses.SetPayableBonusCount((dailyBonuses.GetPayableBonusCount() > 0) ? 0 : 1);
			UpdateStatus();
			return(true);
		}else
		if(iButton.name == "PerfetJumpMode"){
			ClimbDownManager mainGameManager = ClimbDownManager.GetInstance();
			if(mainGameManager != null)
			{
				JumpController jumpController = mainGameManager.jumpController;
				jumpController.SetDebugPerfectMode(!jumpController.IsDebugPerfectMode());
				UpdateStatus();
			}
			return(true);
		}

		// Names above are checked first; only presses that did not match them reach the group
		// checks here.
		STEZ_ButtonGroup group = iButton as STEZ_ButtonGroup;
		if(group != null){
			if(group.name == "Coin"){
				Coins coins = Coins.GetInstance();
				STEZ_ButtonAction action = group.GetCaller();
				if(action.name == "Add")
				{
					// Sub passes the same amount negated, so one step size serves both directions.
					coins.AddPossessCount(mCoinAdd);
					UpdateStatus();
				}
				else
				if(action.name == "Sub")
				{
					coins.AddPossessCount(-mCoinAdd);
					UpdateStatus();
				}
				return(true);
			}else
			if(group.name == "CoinAdd"){
				STEZ_ButtonAction action = group.GetCaller();
				
				// Finds the largest power of ten not above mCoinAdd, with a minimum of 1, so each
				// step changes the leading digit: 0 and 9 give 1, and 10 through 99 give 10.
				int coef = 1;
				while(mCoinAdd >= (coef * 10))
				{
					coef *= 10;
				}
				
				if(action.name == "Add")
				{
					// Add examples: 9 becomes 10, 10 becomes 20, 95 becomes 105.
					mCoinAdd = Mathf.Min(mCoinAdd + coef, 100000000);
					UpdateStatus();
				}
				else
				if(action.name == "Sub")
				{
					// At an exact power of ten the step drops one digit, so 10 goes to 9 rather
					// than 0 and 100 goes to 90.
					if(coef == mCoinAdd)
					{
						coef /= 10;
					}
					mCoinAdd = Mathf.Max(mCoinAdd - coef, 0);
					UpdateStatus();
				}
				return(true);
			}else
			if(group.name == "CurrentPlayer"){
				Players players = Players.GetInstance();
				if(players != null){
					STEZ_ButtonAction action = group.GetCaller();
					if(action.name == "Add")
					{
						// Players are stepped by ID, and the change is made only when GetPlayer
						// finds a player with the new ID, so the ends of the range leave the
						// selection as it is.
						int id = players.GetCurrent().GetID() + 1;
						Player player = players.GetPlayer(id);
						if(player != null)
						{
							players.SetCurrent(player);
							UpdateStatus();
						}
					}
					else
					if(action.name == "Sub")
					{
						int id = players.GetCurrent().GetID() - 1;
						Player player = players.GetPlayer(id);
						if(player != null)
						{
							players.SetCurrent(player);
							UpdateStatus();
						}
					}
				}
				return(true);
			}else
			if(group.name == "CurrentStage"){
				Stages stages = Stages.GetInstance();
				Stage current = stages.GetCurrent();
				if(current != null){
					STEZ_ButtonAction action = group.GetCaller();
					if(action.name == "Add")
					{
						// Stages move through GetNext and GetPrevious; a null neighbour at either
						// end leaves the current stage in place.
						current = current.GetNext();
						if(current != null)
						{
							stages.SetCurrent(current);
							UpdateStatus();
						}
					}
					else
					if(action.name == "Sub")
					{
						current = current.GetPrevious();
						if(current != null)
						{
							stages.SetCurrent(current);
							UpdateStatus();
						}
					}
				}
				return(true);
			}else
			if(group.name == "StatusPoints"){
				StatusPoints sp = StatusPoints.GetInstance();
				if(sp != null)
				{
					STEZ_ButtonAction action = group.GetCaller();
					if(action.name == "Add")
					{
						sp.AddTotalPoint(+1);
						UpdateStatus();
					}else
					if(action.name == "Sub")
					{
						sp.AddTotalPoint(-1);
						UpdateStatus();
					}
				}
				return(true);
			}else
			if(group.name == "DailyBonusDay"){
				DailyBonuses dailyBonuses = DailyBonuses.GetInstance();
				STEZ_ButtonAction action = group.GetCaller();
				if(action.name == "Add")
				{
					// Clamps the index to the bonus table, 0 to Length - 1; the label shows the
					// index plus one, so index 0 appears as day 1.
					dailyBonuses.SetPayableBonusIndex(Mathf.Min(dailyBonuses.GetPayableBonusIndex() + 1, dailyBonuses.GetDailyBonuses().Length - 1));
					UpdateStatus();
				}else
				if(action.name == "Sub")
				{
					dailyBonuses.SetPayableBonusIndex(Mathf.Max(dailyBonuses.GetPayableBonusIndex() - 1, 0));
					UpdateStatus();
				}
				return(true);
			}else
			if(group.name == "ForceFinish"){
				ClimbDownManager mainGameManager = ClimbDownManager.GetInstance();
				// Goal and TimeUp are sent only while a game is in progress; otherwise the press
				// is consumed and nothing happens.
				if(mainGameManager != null && mainGameManager.isPlaying){
					STEZ_ButtonAction action = group.GetCaller();
					if(action.name == "Goal")
					{
						mainGameManager.Goal();
						UpdateStatus();
					}else
					if(action.name == "TimeUp")
					{
						mainGameManager.TimeUp();
						UpdateStatus();
					}
				}
				return(true);
			}
		}
		
		if(iButton.name == "ResetGame")
		{
			ST_GameData.GetInstance().Reset();
			// Game data is reset before the title scene is requested, and the menu then terminates
			// itself.
			ST_SceneManager.GetInstance().RequestScene<Scene>(Scene.TITLE, true);
			Terminate();
			return(true);
		}else
		if(iButton.name == "QuitGame")
		{
			Application.Quit();
			return(true);
		}else
		
		return(base.OnButtonPressed(iButton));
	}
	public override void UpdateStatus()
	{
		// UpdateStatusAll is called below, and this flag makes any call that comes back into this
		// method while it runs return at once.
		if(sIsUpdating)
		{
			return;
		}
		
		sIsUpdating = true;

		ST_UIManager.Parameters parameters = ST_Core.GetInstance().UIManagerParameters;
		bool isDisableAds = Game.GetInstance().IsDisableAds();
		
		// Positioning
		float y = parameters.BasedResolution.y * 0.5f;
		y -= isDisableAds ? 0.0f : parameters.AdViewSize.y;
		
		foreach(Transform anchorTop in AnchorTops)
		{
			Vector3 pos = anchorTop.localPosition;
			pos.y = y;
			anchorTop.localPosition = pos;
		}
		
		// Display
		ST_DebugManager debugManager = ST_DebugManager.GetInstance();
		Game game = Game.GetInstance();
		Stage currentStage = Stages.GetInstance().GetCurrent();
		Player currentPlayer = Players.GetInstance().GetCurrent();
		DailyBonuses dailyBonuses = DailyBonuses.GetInstance();
		Coins coins = Coins.GetInstance();
		bool hasPayableDailyBonus = dailyBonuses.GetPayableBonusCount() > 0;
		HideDebugButton.Text = debugManager.IsHideDebugButton().ToString();
		DebugMenuBG.Text = debugManager.IsDebugMenuBG().ToString();
		DebugRender.Text = debugManager.IsDebugRender().ToString();
		UnlockAll.Text = debugManager.IsUnlockAll().ToString();
		DisableAds.Text = game.IsDisableAds().ToString();
		// IDs are zero-padded to three digits, so ID 7 shows as "[007]".
		CurrentStage.Text = String.Format("[{0:000}]", currentStage.ID);
		CurrentStatusPoints.Text = StatusPoints.GetInstance().GetTotalPoint().ToString();
		CurrentPlayer.Text = String.Format("[{0:000}]", currentPlayer.GetID());
		DailyBonusPayable.Text = hasPayableDailyBonus.ToString();
		DailyBonusDay.Text = (dailyBonuses.GetPayableBonusIndex() + 1).ToString();
		Coin.Text = String.Format("{0:0}", coins.GetPossessCount());
		CoinAdd.Text = String.Format("{0:0}", mCoinAdd);
		
		// Outside a game there is no ClimbDownManager, so fixed values are shown: perfect mode
		// False and wind disabled True.
		ClimbDownManager mainGameManager = ClimbDownManager.GetInstance();
		if(mainGameManager != null)
		{
			JumpController jumpController = mainGameManager.jumpController;
			PerfectMode.Text = jumpController.IsDebugPerfectMode().ToString();
			
			WindController windController = mainGameManager.windController;
			DisableWind.Text = (!windController.IsEnable()).ToString();
		}
		else
		{
			PerfectMode.Text = false.ToString();
			DisableWind.Text = (true).ToString();
		}
		
		Color inColor = Color.gray;
		Color outColor = Color.gray * 0.5f;
		// Multiplying a Color by 0.5 also halves its alpha, so alpha is set back to 1 to keep the
		// off labels fully opaque.
		outColor.a = 1.0f;
		HideDebugButton.SetColor(debugManager.IsHideDebugButton() ? inColor : outColor);
		DebugMenuBG.SetColor(debugManager.IsDebugMenuBG() ? inColor : outColor);
		DebugRender.SetColor(debugManager.IsDebugRender() ? inColor : outColor);
		UnlockAll.SetColor(debugManager.IsUnlockAll() ? inColor : outColor);
		DisableAds.SetColor(game.IsDisableAds() ? inColor : outColor);
		DailyBonusPayable.SetColor(hasPayableDailyBonus ? inColor : outColor);
		
		// Update child UIs.
		ST_UIManager.GetInstance().UpdateStatusAll();
		
		Background.enabled = debugManager.IsDebugMenuBG();
		
		sIsUpdating = false;
	}
}
