/*
 * Drives a costume shop screen where the player views skins for a man and a woman character, buys
 * locked ones with coins and equips unlocked ones. OnButtonPressed routes skin, gender, Equip and
 * Buy presses. A purchase goes through PurchaseCharacter, which records the pending target and
 * question kind and opens a yes/no dialog; OnDialogFinish later charges coins, unlocks and starts
 * the UnlockProductionProcess coroutine. mDisplayedSkin is the state every path updates, and
 * UpdateStatus redraws price, buttons, cursor and labels from it; Update also calls UpdateStatus
 * when the displayed skin's ID changes.
 */
using UnityEngine;
using System.Collections;

public class Menu_Costume : STEZ_Menu
{
	public Transform[] AnchorTops;
	public SpriteText Messasge_Woman;
	public SpriteText Messasge_Man;
	public SpriteText Label_Woman;
	public SpriteText Label_Man;
	public STEZ_Button Woman;
	public STEZ_Button Man;
	public STEZ_String Price;
	public GameObject PriceGroup;
	public GameObject Buy;
	public GameObject Equip;
	public GameObject Equipped;
	public UI_Skins UISkins;
	public UI_Character UICharacter;
	public Transform SkillLocator_Man = null;
	public Transform SkillLocator_Woman = null;
	/// <summary>
	/// Multiplier applied to the width and height of each skill icon created in BringIn.
	/// </summary>
	public float SkillIconScale;

	private Player.Skin mDisplayedSkin = null;
	/// <summary>
	/// ID last drawn through Update; BringIn sets it to -1 so the next Update normally sees a
	/// mismatch and redraws.
	/// </summary>
	private int mDisplayedSkinID = 0;
	/// <summary>
	/// Player and skin awaiting the answer to an open purchase question; set in PurchaseCharacter
	/// and read in OnDialogFinish.
	/// </summary>
	private Player mTargetPlayer = null;
	private Player.Skin mTargetSkin = null;
	private Transform mSelectCursor = null;
	/// <summary>
	/// Which yes/no question is open; while either is true, OnButtonPressed refuses every press.
	/// </summary>
	private bool mIsSkinPurchaseQuestion = false;
	private bool mIsPlayerPurchaseQuestion = false;
	/// <summary>
	/// True while the unlock effect coroutine runs; UnlockProduction will not start a second one
	/// meanwhile.
	/// </summary>
	private bool mIsProduction = false;
	/// <summary>
	/// Set when a press is handled and cleared in LateUpdate, so at most one press is acted on per
	/// frame.
	/// </summary>
	private bool mIsPressedInFrame = false;

	public bool IsProduction() { return mIsProduction; }

	/// <summary>
	/// Returns true when the press is consumed here. Presses are refused during a scene change,
	/// termination, disabled state, an open question or any boot common or purchase dialog.
	/// Otherwise group buttons carrying a Player.Skin select that skin, the Man and Woman group
	/// buttons switch to that gender's player, Equip and Buy act on mDisplayedSkin, and anything
	/// else goes to the base menu.
	/// </summary>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		if(ST_Singleton<ST_SceneManager>.GetInstance().IsChangeScene())
		{
			return false;
		}

		if(IsTerminate())
		{
			return false;
		}
		
		if(!IsEnable())
		{
			return false;
		}
		
		if(mIsPressedInFrame)
		{
			return false;
		}

		if(mIsSkinPurchaseQuestion)
		{
			return false;
		}

		if(mIsPlayerPurchaseQuestion)
		{
			return false;
		}

		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		if(aUIManager.IsBootCommonDialog())
		{
			return false;
		}

		if(aUIManager.IsBootPurchaseDialog())
		{
			return false;
		}

		STEZ_ButtonGroup aGroupButton = iButton as STEZ_ButtonGroup;
		if(aGroupButton != null)
		{
			// Skin thumbnails carry their skin as a parameter; pressing one changes only what is
			// displayed, not what is equipped.
			if(aGroupButton.IsParameter<Player.Skin>())
			{
				Player.Skin aSkin = aGroupButton.GetParameter<Player.Skin>();
				mDisplayedSkin = aSkin;
				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
			else if(aGroupButton.name == "Man")
			{
				// Pressing the gender already shown returns false and leaves the skin list as it
				// is.
				if(ST_Singleton<Players>.GetInstance().GetPlayer(mDisplayedSkin).Gender == Gender.MAN)
				{
					return false;
				}

				Player aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.MAN);

				// Switching gender shows that player's current skin and rebuilds the skin list for
				// that player.
				mDisplayedSkin = aPlayer.GetCurrentSkin();
				UISkins.SetUp(aPlayer);

				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
			else if(aGroupButton.name == "Woman")
			{
				if(ST_Singleton<Players>.GetInstance().GetPlayer(mDisplayedSkin).Gender == Gender.WOMAN)
				{
					return false;
				}

				Player aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.WOMAN);

				mDisplayedSkin = aPlayer.GetCurrentSkin();
				UISkins.SetUp(aPlayer);

				UpdateStatus();
				mIsPressedInFrame = true;
				return true;
			}
		}

