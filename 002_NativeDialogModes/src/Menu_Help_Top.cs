using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Help index menu: BringIn fills each index button's label with localized text and fades the menu
/// in, and each of the three index buttons opens the matching Menu_Help_00N menu with this menu as
/// the resume object. UpdateStatus keeps the top and center anchors clear of the ad area. Presses
/// are refused during scene changes, while terminating or disabled, and after a press or back in
/// the same frame, until LateUpdate clears the flag. Fades go through iTween ValueTo calling
/// OnUpdateAlpha by name, which sets the alpha of this object's STEZ_Color.
/// </summary>
public class Menu_Help_Top : STEZ_Menu
{
	//========================================================
	// pwblic var member(s)
	//========================================================
	public Transform[] AnchorTops;
	public Transform[] AnchorCenters;
	public GameObject[] TopIndices;
	
	private bool mIsPressedInFrame;
	
	//========================================================
	// pwblic method member(s)
	//========================================================
	public override void Terminate ()
	{
		base.Terminate ();
		
		// Fades alpha from 1 to 0 over 0.3 s once termination begins.
		Hashtable args = iTween.Hash();
		args.Add("from", 1.0f);
		args.Add("to", 0.0f);
		args.Add("time", 0.3f);
		args.Add("easetype", iTween.EaseType.linear);
		args.Add("onupdate", "OnUpdateAlpha");
		
		iTween.ValueTo(this.gameObject, args);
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
		// Top anchors sit at half the base height, lowered by the ad height while ads are shown.
		y -= isDisableAds ? 0.0f : parameters.AdViewSize.y;
		foreach(Transform anchorTop in AnchorTops)
		{
			Vector3 pos = anchorTop.localPosition;
			pos.y = y;
			anchorTop.localPosition = pos;
		}
		
		// Center anchors are lowered by half the ad height, or stay at 0 without ads.
		y = (isDisableAds ? 0.0f : parameters.AdViewSize.y) * -0.5f;
		foreach(Transform anchorCenter in AnchorCenters)
		{
			Vector3 pos = anchorCenter.localPosition;
			pos.y = y;
			anchorCenter.localPosition = pos;
		}
	}

	public override bool OnButtonPressed (STEZ_ButtonAction iButton)
	{
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
		ST_UIManager uiManager = ST_UIManager.GetInstance();
		
		if(sceneManager.IsChangeScene())
		{
			return(false);
		}
		
		if(IsTerminate())
		{
			return(false);
		}
		
		if(!IsEnable())
		{
			return(false);
		}
		
		if(mIsPressedInFrame)
		{
			return(false);
		}
		
		if(iButton.name == "TopIndex_01")
		{
			// BootMenu's result is ignored; the press is consumed and the frame guard is set
			// whether or not the help menu opened.
			if(uiManager.BootMenu("Menu_Help_001", this.gameObject))
			{
			}
			mIsPressedInFrame = true;
			return(true);
		}
		else
		if(iButton.name == "TopIndex_02")
		{
			if(uiManager.BootMenu("Menu_Help_002", this.gameObject))
			{
			}
			mIsPressedInFrame = true;
			return(true);
		}
		else
		if(iButton.name == "TopIndex_03")
		{
			if(uiManager.BootMenu("Menu_Help_003", this.gameObject))
			{
			}
			mIsPressedInFrame = true;
			return(true);
		}
		else
		return(base.OnButtonPressed (iButton));
	}
	
	//========================================================
	// protected method member(s)
	//========================================================
	protected override void OnBack ()
	{
		base.OnBack ();
		
		// Blocks other presses for the rest of the frame after back is handled.
		mIsPressedInFrame = true;
	}
	protected override void BringIn (GameObject iResumeObject)
	{
		base.BringIn (iResumeObject);
		
		ST_GameStrings gameStrings = ST_GameStrings.GetInstance();
		for(int i = 0; i < TopIndices.Length; i++)
		{
			// Keys are one-based and three-digit: the first index button reads
			// "Help_Index_Text_001".
			string key = String.Format("Help_Index_Text_{0:000}", i + 1);
			SpriteText components = TopIndices[i].GetComponentInChildren<SpriteText>();
			// Buttons without a SpriteText child keep their existing text.
			if(components != null){
				components.Text = gameStrings.GetString(key);
			}
		}
		
		UpdateStatus();
		
		// Alpha is zeroed before the 0-to-1 fade, over 0.3 s, so the menu does not appear at full
		// opacity first.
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
		// Starts invisible until BringIn fades the menu in.
		OnUpdateAlpha(0.0f);
	}

	private void LateUpdate()
	{
		// Runs after all Update calls, so the press guard lasts exactly one frame.
		mIsPressedInFrame = false;
	}

	private void OnUpdateAlpha(float iAlpha)
	{
		STEZ_Color self = GetComponent<STEZ_Color>();
		self.SetAlpha(iAlpha);
	}
}
