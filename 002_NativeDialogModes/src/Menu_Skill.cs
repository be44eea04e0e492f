/*
 * Lets the player upgrade skills. BringIn binds skills to the SkillUIs slots, selects the first
 * one and creates a cursor under Window. A skill button selects that skill and moves the cursor
 * there. GradeUp opens an OK dialog when coins are short, or else a yes/no question, and
 * OnDialogFinish performs the upgrade on YES after checking coins again. UpdateStatus moves the
 * anchors for ads and shows the selected skill's name, description and next-level price, or an
 * unavailable marker at max level. LateUpdate clears mIsPressedInFrame, allowing one handled press
 * per frame.
 */
using UnityEngine;

public class Menu_Skill : STEZ_Menu
{
	public Transform[] AnchorCenters;

	public SpriteText Name;

	public SpriteText Description;

	public Transform Window;

	public STEZ_String Price;

	public GameObject Unavailable;

	public STEZ_Button GradeUp;

	public UI_Skill[] SkillUIs;

	private Transform mCursor;

	private Transform mCursorLocator;

	private Skill mSelectedSkill;

	/// <summary>
	/// Holds the return value of BootCommonDialogYesNo, so OnDialogFinish acts only after the
	/// upgrade question and not after the OK dialog.
	/// </summary>
	private bool mIsGradeUpQuestion;

