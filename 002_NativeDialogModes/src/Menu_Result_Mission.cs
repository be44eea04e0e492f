/*
 * Shows mission results: BringIn builds the mission list UI and starts a reveal coroutine. The
 * coroutine animates cleared missions, swaps in the stage's next missions and checks them again,
 * and it repeats this while any mission is cleared. Afterwards it shows a completion text if all
 * of the stage's missions are done, then enables the Retry, Home and StageSelect buttons.
 * mIsProduction refuses input for the whole reveal, and mIsPressedInFrame, which LateUpdate
 * clears, allows one handled press per frame. AddStatusPoints adds to the global total and to a
 * local counter that Update writes to StatusPoint every frame.
 */
using UnityEngine;
using System.Collections;

public class Menu_Result_Mission : STEZ_Menu
{
	public Transform[] AnchorCenters;

	public GameObject Retry;

	public GameObject Home;

	public GameObject StageSelect;

	public STEZ_String StatusPoint;

	public Transform StatusPointLocator;

	public Transform MissionsLocator;

	/// <summary>
	/// Recreated on each BringIn under MissionsLocator and driven by ProductionProcess.
	/// </summary>
	private UI_Missions mMissionsUI;

	private float mAnimationStatusPoints;

	private float mSecondsStatusPoints;

	private int mStatusPoints;

	/// <summary>
	/// True while any current mission is cleared; it controls the 1 s pause and the replace loop.
	/// </summary>
	private bool mHasClearMission;

	private bool mIsProduction = false;

	private bool mIsPressedInFrame = false;

	public bool IsProduction()
	{
		return mIsProduction;
	}

	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		if (aSceneManager.IsChangeScene())
		{
			return false;
		}
		if (IsTerminate())
		{
			return false;
		}
		if (!IsEnable())
		{
			return false;
		}
		if (mIsProduction)
		{
			return false;
		}
		if (mIsPressedInFrame)
		{
			return false;
		}
		ClimbDownManager aClimbDownManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if (iButton.name == "Retry")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Restart();
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "StageSelect")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Finish(Scene.STAGE);
			mIsPressedInFrame = true;
			return true;
		}
		if (iButton.name == "Home")
		{
			aClimbDownManager.SaveResult();
			aClimbDownManager.Finish(Scene.HOME);
			mIsPressedInFrame = true;
			return true;
		}
		return base.OnButtonPressed(iButton);
	}

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters aParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool aIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		// Anchors drop by half the ad view height when ads are enabled (AdViewSize.y 80 gives
		// -40), otherwise they sit at 0.
		float y = 0f - ((!aIsDisableAds) ? aParameters.AdViewSize.y : 0) * 0.5f;
		foreach (Transform anchor in AnchorCenters)
		{
			Vector3 localPosition = anchor.localPosition;
			localPosition.y = y;
			anchor.localPosition = localPosition;
		}
	}

	public override void Boot(GameObject iResumeObject)
	{
		base.Boot(iResumeObject);
		// The navigation buttons stay hidden until the reveal finishes.
		Retry.SetActive(value: false);
		Home.SetActive(value: false);
		StageSelect.SetActive(value: false);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mIsProduction = false;
		mIsPressedInFrame = false;
		mStatusPoints = 0;
		Retry.SetActive(value: false);
		Home.SetActive(value: false);
		StageSelect.SetActive(value: false);
		// Scans for any cleared mission and skips null entries; an empty array leaves
		// mHasClearMission false, so the reveal goes straight to the final pause.
		Mission[] missions = ST_Singleton<ClimbDownManager>.GetInstance().missionController.GetMissions();
		mHasClearMission = false;
		foreach (Mission mission in missions)
		{
			if (mission != null && mission.IsCleared())
			{
				mHasClearMission = true;
				break;
			}
		}
		// Removes the previous mission UI before creating a new one, so instances don't accumulate
		// across showings.
		ST_Unity.DestroyChildren(MissionsLocator);
		mMissionsUI = ST_Singleton<ST_UIManager>.GetInstance().Create<UI_Missions>("UI_Missions", MissionsLocator);
		mMissionsUI.SetUp(ST_Singleton<Stages>.GetInstance().GetCurrent(), missions);
		UpdateStatus();
		if (!mIsProduction)
		{
			StartProduction();
		}
	}

	protected override void OnBack()
	{
		mIsPressedInFrame = true;
	}

	private void StartProduction()
	{
		mIsProduction = true;
		StartCoroutine(ProductionProcess());
	}

	private IEnumerator ProductionProcess()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		Stages aStages = ST_Singleton<Stages>.GetInstance();
		yield return null;
		if (mHasClearMission)
		{
			yield return new WaitForSeconds(1f);
		}
		// Each pass animates the cleared missions, waits 2 s, and runs ReplaceMissions unless a
		// replacement is already under way. It then loads the stage's current missions into the
		// controller and checks clears again, so the loop runs again if new missions are already
		// met.
		while (mHasClearMission)
		{
			mMissionsUI.UpdateStatus(iIsAnimation: true);
			yield return new WaitForSeconds(2f);
			if (!mMissionsUI.IsReplaceProcess())
			{
				yield return StartCoroutine(mMissionsUI.ReplaceMissions());
			}
			MissionController aMissionController = ST_Singleton<ClimbDownManager>.GetInstance().missionController;
			aMissionController.SetUp(aStages.GetCurrent().GetCurrentMissions());
			aMissionController.CheckClear();
			Mission[] aMissions = aMissionController.GetMissions();
			mHasClearMission = false;
			foreach (Mission mission in aMissions)
			{
				if (mission != null && mission.IsCleared())
				{
					mHasClearMission = true;
					break;
				}
			}
		}
		// After a 0.5 s pause the completion text is added at the UI's ComleteLocator, with
		// another 0.5 s pause when missions are complete.
		yield return new WaitForSeconds(0.5f);
		if (aStages.GetCurrent().IsCompleteMissions())
		{
			aUIManager.Create<Transform>("UI_Production_MissionCompleteText", mMissionsUI.ComleteLocator);
			yield return new WaitForSeconds(0.5f);
		}
		Retry.SetActive(value: true);
		Home.SetActive(value: true);
		StageSelect.SetActive(value: true);
		mIsProduction = false;
	}

	/// <summary>
	/// The global total changes at once; mStatusPoints only feeds the on-screen text and is reset
	/// to 0 on each BringIn.
	/// </summary>
	public void AddStatusPoints(int iValue)
	{
		ST_Singleton<StatusPoints>.GetInstance().AddTotalPoint(iValue);
		mStatusPoints += iValue;
	}

	private void UpdateAnimationStatusPoints()
	{
		StatusPoint.SetString(mStatusPoints.ToString());
	}

	/// <summary>
	/// The points text refreshes every frame, but anchors refresh only during the reveal.
	/// </summary>
	private void Update()
	{
		UpdateAnimationStatusPoints();
		if (mIsProduction)
		{
			UpdateStatus();
		}
	}

	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
