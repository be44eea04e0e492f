/*
 * Stage-select menu: fills a paging list with one UI_Stage page per stage, keeps the selected
 * stage, the map and the OK button in step with the visible page, and plays pending stage unlocks
 * one at a time. BringIn rebuilds the list and fades the menu in. Update follows page changes and
 * may open a review yes/no dialog. OnButtonPressed handles OK, Store and Back. mIsUnlocking,
 * mIsReviewQuestion and mIsPressedInFrame block input, and LateUpdate clears the last one each
 * frame, so a handled press blocks further presses only for the rest of that frame.
 */
using UnityEngine;
using System.Collections;

public class Menu_Stage : STEZ_Menu
{
	/// <summary>
	/// UpdateStatus sets only the local y of these anchors: top anchors go to the top edge, less
	/// the ad bar, and centre anchors are shifted down by half the ad bar.
	/// </summary>
	public Transform[]	AnchorTops;
	public Transform[]	AnchorCenters;

	public STEZ_PagingList	StageList;
	public STEZ_PagingDots	Dots;

	public STEZ_String	CoinCount;
	public GameObject	OKButton;

	public Transform	Back;

	public Transform[]	Stores;

	/// <summary>
	/// True for the whole Unlock coroutine; while it is set, buttons are refused and Update does
	/// not open the review dialog.
	/// </summary>
	bool	mIsUnlocking;
	bool	mIsPressedInFrame;

	Stage	mSelectedStage;

	/// <summary>
	/// Set from the return value of BootCommonDialogYesNo and cleared in OnDialogFinish, so Update
	/// opens the review question at most once while it is pending.
	/// </summary>
	bool	mIsReviewQuestion;

	public void SetOK(bool iIs)
	{
		TutorialManager.SetButtons(OKButton, iIs);
	}

	public void SetBack(bool iIs)
	{
		TutorialManager.SetButtons(Back, iIs);
	}

	public void SetStore(bool iIs)
	{
		TutorialManager.SetButtons(Stores, iIs);
	}

	public Vector3 GetOKPosition()
	{
		return OKButton.transform.position;
	}

	/// <summary>
	/// Moves the list to the stage's page, tells that page's UI_Stage to update its stage info, and
	/// switches the map to the stage's ID. The stage's index must be a valid page, which holds
	/// because BringIn adds one page per stage in GetStages order.
	/// </summary>
	public void SetSelectedStage(Stage iStage)
	{
		mSelectedStage = iStage;
		StageList.SetCurrentPage(iStage.GetIndex());
		StageList.GetItem(iStage.GetIndex()).GetComponent<UI_Stage>().SetUpdateStageInfo(true);

		StageSelectController map = ST_Singleton<StageSelectController>.GetInstance();
		map.ChangeMap(iStage.ID);
	}

	/// <summary>
	/// Fades the menu alpha from 1 to 0 over 0.3 seconds through OnUpdateAlpha.
	/// </summary>
	public override void Terminate()
	{
		base.Terminate();

		Hashtable tweenParam;
		tweenParam	= iTween.Hash(
			"from",		1.0f,
			"to",		0.0f,
			"time",		0.3f,
			"easetype",	iTween.EaseType.linear,
			"onupdate",	"OnUpdateAlpha"
		);
		iTween.ValueTo(gameObject, tweenParam);
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		mIsUnlocking		= false;
		mIsPressedInFrame	= false;

		UpdateStatus();

		ST_UIManager	ui		= ST_Singleton<ST_UIManager>.GetInstance();
		Stages			stages	= ST_Singleton<Stages>.GetInstance();

		StageList.AutoCalculateScrollMax	= true;
		// The list is cleared and rebuilt on each BringIn, so page i always shows GetStages()[i];
		// OnButtonPressed and Update rely on this when they index stages by the current page.
		StageList.ClearItems(true);
		foreach(Stage stage in stages.GetStages())
		{
			UI_Stage	item	= ui.Create<UI_Stage>("UI_Stage");
			StageList.AddItem(item.GetComponent<STEZ_ScrollListItem>());
			item.SetUp(stage);
		}
		Dots.SetUp(StageList.GetItemCount());
		SetSelectedStage(stages.GetCurrent());

		stages.CheckStageUnlock();
		// Runs after the list is rebuilt, because Unlock calls SetSelectedStage and SetCurrentPage
		// on that list.
		CheckUnlock();

		Hashtable tweenParam;
		tweenParam	= iTween.Hash(
			"from",				0.0f,
			"to",				1.0f,
			"time",				0.3f,
			"easetype",			iTween.EaseType.linear,
			"onupdate",			"OnUpdateAlpha",
			"oncomplete",		"OnCompleteUpdateAlpha",
			"oncompletetarget",	gameObject
		);
		iTween.ValueTo(gameObject, tweenParam);

		mIsReviewQuestion	= false;
	}

