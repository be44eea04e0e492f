using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Paged help screen that builds its pages from prefabs named by HelpNumber and page index, shows
/// paging dots that follow the current page, and fades in on BringIn and out on Terminate. The
/// fades run through iTween ValueTo, which calls OnUpdateAlpha by name with each interpolated
/// value, and that method applies it as the alpha of the menu's STEZ_Color. UpdateStatus places the
/// top and center anchors around the ad area and asks each page to refresh itself.
/// </summary>
public class Menu_Help : STEZ_Menu
{
	//========================================================
	// pwblic var member(s)
	//========================================================
	public Transform[] AnchorTops = null;
	public Transform[] AnchorCenters = null;
	public Transform CoinLocator = null;
	
	public int HelpNumber;
	
	public int PageCount;
	
	public STEZ_PagingList PageList = null;
	public STEZ_PagingDots Dots;
	
	private bool mIsPressedInFrame;
	
	//========================================================
	// pwblic method member(s)
	//========================================================
	public override void Terminate ()
	{
		base.Terminate ();
		
		// Fades alpha from 1 to 0 over 0.3 s after the base termination, the reverse of the fade
		// in BringIn.
		Hashtable args = iTween.Hash();
		args.Add("from", 1.0f);
		args.Add("to", 0.0f);
		args.Add("time", 0.3f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("onupdate", "OnUpdateAlpha");
		
		iTween.ValueTo(this.gameObject, args);
	}
	
	public override void SetEnable (bool iEnable, bool iIsBlind)
	{
		base.SetEnable (iEnable, iIsBlind);
		
		// Forwards the enabled state to the paging list so page swiping follows the menu's state.
		PageList.SetEnabled(iEnable);
	}
	
	//--------------------------------------------------------
	// pwblic method member(s) overridden STEZ_Menu
	//--------------------------------------------------------
	public override void UpdateStatus()
	{
		// Positioning
		ST_UIManager.Parameters parameters = ST_Core.GetInstance().UIManagerParameters;
		bool isDisableAds = Game.GetInstance().IsDisableAds();
		
		float y = parameters.BasedResolution.y * 0.5f;
		y -= isDisableAds ? 0.0f : parameters.AdViewSize.y;
		foreach(Transform anchorTop in AnchorTops)
		{
			Vector3 pos = anchorTop.localPosition;
			pos.y = y;
			anchorTop.localPosition = pos;
		}
		
		// Center anchors move down by half the ad height, for example -50 for a 100-unit ad view.
		y = (isDisableAds ? 0.0f : parameters.AdViewSize.y) * -0.5f;
		foreach(Transform anchorCenter in AnchorCenters)
		{
			Vector3 pos = anchorCenter.localPosition;
			pos.y = y;
			anchorCenter.localPosition = pos;
		}
		
		// Update help pages.
		foreach(STEZ_ScrollListItem page in PageList.GetItems())
		{
			// Each page must carry a UI_HelpPage component, since its UpdateStatus is called
			// without a null check.
			UI_HelpPage uiHelpPage = page.GetComponent<UI_HelpPage>();
			uiHelpPage.UpdateStatus();
		}
	}

	public override bool OnButtonPressed (STEZ_ButtonAction iButton)
	{
		if(mIsPressedInFrame)
		{
			return(false);
		}
		
		return(base.OnButtonPressed (iButton));
	}
	
	//========================================================
	// protected method member(s)
	//========================================================
	protected override void OnBack ()
	{
		base.OnBack ();
		
		mIsPressedInFrame = true;
	}
	protected override void BringIn (GameObject iResumeObject)
	{
		base.BringIn (iResumeObject);
		
		ST_UIManager ui = ST_UIManager.GetInstance();
		
		// Setup pages.
		PageList.ClearItems(true);
		// Page prefab names take the help number in two digits and a one-based page number in
		// three: HelpNumber 2, first page gives "UI_HelpPage_02_001".
		for(int i = 0; i < PageCount; i++)
		{
			UI_HelpPage page = ui.Create<UI_HelpPage>(
				String.Format("UI_HelpPage_{0:00}_{1:000}", HelpNumber, (i + 1))
			);
			PageList.AddItem(page.GetComponent<STEZ_ScrollListItem>());
		}
		
		// Setup Dots.
		Dots.SetUp(PageList.GetItemCount());
		
		PageList.SetCurrentPage(0);
		UpdateStatus();
		
		// Alpha is set to 0 before the fade starts so the menu does not flash at full opacity for
		// a frame.
		OnUpdateAlpha(0.0f);
		
		Hashtable args = iTween.Hash();
		args.Add("from", 0.0f);
		args.Add("to", 1.0f);
		args.Add("time", 0.3f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("onupdate", "OnUpdateAlpha");
		
		iTween.ValueTo(this.gameObject, args);
	}
	
	protected override void Awake()
	{
		base.Awake();
		
		mIsPressedInFrame = false;
	}
	
	protected override void Start()
	{
		base.Start();
		// Starts invisible so nothing shows before BringIn fades the menu in.
		OnUpdateAlpha(0.0f);
	}

	private void Update()
	{
		// Copies the current page to the dots every frame, so swipes are reflected without an
		// event.
		Dots.SetIndex(PageList.GetCurrentPage());
	}

	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}

	private void OnUpdateAlpha(float iAlpha)
	{
		STEZ_Color self = GetComponent<STEZ_Color>();
		self.SetAlpha(iAlpha);
	}
}
