/*
 * Status-allocation menu: the player's statuses are paired by index with the UI_Status widgets,
 * and each status group button carries a Player.Status parameter. Pressing one moves a cursor to
 * that widget and, from its Add or Sub caller, changes the status by one point, passing the value
 * AddPoint returns to StatusPoints.AddUsedPoint. ResetStatusPoints returns every point the same
 * way. UpdateStatus redraws the usable-point count and every UI_Status.
 */
using UnityEngine;

public class Menu_Status : STEZ_Menu
{
	public Transform[]	AnchorTops;
	public Transform[]	AnchorCenters;

	public STEZ_String	Points;
	public UI_Status[]	UIStatuses;

	bool			mIsPressedInFrame;

	/// <summary>
	/// The widget whose cursor is showing; null until the first status press.
	/// </summary>
	UI_Status		mCurrentStatus;

	Transform		mModel;

	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager	scene	= ST_Singleton<ST_SceneManager>.GetInstance();

		if(scene.IsChangeScene())	{ return false; }
		if(IsTerminate())			{ return false; }
		if(!IsEnable())				{ return false; }

		if(mIsPressedInFrame)		{ return false; }

		ST_UIManager	ui	= ST_Singleton<ST_UIManager>.GetInstance();

		if(ui.IsBootCommonDialog())		{ return false; }
		if(ui.IsBootPurchaseDialog())	{ return false; }

		if(iButton.name == "ResetStatus")
		{
			ResetStatusPoints();
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "BuyStatusPoint")
		{
			ui.BootMenu("Menu_StatusPoint", this);
			mIsPressedInFrame	= true;
			return true;
		}
		else
		{
			// Only button groups with a Player.Status parameter reach this block; the caller is
			// the Add or Sub child that was pressed.
			STEZ_ButtonGroup	statusGroup	= iButton as STEZ_ButtonGroup;
			if(statusGroup != null && iButton.IsParameter<Player.Status>())
			{
				Player.Status	status	= iButton.GetParameter<Player.Status>();
				STEZ_ButtonAction	caller	= statusGroup.GetCaller();

				StatusPoints	points	= ST_Singleton<StatusPoints>.GetInstance();

				// When the selection changes, the old cursor is hidden and its animation stopped,
				// then the shine animation on the new cursor is restarted from time 0.
				if(mCurrentStatus != iButton as UI_Status)
				{
					Animation	anim		= null;
					if(mCurrentStatus != null)
					{
						mCurrentStatus.Cursor.SetActive(false);
						anim	= mCurrentStatus.Cursor.GetComponent<Animation>();
						if(anim != null)
						{
							anim.Stop();
							anim	= null;
						}
					}
					mCurrentStatus	= iButton as UI_Status;
					mCurrentStatus.Cursor.SetActive(true);
					anim	= mCurrentStatus.Cursor.GetComponent<Animation>();
					if(anim != null)
					{
						anim["UI_StatusToShine"].time	= 0.0f;
						anim.Play("UI_StatusToShine");
					}
				}

				// Add goes ahead only while usable points remain. Sub is not checked here, so any
				// limit on it must come from AddPoint's return value.
				if(caller.name == "Add" && points.GetUsablePoint() > 0)
				{
					points.AddUsedPoint(status.AddPoint(1));
				}

				if(caller.name == "Sub")
				{
					points.AddUsedPoint(status.AddPoint(-1));
				}

				mIsPressedInFrame	= true;
				UpdateStatus();
				return true;
			}
		}

		return base.OnButtonPressed(iButton);
	}

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters	parameters	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool					isDisableAds	= ST_Singleton<Game>.GetInstance().IsDisableAds();

		float	heightHalf	= parameters.BasedResolution.y * 0.5f;
				heightHalf	-= isDisableAds ? 0.0f : parameters.AdViewSize.y;
		foreach(Transform anchor in AnchorTops)
		{
			Vector3	position	= anchor.localPosition;
			position.y	= heightHalf;
			anchor.localPosition	= position;
		}

		heightHalf	= isDisableAds ? 0.0f : parameters.AdViewSize.y;
		heightHalf	*= -0.5f;
		foreach(Transform anchor in AnchorCenters)
		{
			Vector3	position	= anchor.localPosition;
			position.y	= heightHalf;
			anchor.localPosition	= position;
		}

		Points.SetString(ST_Singleton<StatusPoints>.GetInstance().GetUsablePoint().ToString());

		foreach(UI_Status uiStatus in GetComponentsInChildren<UI_Status>())
		{
			uiStatus.UpdateStatus();
		}
	}

	void ResetStatusPoints()
	{
		Players	players		= ST_Singleton<Players>.GetInstance();
		Player	player		= players.GetCurrent();
		StatusPoints	points	= ST_Singleton<StatusPoints>.GetInstance();

		Player.Status[]	statuses 	= player.Statuses;
		for(int i=0; i<statuses.Length; ++i)
		{
			// Each status receives minus its own point count; for example, 3 points gives
			// AddPoint(-3), and the value AddPoint returns goes to AddUsedPoint.
			points.AddUsedPoint(statuses[i].AddPoint(-statuses[i].GetPoint()));
		}

		UpdateStatus();
	}

	public override void Boot(GameObject iResumeObject)
	{
		base.Boot(iResumeObject);

		Players	players		= ST_Singleton<Players>.GetInstance();
		Player	player		= players.GetCurrent();
		Player.Status[]	statuses 	= player.Statuses;
		// UIStatuses must have at least as many entries as the player has statuses. Every cursor
		// starts hidden.
		for(int i=0; i<statuses.Length; ++i)
		{
			UIStatuses[i].SetUp(statuses[i]);
			UIStatuses[i].Cursor.SetActive(false);
		}
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		UpdateStatus();
	}

	protected override void OnBack()
	{
		// Back only sets the press flag, so other buttons are ignored for the rest of the frame.
		mIsPressedInFrame	= true;
	}

	void LateUpdate()
	{
		mIsPressedInFrame	= false;
	}
}