	protected override void OnBack()
	{
		ST_UIManager	ui	= ST_Singleton<ST_UIManager>.GetInstance();

		// While a common or purchase dialog is open, Back leaves the scene unchanged.
		if(ui.IsBootCommonDialog())		{ return; }
		if(ui.IsBootPurchaseDialog())	{ return; }

		ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.HOME);
		mIsPressedInFrame	= true;
	}

	public override void UpdateStatus()
	{
		Coins	coins	= ST_Singleton<Coins>.GetInstance();
		ST_UIManager.Parameters	parameters	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool					isDisableAds	= ST_Singleton<Game>.GetInstance().IsDisableAds();

		// Example: a based height of 960 and an ad bar 100 high put top anchors at 480 - 100 = 380
		// and centre anchors at -50. With ads disabled they go to 480 and 0.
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

		// The "#,0" format adds group separators, so 12345 shows as 12,345 under a culture that
		// uses commas.
		CoinCount.SetString(string.Format("{0:#,0}", coins.GetPossessCount()));

		foreach(STEZ_ScrollListItem item in StageList.GetItems())
		{
			UI_Stage	uiStage	= item.GetComponent<UI_Stage>();
			uiStage.UpdateStatus();
		}
	}

	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager	scene	= ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager	ui		= ST_Singleton<ST_UIManager>.GetInstance();

		// Presses are refused during a scene change, termination, an unlock, an open review
		// question, an open dialog, or after another press in the same frame.
		if(scene.IsChangeScene())	{ return false; }
		if(IsTerminate())			{ return false; }
		if(!IsEnable())				{ return false; }
		if(mIsUnlocking)			{ return false; }
		if(mIsPressedInFrame)		{ return false; }
		if(mIsReviewQuestion)		{ return false; }

		if(ui.IsBootCommonDialog())		{ return false; }
		if(ui.IsBootPurchaseDialog())	{ return false; }

		if(iButton.name == "OK")
		{
			Stages	stages	= ST_Singleton<Stages>.GetInstance();
			Stage	stage	= stages.GetStages()[StageList.GetCurrentPage()];
			if(stage.IsUnlocked())
			{
				// The list stays disabled until OnDismissFinish sees the mission menu dismissed.
				StageList.SetEnabled(false);
				StageList.SetRenderArrows(false);

				stages.SetCurrent(stage);
				ui.BootMenu("Menu_Stage_Mission", gameObject);
				ST_Singleton<TutorialManager>.GetInstance().Feedback();
				mIsPressedInFrame	= true;
				return true;
			}

			// 未開放
			return false;
		}
		else if(iButton.name == "Store")
		{
			// This menu terminates only when the store menu actually boots, but the press counts
			// as handled either way.
			if(ui.BootMenu("Menu_Store", gameObject))
			{
				Terminate();
			}
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Back")
		{
			ST_Singleton<ST_SceneManager>.GetInstance().RequestScene(Scene.HOME);
			mIsPressedInFrame	= true;
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	void CheckUnlock()
	{
		Stage[]	stages	= ST_Singleton<Stages>.GetInstance().GetStages();
		for(int i=0; i<stages.Length; ++i)
		{
			if(stages[i].IsUnlockRequest())
			{
				StageList.SetEnabled(false);
				StageList.SetRenderArrows(false);
				StartCoroutine(Unlock(stages[i]));
				break;
			}
		}
	}

	IEnumerator Unlock(Stage iStage)
	{
		mIsUnlocking	= true;
		StageList.SetEnabled(false);
		StageList.SetRenderArrows(false);

		yield return new WaitForSeconds(0.5f);

		// Special
		if(iStage.GetID() == 2)
		{
			// For the stage with ID 2, the game review-question flag is set, and Update turns that
			// flag into a yes/no dialog once the unlock ends.
			ST_Singleton<Game>.GetInstance().SetReviewQuestion(true);
		}

		iStage.SetUnlocked(true);
		iStage.SetUnlockRequest(false);
		SetSelectedStage(iStage);

		ST_UIManager	ui	= ST_Singleton<ST_UIManager>.GetInstance();
		Transform		unlock	= ui.Create<Transform>("UI_Production_StageUnlock", transform);
		Destroy(unlock.gameObject, 3.0f);
		// The effect is placed 10 units back relative to the menu and then detached, so it keeps
		// that world position no longer tied to the menu.
		unlock.localPosition	= Vector3.back * 10.0f;
		unlock.parent	= null;
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(SE.STAGE_UNLOCK);

		// Unity reports a destroyed object as equal to null, so this waits until the 3-second
		// Destroy above has removed the effect.
		while (unlock != null)
		{
			yield return null;
		}

		UpdateStatus();

		{
			// Halves the scroll rate while the list moves to the unlocked page, then restores it
			// after 0.5 seconds.
			float	scrollRate	= StageList.ScrollRate;
			StageList.ScrollRate	= scrollRate * 0.5f;

			StageList.SetCurrentPage(iStage.GetIndex());

			yield return new WaitForSeconds(0.5f);

			StageList.ScrollRate	= scrollRate;
		}
		StageList.SetEnabled(true);
		StageList.SetRenderArrows(true);

		mIsUnlocking	= false;

		// Saves after each unlock, before any next pending unlock starts.
		ST_Singleton<ST_GameData>.GetInstance().Save();

		// 連続で開いていない場合はここで探して開く
		CheckUnlock();
	}

	void Update()
	{
		// Keeps the dots and the selected stage in step with the page the user has swiped to. The
		// OK button is shown only for unlocked stages.
		Dots.SetIndex(StageList.GetCurrentPage());

		Stages	stages	= ST_Singleton<Stages>.GetInstance();
		Stage	stage	= stages.GetStages()[StageList.GetCurrentPage()];
		if(mSelectedStage != stage)
		{
			// A change from no selection plays TO_STAGESELECT; a change from a previous selection
			// plays PAGE_SWIPE.
			SE	se	= mSelectedStage != null ? SE.TO_STAGESELECT : SE.PAGE_SWIPE;
			SetSelectedStage(stage);
			OKButton.SetActive(mSelectedStage.IsUnlocked());

			ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(se);
		}

		if(!mIsUnlocking && !mIsReviewQuestion && ST_Singleton<Game>.GetInstance().IsReviewQuestion())
		{
			mIsReviewQuestion	= ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("ReviewMessage"));
		}
	}

	void LateUpdate()
	{
		// Runs after every Update in the frame, so the press flag blocks presses only for the
		// frame it was set in.
		mIsPressedInFrame	= false;
	}

	void OnUpdateAlpha(float iAlpha)
	{
		// Called by iTween with each value of the fade tween, from 0 to 1 or from 1 to 0.
		STEZ_Color	color	= GetComponent<STEZ_Color>();
		color.SetAlpha(iAlpha);
	}

	void OnDialogFinish(STEZ_Dialog iDialog)
	{
		// Only dialogs opened while the review question is pending are handled here; other dialog
		// results are ignored.
		if(mIsReviewQuestion)
		{
			ST_Singleton<Game>.GetInstance().SetReviewQuestion(false);
			// YES opens the review; the game flag is cleared either way so the question is
			// asked once.
			if(iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				ST_Singleton<Native>.GetInstance().OpenReview();
			}
			mIsPressedInFrame	= true;
			mIsReviewQuestion	= false;
		}
	}

	protected override void OnBringIn(STEZ_Menu iMenu)
	{
		base.OnBringIn(iMenu);
		// Hides OK while the mission menu is on top. OnDismissFinish shows it again and turns the
		// stage list back on.
		if(iMenu.GetComponent<Menu_Stage_Mission>())
		{
			OKButton.SetActive(false);
		}
	}

	protected override void OnDismissFinish(STEZ_Menu iMenu)
	{
		OKButton.SetActive(true);
		base.OnDismissFinish(iMenu);
		if(iMenu.GetComponent<Menu_Stage_Mission>())
		{
			StageList.SetEnabled(true);
			StageList.SetRenderArrows(true);
		}
	}
}
