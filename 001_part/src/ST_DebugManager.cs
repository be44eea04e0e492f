using UnityEngine;

/// <summary>
/// Debug switches set from the debug menu; none is saved. In a development build shows the debug
/// button over every screen (unless hidden), which opens the debug menu, and the debug render
/// overlay while it is on.
/// </summary>
public class ST_DebugManager : ST_Singleton<ST_DebugManager>, STEZ_IController
{
	private const string MENU_DEBUG = "Menu_Debug";
	private const string MENU_DEBUG_RENDER = "Menu_DebugRender";
	private const string DEBUG_BUTTON = "UI_DebugButton";

	private STEZ_Button mDebugButton;

	private bool mIsHideDebugButton;
	private bool mIsDebugMenuBG;
	private bool mIsDebugRender;
	private bool mIsUnlockAll;

	/// <summary>
	/// Whether the debug menu is open.
	/// </summary>
	public bool IsDebugMenu()
	{
		STEZ_Menu aMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<STEZ_Menu>(MENU_DEBUG, false);
		return ((aMenu != null) && aMenu.IsBoot());
	}

	public bool IsHideDebugButton() { return mIsHideDebugButton; }
	public void SetHideDebugButton(bool iIs) { mIsHideDebugButton = iIs; }

	public bool IsDebugMenuBG() { return mIsDebugMenuBG; }
	public void SetDebugMenuBG(bool iIs) { mIsDebugMenuBG = iIs; }

	public bool IsDebugRender() { return mIsDebugRender; }
	public void SetDebugRender(bool iIs) { mIsDebugRender = iIs; }

	public bool IsUnlockAll() { return mIsUnlockAll; }
	public void SetUnlockAll(bool iIs) { mIsUnlockAll = iIs; }

	/// <summary>
	/// The debug button was pressed: opens the debug menu.
	/// </summary>
	public bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		return ST_UIManager.GetInstance().BootMenu(MENU_DEBUG);
	}

	protected override void Initialize()
	{
		mIsHideDebugButton = false;
		mIsDebugMenuBG = false;
		mIsDebugRender = false;
		mIsUnlockAll = false;
	}

	private void Start()
	{
		mDebugButton = ST_UIManager.GetInstance().Create<STEZ_Button>(DEBUG_BUTTON, transform);
		mDebugButton.SetUp();
	}

	private void Update()
	{
		mDebugButton.gameObject.SetActive(Debug.isDebugBuild && !mIsHideDebugButton && !IsDebugMenu());

		// The render overlay is up while debug render is on.
		STEZ_Menu aRender = ST_UIManager.GetInstance().GetMenu<STEZ_Menu>(MENU_DEBUG_RENDER, mIsDebugRender);
		if ((aRender != null) && (aRender.IsBoot() != mIsDebugRender))
		{
			if (mIsDebugRender)
			{
				aRender.Boot(null);
			}
			else
			{
				aRender.Terminate();
			}
		}
	}
}
