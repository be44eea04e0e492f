/*
 * Mission screen for the current stage: BringIn builds a UI_Missions view of the stage's current
 * missions and keeps Start and Back hidden until OnBootFinish, which also adds a mission-complete
 * effect when the stage's missions are complete. Start requests the CLIMB_DOWN scene, Back
 * terminates the menu, and Rec_ON / Rec_OFF set the Game Everyplay flag, which UpdateStatus
 * reflects by showing exactly one of the two record buttons. LateUpdate clears the per-frame press
 * flag.
 */
using UnityEngine;

public class Menu_Stage_Mission : STEZ_Menu
{
	public Transform[] AnchorTops;
	public Transform[] AnchorCenters;

	public GameObject	Start;
	public GameObject	Back;

	public Transform	MissionsLocator;
	public GameObject	RecON;
	public GameObject	RecOFF;

	UI_Missions		mUIMissions;

	bool	mIsPressedInFrame;

	public void SetStart(bool iIs)
	{
		TutorialManager.SetButtons(Start.transform, iIs);
	}

	public void SetBack(bool iIs)
	{
		TutorialManager.SetButtons(Back.transform, iIs);
	}

	public void SetRecON(bool iIs)
	{
		TutorialManager.SetButtons(RecON.transform, iIs);
	}

	public Vector3 GetStartPosition()
	{
		return Start.transform.position;
	}

	/// <summary>
	/// Valid only after BringIn has created mUIMissions, and only for an index inside its
	/// MissionUIs.
	/// </summary>
	public Vector3 GetMissionPosition(int aIndex)
	{
		return mUIMissions.MissionUIs[aIndex].ClearStarBase.transform.position;
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		Start.SetActive(false);
		Back.SetActive(false);

		ST_UIManager	ui		= ST_Singleton<ST_UIManager>.GetInstance();
		Stages			stages	= ST_Singleton<Stages>.GetInstance();
		Stage			stage	= stages.GetCurrent();

		// Removes the view from any earlier BringIn before making a new one, so only one
		// UI_Missions sits under the locator.
		ST_Unity.DestroyChildren(MissionsLocator);

		mUIMissions	= ui.Create<UI_Missions>("UI_Missions", MissionsLocator);
		mUIMissions.SetUp(stage, stage.GetCurrentMissions());
		mUIMissions.UpdateStatus(false);

		// Emptied here so that OnBootFinish adds at most one complete effect per showing.
		ST_Unity.DestroyChildren(mUIMissions.ComleteLocator);

		UpdateStatus();
	}

	protected override void OnBootFinish()
	{
		base.OnBootFinish();

		ST_UIManager	ui	= ST_Singleton<ST_UIManager>.GetInstance();
		Stages			stages	= ST_Singleton<Stages>.GetInstance();
		if(stages.GetCurrent().IsCompleteMissions())
		{
			ui.Create<Transform>("UI_Production_MissionCompleteText", mUIMissions.ComleteLocator);
		}

		// Start and Back become usable only after the boot finishes, so they cannot be pressed
		// during the transition.
		Start.SetActive(true);
		Back.SetActive(true);
	}

	public override void Terminate()
	{
		base.Terminate();

		Start.SetActive(false);
		Back.SetActive(false);
	}

	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager	scene	= ST_Singleton<ST_SceneManager>.GetInstance();

		if(scene.IsChangeScene())	{ return false; }
		if(IsTerminate())			{ return false; }
		if(!IsEnable())				{ return false; }

		if(mIsPressedInFrame)		{ return false; }

		if(iButton.name == "Start")
		{
			ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.CLIMB_DOWN);
			ST_Singleton<TutorialManager>.GetInstance().Feedback();
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Back")
		{
			Terminate();
			Back.SetActive(false);
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Rec_ON")
		{
			// When recording is unavailable, an OK dialog explains why and the flag is left
			// unchanged. The press flag is not set on this path.
			if(!Everyplay.IsSupported() || !Everyplay.IsRecordingSupported())
			{
				ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Everyplay_Recording_NotAvailable"));

				return true;
			}

			// Turns recording on, refreshes the buttons so Rec_OFF replaces Rec_ON, and then shows
			// a caution dialog.
			ST_Singleton<Game>.GetInstance().SetEnableEveryplay(true);
			mIsPressedInFrame	= true;
			UpdateStatus();

			ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Everyplay_Recording_Caution"));
			return true;
		}
		else if(iButton.name == "Rec_OFF")
		{
			ST_Singleton<Game>.GetInstance().SetEnableEveryplay(false);
			mIsPressedInFrame	= true;
			UpdateStatus();
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters	parameters	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool					isDisableAds	= ST_Singleton<Game>.GetInstance().IsDisableAds();

		float	heightHalf	= parameters.BasedResolution.y * 0.5f;
				// Example: a based height of 960 and a 100-high ad bar put top anchors at 380 and
				// centre anchors at -50. Without ads they go to 480 and 0.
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

		// Both buttons read the same flag, so exactly one of them is active.
		RecON.SetActive(!ST_Singleton<Game>.GetInstance().IsEnableEveryplay());
		RecOFF.SetActive(ST_Singleton<Game>.GetInstance().IsEnableEveryplay());
	}

	void LateUpdate()
	{
		mIsPressedInFrame	= false;
	}
}