		if(iButton.name == "Equip")
		{
			if(mDisplayedSkin != null)
			{
				Player aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(mDisplayedSkin);
				if(aPlayer != null)
				{
					// Equip needs the owning player unlocked; if the skin itself is still locked,
					// the status is redrawn and the press consumed without equipping.
					if(aPlayer.IsUnlocked())
					{
						if(mDisplayedSkin.IsUnlocked())
						{
							// Making the player current and setting its skin together is what
							// UpdateStatus reads to show Equipped.
							ST_Singleton<Players>.GetInstance().SetCurrent(aPlayer);
							aPlayer.SetCurrentSkin(mDisplayedSkin);
						}
						
						UpdateStatus();
						mIsPressedInFrame = true;
						return true;
					}
				}
			}
			
			return false;
		}
		else if(iButton.name == "Buy")
		{
			if(mDisplayedSkin != null)
			{
				// The result is returned directly, so a Buy press on an unlocked skin returns
				// false without reaching the base menu.
				return PurchaseCharacter(mDisplayedSkin);
			}
		}

		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// With too few coins it shows a shortage dialog. Otherwise it asks the character question when
	/// the owning player is still locked, or the costume question when only the skin is. Returns
	/// false only for an already unlocked skin. Each question flag takes the value returned by
	/// BootCommonDialogYesNo.
	/// </summary>
	private bool PurchaseCharacter(Player.Skin iSkin)
	{
		if(!iSkin.IsUnlocked())
		{
			// Example: a price of 500 with 300 coins is refused; with exactly 500 coins the
			// question is asked, since only a price above the count fails.
			if(iSkin.Price > ST_Singleton<Coins>.GetInstance().GetPossessCount())
			{
				ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage"));
			}
			else
			{
				Player aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(iSkin);
				if(!aPlayer.IsUnlocked())
				{
					mTargetSkin = iSkin;
					mTargetPlayer = aPlayer;

					mIsPlayerPurchaseQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Character_PurchaseQuestion"));
				}
				else
				{
					mTargetSkin = iSkin;
					mIsSkinPurchaseQuestion = ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogYesNo(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Costume_PurchaseQuestion"));
				}
			}

			mIsPressedInFrame = true;
			return true;
		}

		return false;
	}

	/// <summary>
	/// Starts the unlock effect only when none is running; a call during one is ignored.
	/// </summary>
	private void UnlockProduction(string iMessageID)
	{
		if(mIsProduction)
		{
			return;
		}
		
		mIsProduction = true;
		StartCoroutine(UnlockProductionProcess(iMessageID));
	}

	/// <summary>
	/// Shows an unlock effect at the character for three seconds and refreshes all UI after two so
	/// the new unlock appears. It then shows iMessageID's text in an OK dialog and waits for that
	/// dialog to close, plus one frame, before clearing mIsProduction.
	/// </summary>
	private IEnumerator UnlockProductionProcess(string iMessageID)
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		Transform aUnlock = aUIManager.Create<Transform>("UI_Production_Unlock");
		aUnlock.position = UICharacter.transform.position;
		Destroy(aUnlock.gameObject, 3);

		yield return new WaitForSeconds(2);

		ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();

		// Waits for the helper coroutine, which holds off until no common dialog is open before
		// booting this one.
		yield return StartCoroutine(BootCommonDialogOK(ST_Singleton<ST_GameStrings>.GetInstance().GetString(iMessageID)));
		while(ST_Singleton<ST_UIManager>.GetInstance().IsBootCommonDialog())
		{
			yield return null;
		}
		
		yield return null;
		mIsProduction = false;
	}

