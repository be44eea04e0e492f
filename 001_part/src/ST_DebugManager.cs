using UnityEngine;

/// <summary>
/// Debug switches set from the debug menu; none is saved.
/// </summary>
public class ST_DebugManager : ST_Singleton<ST_DebugManager>
{
	private const string MENU_DEBUG = "Menu_Debug";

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

	protected override void Initialize()
	{
		mIsHideDebugButton = false;
		mIsDebugMenuBG = false;
		mIsDebugRender = false;
		mIsUnlockAll = false;
	}
}
