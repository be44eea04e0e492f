/*
 * Menu for buying status points with coins at 2000 coins per point. mTargetPoints is the amount to
 * buy and starts at 1 on each BringIn. Add and Sub keep it affordable and at least 1. Buy opens a
 * yes/no dialog, and OnDialogFinish carries out the purchase when YES is chosen. Follow-up OK
 * dialogs go through a coroutine that waits until no common dialog is open. LateUpdate clears the
 * press flag and enables Add only when one more point is affordable.
 */
using UnityEngine;
using System.Collections;

public class Menu_StatusPoint : STEZ_Menu
{
	public Transform[]	AnchorTops;

	public STEZ_String		PerPrice;
	public STEZ_String		CurrentCoin;
	public STEZ_String		TotalPrice;
	public STEZ_String		TotalPoints;

	public STEZ_Button		AddButton;
	public STEZ_Button		SubButton;

	bool	mIsPressedInFrame;
	/// <summary>
	/// Set while the purchase yes/no dialog is open; it blocks every button until OnDialogFinish
	/// clears it.
	/// </summary>
	bool	mIsPointPurchaseQuestion;

	int		mTargetPoints;

	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager	scene	= ST_Singleton<ST_SceneManager>.GetInstance();

		if(scene.IsChangeScene())	{ return false; }
		if(IsTerminate())			{ return false; }
		if(!IsEnable())				{ return false; }

		if(mIsPressedInFrame)		{ return false; }
		if(mIsPointPurchaseQuestion){ return false; }

		ST_UIManager	ui	= ST_Singleton<ST_UIManager>.GetInstance();

		if(ui.IsBootCommonDialog())		{ return false; }
		if(ui.IsBootPurchaseDialog())	{ return false; }

		if(iButton.name == "Store")
		{
			Menu_Main	main	= ST_Singleton<ST_UIManager>.GetInstance().GetMenu<Menu_Main>("Menu_Main", false);
			if(main != null)
			{
				// Forwards the Store press to the main menu when that menu exists.
				main.OnButtonPressed(iButton);
			}
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Add")
		{
			mTargetPoints++;
			StatusPoints	points	= ST_Singleton<StatusPoints>.GetInstance();
			// Example: with 5000 coins and a target of 2, Add gives 3, but 3 * 2000 = 6000 > 5000,
			// so the target returns to 2.
			mTargetPoints	= Mathf.Min(mTargetPoints, points.GetPointMax());
			if(mTargetPoints * 2000 > ST_Singleton<Coins>.GetInstance().GetPossessCount())
			{
				// お金が足りないけど、ここから先は行けるから、Subに戻しておく
				mTargetPoints--;
			}
			UpdateStatus();
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Sub")
		{
			mTargetPoints--;
			// The target never goes below 1.
			mTargetPoints	= Mathf.Max(mTargetPoints, 1);
			UpdateStatus();
			mIsPressedInFrame	= true;
			return true;
		}
		else if(iButton.name == "Buy")
		{
			// Affordability is checked again at purchase time, since the coin count may have
			// changed since Add.
			if(mTargetPoints * 2000 > ST_Singleton<Coins>.GetInstance().GetPossessCount())
			{
				StartCoroutine(BootCommonDialogOK(ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage")));

				mIsPressedInFrame	= true;
			}
			else
			{
				mIsPointPurchaseQuestion	= ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("StatusPoint_PurchaseQuestion"));
				mIsPressedInFrame	= true;
			}
			return true;
		}
		else if(iButton.name == "Cancel")
		{
			Terminate();
			mIsPressedInFrame	= true;
			return true;
		}

		return base.OnButtonPressed(iButton);
	}

	void OnDialogFinish(STEZ_Dialog iDialog)
	{
		if(mIsPointPurchaseQuestion)
		{
			mIsPointPurchaseQuestion	= false;
			if(iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				StatusPoints	points	= ST_Singleton<StatusPoints>.GetInstance();
				// The purchase is refused if the new total would go past GetPointMax; the dialog
				// passes that maximum into its text.
				int		totalPoints	= points.GetTotalPoint() + mTargetPoints;
				if(totalPoints > points.GetPointMax())
				{
					StartCoroutine(BootCommonDialogOK(ST_Singleton<ST_GameStrings>.GetInstance().GetString("StatusPoint_TooManyPocket", points.GetPointMax())));
					mIsPressedInFrame	= true;
				}
				else
				{
					// Takes the coins and adds the points, resets the target to 1, and refreshes
					// all menus through UpdateStatusAll.
					ST_Singleton<Coins>.GetInstance().AddPossessCount(-mTargetPoints * 2000);
					points.AddTotalPoint(mTargetPoints);
					mTargetPoints	= 1;
					StartCoroutine(BootCommonDialogOK(ST_Singleton<ST_GameStrings>.GetInstance().GetString("StatusPoint_PurchaseSucceeded")));
					ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
					mIsPressedInFrame	= true;
				}
			}
		}
	}

	IEnumerator BootCommonDialogOK(string iMessage)
	{
		// Waits until no common dialog is open, plus one more frame, so the new OK dialog does not
		// open while another is still up.
		while(ST_Singleton<ST_UIManager>.GetInstance().IsBootCommonDialog())
		{
			yield return null;
		}

		yield return null;

		ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, iMessage);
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

		TotalPoints.SetString(mTargetPoints.ToString());
		// Example: a target of 3 shows a price of 6,000.
		int		price	= mTargetPoints * 2000;
		TotalPrice.SetString(string.Format("{0:#,0}", price));

		CurrentCoin.SetString(string.Format("{0:#,0}", ST_Singleton<Coins>.GetInstance().GetPossessCount()));

		foreach(UI_Status uiStatus in GetComponentsInChildren<UI_Status>())
		{
			uiStatus.UpdateStatus();
		}
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mTargetPoints	= 1;
		PerPrice.SetString(2000.ToString());
		UpdateStatus();
	}

	void LateUpdate()
	{
		mIsPressedInFrame	= false;

		// Add is enabled only if one more point is affordable: with a target of 2 and 5000 coins,
		// 3 * 2000 = 6000 > 5000, so Add is disabled. Sub is enabled only above 1.
		AddButton.SetEnable((mTargetPoints + 1) * 2000 <= ST_Singleton<Coins>.GetInstance().GetPossessCount());
		SubButton.SetEnable(mTargetPoints > 1);
	}
}