	/// <summary>
	/// コールバック.
	/// </summary>
	private void OnDialogFinish(STEZ_Dialog iDialog)
	{
		// Resolves the pending question with the player's answer. Coins are compared again at
		// confirmation, so a count that dropped while the question was open leads to the shortage
		// dialog instead of a purchase.
		if(mIsPlayerPurchaseQuestion)
		{
			// The flag is cleared before the answer is checked, so a NO answer or a missing target
			// still ends the question.
			mIsPlayerPurchaseQuestion = false;
			if(mTargetSkin != null && mTargetPlayer != null)
			{
				if(iDialog.GetResult() == STEZ_Dialog.Button.YES)
				{
					if(mTargetSkin.Price > ST_Singleton<Coins>.GetInstance().GetPossessCount())
					{
						ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage"));
					}
					else
					{
						if(!mTargetPlayer.IsUnlocked())
						{
							// Buying a locked character grants its default skill at its default
							// level and unlocks the player with the skin; the price charged is the
							// skin's.
							mTargetPlayer.SetSkillLevel(mTargetPlayer.DefaultSkillID, mTargetPlayer.DefaultSkillLevel);
							mTargetPlayer.SetUnlocked(true);
						}
						mTargetSkin.SetUnlocked(true);

						// A negative amount deducts the price, e.g. 1200 coins with a 500 price
						// leaves 700.
						ST_Singleton<Coins>.GetInstance().AddPossessCount(-mTargetSkin.Price);
						UnlockProduction("Character_PurchaseSucceeded");
					}
				}
			}
		}
		else if(mIsSkinPurchaseQuestion)
		{
			mIsSkinPurchaseQuestion = false;
			if(mTargetSkin != null)
			{
				if(iDialog.GetResult() == STEZ_Dialog.Button.YES)
				{
					if(mTargetSkin.Price > ST_Singleton<Coins>.GetInstance().GetPossessCount())
					{
						ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage"));
					}
					else
					{
						mTargetSkin.SetUnlocked(true);						
						ST_Singleton<Coins>.GetInstance().AddPossessCount(-mTargetSkin.Price);

						UnlockProduction("Costume_PurchaseSucceeded");
					}
				}
			}
		}
	}

	/// <summary>
	/// Rebuilds the screen from mDisplayedSkin. It first hides price and all three buttons, then
	/// shows the price with Buy for a locked skin, or Equip or Equipped for an unlocked one. It
	/// moves the selection shine under the owner's gender button and refills the description and
	/// gender labels from game strings.
	/// </summary>
	public override void UpdateStatus()
	{
		ST_UIManager.Parameters aUIManagerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool aIsGameUp = ST_Singleton<Game>.GetInstance().IsDisableAds();
		
		// Top anchors sit at half the base height, lowered by the ad view height while ads show;
		// e.g. base height 960 and ad height 100 give 380, or 480 with ads disabled.
		float aOffsetY = aUIManagerParameters.BasedResolution.y * 0.5f;
		aOffsetY -= aIsGameUp ? 0.0f : aUIManagerParameters.AdViewSize.y;
		
		foreach(Transform aAnchor in AnchorTops)
		{
			Vector3 aPosition = aAnchor.localPosition;
			aPosition.y = aOffsetY;
			aAnchor.localPosition = aPosition;
		}

		PriceGroup.SetActive(false);
		Price.SetString(string.Empty);
		Buy.SetActive(false);
		Equip.SetActive(false);
		Equipped.SetActive(false);

		// The shine is created on the first redraw and only reparented on later ones.
		if(mSelectCursor == null)
		{
			ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			mSelectCursor = aUIManager.Create<Transform>("UI_CostumeGenderSelectionShine");
		}

		if(mDisplayedSkin != null)
		{
			Player aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(mDisplayedSkin);
			mSelectCursor.parent = aPlayer.Gender == Gender.MAN ? Man.transform : Woman.transform;
			mSelectCursor.localPosition = Vector3.forward;

			UICharacter.SetUp(mDisplayedSkin, false);

			if(!mDisplayedSkin.IsUnlocked())
			{
				PriceGroup.SetActive(true);
				// Formats with thousands grouping, e.g. 12345 becomes 12,345 under a culture using
				// commas.
				Price.SetString(string.Format("{0:#,0}", mDisplayedSkin.Price));

				bool aIsEnablePurchase = mDisplayedSkin.Price <= ST_Singleton<Coins>.GetInstance().GetPossessCount();
				// The price turns red when coins are short, the same comparison PurchaseCharacter
				// makes.
				Price.GetComponent<STEZ_Color>().SetColor(aIsEnablePurchase ? Color.white : Color.red);

				Buy.SetActive(!mDisplayedSkin.IsUnlocked());
			}
			else
			{
				Player aCurrentPlayer = ST_Singleton<Players>.GetInstance().GetCurrent();
				// Equipped only when the owning player is current and this skin is that player's
				// current skin; otherwise Equip shows.
				bool aIsCurrentSkin = (mDisplayedSkin.GetPlayerID() == aCurrentPlayer.GetID())
					&& (mDisplayedSkin.GetID() == aCurrentPlayer.GetCurrentSkin().GetID());

				Equip.SetActive(!aIsCurrentSkin);
				Equipped.SetActive(aIsCurrentSkin);
			}
		}

		if(mDisplayedSkin != null)
		{
			UISkins.UpdateStatus(mDisplayedSkin, ST_Singleton<Players>.GetInstance().GetCurrent().GetCurrentSkin());
		}

		Player aPlayerWoman = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.WOMAN);
		string aGotSkillWoman = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Status_Description_Woman");
		string aLabelSkillWoman = Skills.GetName(aPlayerWoman.DefaultSkillID);
		// The description string holds a format placeholder filled with the default skill's name.
		aGotSkillWoman = string.Format(aGotSkillWoman, aLabelSkillWoman);