	private bool mIsPressedInFrame = false;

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
		if (!IsBoot())
		{
			return false;
		}
		if (mIsPressedInFrame)
		{
			return false;
		}
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// Presses are ignored while a common or purchase dialog is open.
		if (aUIManager.IsBootCommonDialog())
		{
			return false;
		}
		if (aUIManager.IsBootPurchaseDialog())
		{
			return false;
		}
		// Buttons that carry a Skill parameter are skill slots; the pressed slot's transform
		// becomes the cursor anchor.
		if (iButton.IsParameter<Skill>())
		{
			mSelectedSkill = iButton.GetParameter<Skill>();
			mCursorLocator = iButton.transform;
			UpdateStatus();
			mIsPressedInFrame = true;
			return true;
		}
		// The next level is the current level + 1, so at level 2 the code prices level 3. A null
		// level means max level, so nothing opens, and this path falls through to the base
		// handler.
		if (iButton.name == "GradeUp" && mSelectedSkill != null)
		{
			int level = ST_Singleton<Players>.GetInstance().GetCurrent().GetSkillLevel(mSelectedSkill.GetID());
			int aNextLevelNumber = level + 1;
			Skill.Level aNextLevel = mSelectedSkill.GetLevel(aNextLevelNumber);
			if (aNextLevel != null)
			{
				if (aNextLevel.Coin > ST_Singleton<Coins>.GetInstance().GetPossessCount())
				{
					aUIManager.BootCommonDialogOK(base.gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage"));
				}
				else
				{
					mIsGradeUpQuestion = aUIManager.BootCommonDialogYesNo(base.gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Skill_Upgrade_Question"));
				}
			}
		}
		return base.OnButtonPressed(iButton);
	}

	private void OnDialogFinish(STEZ_Dialog iDialog)
	{
		if (mIsGradeUpQuestion)
		{
			mIsGradeUpQuestion = false;
			if (iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				int level = ST_Singleton<Players>.GetInstance().GetCurrent().GetSkillLevel(mSelectedSkill.GetID());
				int aNextLevelNumber = level + 1;
				Skill.Level aNextLevel = mSelectedSkill.GetLevel(aNextLevelNumber);
				// Coins are checked again at confirmation, before anything is spent.
				if (aNextLevel.Coin > ST_Singleton<Coins>.GetInstance().GetPossessCount())
				{
					ST_Singleton<ST_UIManager>.GetInstance().BootCommonDialogOK(base.gameObject, ST_Singleton<ST_GameStrings>.GetInstance().GetString("Common_MoneyInShortage"));
					return;
				}
				Player current = ST_Singleton<Players>.GetInstance().GetCurrent();
				// Coins are deducted only when AddSkillLevel reports a gain, so an add that
				// changes nothing costs nothing.
				int aAdded = current.AddSkillLevel(mSelectedSkill.GetID(), 1);
				current.UpdateSkills();
				if (aAdded > 0)
				{
					ST_Singleton<Coins>.GetInstance().AddPossessCount(-aNextLevel.Coin);
				}
				// Refreshes every menu, then sends UpdateStatus to this object and its children so
				// the slots and the price show the new level.
				ST_Singleton<ST_UIManager>.GetInstance().UpdateStatusAll();
				BroadcastMessage("UpdateStatus");
				UI_Skill aSkillUI = mCursorLocator.GetComponent<UI_Skill>();
				if (aSkillUI != null)
				{
					aSkillUI.Upgrade();
					ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(6);
				}
			}
		}
	}

	public override void UpdateStatus()
	{
		ST_UIManager.Parameters aParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool aIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();
		float y = ((!aIsDisableAds) ? aParameters.AdViewSize.y : 0) * -0.5f;
		foreach (Transform anchor in AnchorCenters)
		{
			Vector3 localPosition = anchor.localPosition;
			localPosition.y = y;
			anchor.localPosition = localPosition;
		}
		// With no selection, the panel is blanked and the cursor hidden.
		if (mSelectedSkill == null)
		{
			Name.Text = string.Empty;
			Description.Text = string.Empty;
			Price.SetString(string.Empty);
			Unavailable.SetActive(value: false);
			if (mCursor != null)
			{
				mCursor.gameObject.SetActive(value: false);
			}
			return;
		}
		if (mCursor != null)
		{
			Vector3 position = mCursorLocator.position;
			// The cursor sits 5 units along Vector3.back from the selected slot, so its z becomes
			// the slot's z minus 5.
			position += Vector3.back * 5f;
			mCursor.position = position;
			mCursor.gameObject.SetActive(value: true);
		}
		int level = ST_Singleton<Players>.GetInstance().GetCurrent().GetSkillLevel(mSelectedSkill.GetID());
		int aNextLevelNumber = level + 1;
		Skill.Level aNextLevel = mSelectedSkill.GetLevel(aNextLevelNumber);
		if (aNextLevel == null)
		{
			GradeUp.SetEnable(iEnable: false);
			Unavailable.SetActive(value: true);
			Price.Clear();
			Name.Text = Skills.GetName(mSelectedSkill.GetID());
			Description.Text = Skills.GetDescription(mSelectedSkill.GetID());
		}
		else
		{
			GradeUp.SetEnable(iEnable: true);
			Price.SetString($"{aNextLevel.Coin:#,0}");
			bool aIsAffordable = aNextLevel.Coin <= ST_Singleton<Coins>.GetInstance().GetPossessCount();
			// The price turns red when unaffordable; a price of 1,000 against 800 coins shows red,
			// and 800 against 800 shows white.
			Price.GetComponent<STEZ_Color>().SetColor((!aIsAffordable) ? Color.red : Color.white);
			Unavailable.SetActive(value: false);
			Name.Text = Skills.GetName(mSelectedSkill.GetID());
			Description.Text = Skills.GetDescription(mSelectedSkill.GetID());
		}
		foreach (UI_Skill aSkillUI in SkillUIs)
		{
			aSkillUI.UpdateStatus();
		}
	}

	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		mIsGradeUpQuestion = false;
		int aIndex = 0;
		// Fills slots in order and stops when they run out, so extra skills get no slot. If the
		// list is empty, the previous selection stays.
		foreach (Skill skill in ST_Singleton<Skills>.GetInstance().GetSkills())
		{
			if (aIndex < SkillUIs.Length)
			{
				if (aIndex == 0)
				{
					mSelectedSkill = skill;
					mCursorLocator = SkillUIs[aIndex].transform;
				}
				SkillUIs[aIndex].SetUp(skill);
				aIndex++;
				continue;
			}
			break;
		}
		// The cursor is created once and reused on later showings.
		if (mCursor == null)
		{
			mCursor = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_SelectCircle");
			mCursor.transform.parent = Window;
		}
		UpdateStatus();
	}

	protected override void OnBack()
	{
		mIsPressedInFrame = true;
	}

	protected override void OnBootFinish()
	{
		base.OnBootFinish();
		// Refreshes each slot again once the boot transition is done.
		foreach (UI_Skill aSkillUI in SkillUIs)
		{
			aSkillUI.UpdateStatus();
		}
	}

	private void LateUpdate()
	{
		mIsPressedInFrame = false;
	}
}
