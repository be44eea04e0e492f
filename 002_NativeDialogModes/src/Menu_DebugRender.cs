/*
 * Debug overlay that, while debug rendering is on, shows measured frames per second, the touch
 * count and each active touch's finger ID, phase and position. Update counts frames and calls
 * UpdateStatus once every UpdateFrameSpan frames. UpdateStatus averages the real time that passed
 * since its last call over that span, and writes one label row per touch.
 */
using UnityEngine;
using System;

public class Menu_DebugRender : STEZ_Menu
{
	//========================================================
	// pwblic var member(s)
	//========================================================
	//--------------------------------------------------------
	// pwblic method member(s) overridden STEZ_Menu
	//--------------------------------------------------------
	public override void UpdateStatus()
	{
		ST_UIManager.Parameters parameters = ST_Core.GetInstance().UIManagerParameters;
		bool isDisableAds = Game.GetInstance().IsDisableAds();
		
		// Positioning.
		float y = parameters.BasedResolution.y * 0.5f - (isDisableAds ? 0.0f : parameters.AdViewSize.y);
		foreach(Transform anchor in AnchorTops)
		{
			Vector3 pos = anchor.localPosition;
			pos.y = y;
			anchor.localPosition = pos;
		}
		
		// Display
		float realTime = ST_Time.GetInstance().GetRealTime();
		// Real time since the previous UpdateStatus covers UpdateFrameSpan frames, so the division
		// below gives average seconds per frame: 0.5 s over 10 frames is 0.05 s, shown as "20.00".
		float deltaTime = realTime - mLastUpdateTime;
		ST_DebugManager debugManager = ST_DebugManager.GetInstance();
		if(debugManager.IsDebugRender()){
			// FPS
			FPSReal.Text = GetFPSString(deltaTime / UpdateFrameSpan);
			
			// Touch
			ST_InputManager im = ST_InputManager.GetInstance();
			int touchCount = im.GetTouchCount();
			TouchCount.Text = touchCount.ToString();
			ST_InputManager.Touch touch = new ST_InputManager.Touch();
			for(int k = 0; k < Touches.Length; k++)
			{
				// Label rows beyond the current touch count are cleared, so touches that have
				// ended do not leave stale text.
				if(k < touchCount)
				{
					im.GetTouch(out touch, k);
					Touches[k].Text = String.Format("FingerID[{0}] Phase[{1}] {2}", touch.FingerID, touch.Phase, touch.Position);
				}
				else
				{
					Touches[k].Text = String.Empty;
				}
			}
		}
		
		// Updated even while debug rendering is off, so the first reading after turning it on
		// measures only the last span.
		mLastUpdateTime = realTime;
	}
	
	//--------------------------------------------------------
	// protected method(s) overridden from STEZ_Menu.
	//--------------------------------------------------------
	protected override void OnBack()
	{
	}
	
	//========================================================
	// pwblic var member(s)
	//========================================================
	public Transform[] AnchorTops;
	public int UpdateFrameSpan;
	public SpriteText FPSDefine = null;
	public SpriteText FPSReal = null;
	public SpriteText TouchCount = null;
	public SpriteText[] Touches;
	
	private int mFrameCount;
	private float mLastUpdateTime;
	
	//========================================================
	// protected method member(s)
	//========================================================
	protected override void Awake()
	{
		base.Awake();
		
		mFrameCount = 0;
		mLastUpdateTime = 0.0f;
		
		// Shows the frame rate implied by the delta time ST_Time reports at Awake, next to the
		// measured rate.
		FPSDefine.Text = GetFPSString(ST_Time.GetInstance().GetDeltaTime());
	}
	private void Update()
	{
		// Clamped to at least 1 each frame, so an inspector value of 0 or less cannot stop the
		// updates or divide by zero.
		UpdateFrameSpan = Mathf.Max(UpdateFrameSpan, 1);
		
		if(mFrameCount >= UpdateFrameSpan)
		{
			UpdateStatus();
			mFrameCount = 0;
		}
		
		mFrameCount++;
	}
	
	//--------------------------------------------------------
	// private method member(s)
	//--------------------------------------------------------
	private string GetFPSString(float iSPF)
	{
		return String.Format("{0:00.00}", 1.0f / iSPF);
	}
}