		Messasge_Woman.Text = aGotSkillWoman;

		Player aPlayerMan = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.MAN);
		string aGotSkillMan = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Status_Description_Man");
		string aLabelSkillMan = Skills.GetName(aPlayerMan.DefaultSkillID);
		aGotSkillMan = string.Format(aGotSkillMan, aLabelSkillMan);

		Messasge_Man.Text = aGotSkillMan;

		Label_Woman.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Gender_Woman");
		Label_Man.Text = ST_Singleton<ST_GameStrings>.GetInstance().GetString("Gender_Man");
	}

	/// <summary>
	/// Opens on the current player's current skin and clears any pending question. It creates each
	/// gender's default skill icon under its locator, scaled by SkillIconScale with its animation
	/// turned off, then sets up the character view and redraws.
	/// </summary>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);

		mDisplayedSkinID = -1;
		mIsSkinPurchaseQuestion = false;
		mIsPlayerPurchaseQuestion = false;
		Player aPlayer = ST_Singleton<Players>.GetInstance().GetCurrent();

		{
			mDisplayedSkin = aPlayer.GetCurrentSkin();
			UISkins.SetUp(aPlayer);
		}
		
		{
			aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.MAN);
			int aSkillIconID = ST_Singleton<Skills>.GetInstance().GetSkill(aPlayer.DefaultSkillID).IconID;
			// Example: icon ID 7 gives SkillIcons/SkillIcon_007.
			string aSkillIconPath = string.Format("SkillIcons/SkillIcon_{0:000}", aSkillIconID);

			Transform aInstance = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aSkillIconPath, SkillLocator_Man);
			aInstance.localPosition = Vector3.zero;
			UIButton aSpriteRoot = aInstance.GetComponent<UIButton>();
			aSpriteRoot.SetSize(aSpriteRoot.width * SkillIconScale, aSpriteRoot.height * SkillIconScale);

			Animation aSkillIconAnim = aInstance.GetComponentInChildren<Animation>();
			if(aSkillIconAnim != null)
			{
				aSkillIconAnim.enabled = false;
			}
		}

		{
			aPlayer = ST_Singleton<Players>.GetInstance().GetPlayer(Gender.WOMAN);
			int aSkillIconID = ST_Singleton<Skills>.GetInstance().GetSkill(aPlayer.DefaultSkillID).IconID;
			string aSkillIconPath = string.Format("SkillIcons/SkillIcon_{0:000}", aSkillIconID);
			
			Transform aInstance = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aSkillIconPath, SkillLocator_Woman);
			aInstance.localPosition = Vector3.zero;
			UIButton aSpriteRoot = aInstance.GetComponent<UIButton>();
			aSpriteRoot.SetSize(aSpriteRoot.width * SkillIconScale, aSpriteRoot.height * SkillIconScale);

			Animation aSkillIconAnim = aInstance.GetComponentInChildren<Animation>();
			if(aSkillIconAnim != null)
			{
				aSkillIconAnim.enabled = false;
			}
		}


		// Called here with true, while UpdateStatus calls it with false.
		UICharacter.SetUp(mDisplayedSkin, true);

		UpdateStatus();
	}

	protected override void OnBack()
	{
		// A back press only blocks other presses for the rest of the frame.
		mIsPressedInFrame = true;
	}

	/// <summary>
	/// Waits until no common dialog is open, then one more frame, before booting the OK dialog.
	/// </summary>
	private IEnumerator BootCommonDialogOK(string iMessage)
	{
		while(ST_Singleton<ST_UIManager>.GetInstance().IsBootCommonDialog())
		{
			yield return null;
		}

		yield return null;
		ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(gameObject, iMessage);
	}

	private void Update()
	{
		if(mDisplayedSkin != null)
		{
			// Redraws when the displayed skin's ID differs from the last one drawn, including
			// right after BringIn stores -1.
			if(mDisplayedSkinID != mDisplayedSkin.GetID())
			{
				mDisplayedSkinID = mDisplayedSkin.GetID();
				UpdateStatus();
			}
		}
	}

	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
