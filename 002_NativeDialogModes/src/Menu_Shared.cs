/*
 * Hosts one sub-menu at a time. BootSubMenu swaps in a named menu, and a coroutine waits until the
 * previous sub-menu is no longer booted before it calls OnBootSubMenu and boots the new one.
 * mIsBootRequest marks that wait and refuses overlapping requests. Update clears a sub-menu that
 * has stopped being booted and calls OnTerminateSubMenu.
 */
using UnityEngine;
using System.Collections;

public class Menu_Shared : STEZ_Menu
{
	private STEZ_Menu mSubMenu;

	private bool mIsBootRequest;

	public bool IsBootRequest()
	{
		return mIsBootRequest;
	}

	public bool IsSubMenu()
	{
		return mSubMenu != null;
	}

	public bool BootSubMenu(string iName)
	{
		if (mIsBootRequest)
		{
			return false;
		}
		STEZ_Menu aPreviousMenu = mSubMenu;
		mSubMenu = ST_Singleton<ST_UIManager>.GetInstance().GetMenu<STEZ_Menu>(iName, true);
		StartCoroutine(BootSubMenuProcess(aPreviousMenu));
		return true;
	}

	protected virtual void OnBootSubMenu(STEZ_Menu iSubMenu)
	{
	}

	protected virtual void OnTerminateSubMenu(STEZ_Menu iSubMenu)
	{
	}

	protected bool DispachToSubMenu(STEZ_ButtonAction iButton)
	{
		if (mSubMenu != null && mSubMenu.IsBoot())
		{
			mSubMenu.OnButtonPressed(iButton);
			return true;
		}
		return false;
	}

	private IEnumerator BootSubMenuProcess(STEZ_Menu iPreviousMenu)
	{
		mIsBootRequest = true;
		while (iPreviousMenu != null && iPreviousMenu.IsBoot())
		{
			yield return null;
		}
		OnBootSubMenu(mSubMenu);
		ST_Singleton<ST_UIManager>.GetInstance().BootMenu(mSubMenu.name);
		mIsBootRequest = false;
	}

	protected override void Awake()
	{
		base.Awake();
		mSubMenu = null;
		mIsBootRequest = false;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mSubMenu = null;
		mIsBootRequest = false;
	}

	protected virtual void Update()
	{
		// Checking !mIsBootRequest keeps a sub-menu that is still waiting to boot from being
		// treated as terminated.
		if (mSubMenu != null && !mIsBootRequest && !mSubMenu.IsBoot())
		{
			STEZ_Menu aSubMenu = mSubMenu;
			mSubMenu = null;
			OnTerminateSubMenu(aSubMenu);
		}
	}
}
