using UnityEngine;
using System;

/// <summary>
/// First-run gender picker: the player switches between the man and woman characters, sees each
/// one's default skill icon and description, and confirms with OK through a yes/no dialog.
/// mDisplayedSkin is the single piece of selection state; UpdateStatus moves the highlight cursor
/// and the character preview to match it, and the gender is looked up from the skin. A yes answer
/// in OnDialogFinish unlocks and equips the chosen player, marks the gender as picked and moves to
/// the home scene. mIsQuestion and mIsPressedInFrame block input while the dialog is open and for
/// the rest of any frame in which a press was handled.
/// </summary>
public class Menu_GenderPick : STEZ_Menu
{
	//========================================================
	// pwblic var
	//========================================================
	public Transform[] AnchorCenters = null;
	public SpriteText Messasge = null;
	public SpriteText Messasge_Woman = null;
	public SpriteText Messasge_Man = null;
	public SpriteText Label_Woman = null;
	public SpriteText Label_Man = null;
	public STEZ_Button Woman = null;
	public STEZ_Button Man = null;
	public UI_Character UICharacter = null;
	
	public Transform SkillLocator_Man = null;
	public Transform SkillLocator_Woman = null;
	
	public float SkillIconScale;
	
	/// <summary>
	/// Skin shown in the preview; the player and gender are always derived from it rather than
	/// stored separately.
	/// </summary>
	private Player.Skin mDisplayedSkin;
	private Player mSelectedPlayer;
	private Transform mSelectCursor;
	
	private bool mIsPressedInFrame;
	private bool mIsQuestion;
	
	//========================================================
	// pwblic method member(s)
	//========================================================
	protected override void BringIn(GameObject iResumeObject){
		base.BringIn(iResumeObject);
		
		// Starts on the first player's default skin, with nothing selected until OK is pressed.
		mDisplayedSkin = Players.GetInstance().GetPlayers()[0].GetDefaultSkin();
		mSelectedPlayer = null;
		
		Messasge.Text = ST_GameStrings.GetInstance().GetString("GenderPick_PickMessage");
		
		// Skill Icons.
		Player player = Players.GetInstance().GetPlayer(Gender.MAN);
		int skillIconID = Skills.GetInstance().GetSkill(player.DefaultSkillID).IconID;
		// Icon prefab path is a fixed prefix plus the icon ID padded to three digits, so icon 5
		// loads "SkillIcons/SkillIcon_005".
		string skillIconName = String.Format("{0}{1:000}", "SkillIcons/SkillIcon_", skillIconID);
		Transform skillIcon = ST_UIManager.GetInstance().Create<Transform>(skillIconName, SkillLocator_Man);
		skillIcon.localPosition = Vector3.zero;
		UIButton button = skillIcon.GetComponent<UIButton>();
		// Scales the created icon's button size by SkillIconScale, and its animation is disabled
		// so the icon stays still.
		button.SetSize(button.width * SkillIconScale, button.height * SkillIconScale);
		Animation anim = skillIcon.GetComponentInChildren<Animation>();
		if(anim != null)
		{
			anim.enabled = false;
		}
		
		player = Players.GetInstance().GetPlayer(Gender.WOMAN);
		skillIconID = Skills.GetInstance().GetSkill(player.DefaultSkillID).IconID;
		skillIconName = String.Format("{0}{1:000}", "SkillIcons/SkillIcon_", skillIconID);
		skillIcon = ST_UIManager.GetInstance().Create<Transform>(skillIconName, SkillLocator_Woman);
		skillIcon.localPosition = Vector3.zero;
		button = skillIcon.GetComponent<UIButton>();
		button.SetSize(button.width * SkillIconScale, button.height * SkillIconScale);
		anim = skillIcon.GetComponentInChildren<Animation>();
		if(anim != null)
		{
			anim.enabled = false;
		}
		
		// About skills.
		Player playerWoman = Players.GetInstance().GetPlayer(Gender.WOMAN);
		string skillDescriptionWoman = ST_GameStrings.GetInstance().GetString("Status_Description_Woman");
		string skillNameWoman = Skills.GetName(playerWoman.DefaultSkillID);
		// The localized description uses {0} as the place for the skill name.
		skillDescriptionWoman = String.Format(skillDescriptionWoman, skillNameWoman);
		Messasge_Woman.Text = skillDescriptionWoman;
		
		Player playerMan = Players.GetInstance().GetPlayer(Gender.MAN);
		string skillDescriptionMan = ST_GameStrings.GetInstance().GetString("Status_Description_Man");
		string skillNameMan = Skills.GetName(playerMan.DefaultSkillID);
		skillDescriptionMan = String.Format(skillDescriptionMan, skillNameMan);
		Messasge_Man.Text = skillDescriptionMan;
		
		// Gender label.
		Label_Woman.Text = ST_GameStrings.GetInstance().GetString("Gender_Woman");
		Label_Man.Text = ST_GameStrings.GetInstance().GetString("Gender_Man");
		
		UpdateStatus();
	}
	
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		ST_SceneManager sceneManager = ST_SceneManager.GetInstance();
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
		
		// While the confirmation dialog is open, all presses are refused until OnDialogFinish
		// clears the flag.
		if(mIsQuestion)
		{
			return(false);
		}
		
		if(mIsPressedInFrame)
		{
			return(false);
		}
		
		STEZ_ButtonGroup group = iButton as STEZ_ButtonGroup;
		if(group != null){
			if(group.name == "Man"){
				TutorialManager.GetInstance().Feedback();
				// Pressing the gender already shown returns false and changes nothing.
				if(Players.GetInstance().GetPlayer(mDisplayedSkin).Gender == Gender.MAN)
				{
					return(false);
				}
				Player man = Players.GetInstance().GetPlayer(Gender.MAN);
				// Switches to that player's current skin, not the default one.
				mDisplayedSkin = man.GetCurrentSkin();
				UpdateStatus();
				mIsPressedInFrame = true;
				return(true);
			}else
			if(group.name == "Woman"){
				TutorialManager.GetInstance().Feedback();
				if(Players.GetInstance().GetPlayer(mDisplayedSkin).Gender == Gender.WOMAN)
				{
					return(false);
				}
				Player woman = Players.GetInstance().GetPlayer(Gender.WOMAN);
				mDisplayedSkin = woman.GetCurrentSkin();
				UpdateStatus();
				mIsPressedInFrame = true;
				return(true);
			}
		}
		
		if(iButton.name == "OK"){
			// The selection is captured now, so later changes to mDisplayedSkin do not affect what
			// the dialog confirms.
			mSelectedPlayer = Players.GetInstance().GetPlayer(mDisplayedSkin);
			ST_UIManager uiManager = ST_UIManager.GetInstance();
			// Set from BootCommonDialogYesNo's result, so input is blocked only if the dialog was
			// actually started.
			mIsQuestion = uiManager.BootCommonDialogYesNo(
				this.gameObject,
				ST_GameStrings.GetInstance().GetString("GenderPick_Question")
			);
			
			TutorialManager.GetInstance().Feedback();
			
			mIsPressedInFrame = true;
			return(true);
		}
		
		return(base.OnButtonPressed(iButton));
	}
	
	private void OnDialogFinish(STEZ_Dialog iDialog)
	{
		if(mIsQuestion)
		{
			// Cleared for either answer, so after No the gender buttons and OK work again.
			mIsQuestion = false;
			
			if(mSelectedPlayer != null && iDialog.GetResult() == STEZ_Dialog.Button.YES)
			{
				mSelectedPlayer.SetUnlocked(true);
				mSelectedPlayer.SetSkillLevel(mSelectedPlayer.DefaultSkillID, mSelectedPlayer.DefaultSkillLevel);
				// Every skin flagged Default is unlocked and set as current; if several are
				// flagged, the last one in the list stays current.
				foreach(Player.Skin skin in mSelectedPlayer.Skins)
				{
					if(skin.Default)
					{
						mSelectedPlayer.SetCurrentSkin(skin);
						skin.SetUnlocked(true);
					}
				}
				Players.GetInstance().SetCurrent(mSelectedPlayer);
				
				Game.GetInstance().SetGenderPicked(true);
				
				//==================
				// Change scene
				ST_SceneManager.GetInstance().RequestScene<Scene>(Scene.HOME, false);
				Terminate();
			}
		}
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
		// Replaces the value computed on the line above: center anchors move down by half the ad
		// height, so an ad height of 100 gives -50, and 0 without ads.
		y = (isDisableAds ? 0.0f : parameters.AdViewSize.y) * -0.5f;
		
		foreach(Transform anchorCenter in AnchorCenters)
		{
			Vector3 pos = anchorCenter.localPosition;
			pos.y = y;
			anchorCenter.localPosition = pos;
		}
		
		// Display
		if(mDisplayedSkin != null)
		{
			// The highlight is created once and then re-parented under the Man or Woman button on
			// each update.
			if(mSelectCursor == null)
			{
				ST_UIManager ui = ST_UIManager.GetInstance();
				mSelectCursor = ui.Create<Transform>("UI_CostumeGenderSelectionShine");
			}
			
			Player player = Players.GetInstance().GetPlayer(mDisplayedSkin);
			mSelectCursor.parent = (player.Gender == Gender.MAN ? Man : Woman).transform;
			mSelectCursor.localPosition = Vector3.forward;
			
			UICharacter.SetUp(mDisplayedSkin, true);
		}
	}

	protected override void OnBack()
	{
		// Does not call base.OnBack; it only blocks other presses for the rest of this frame.
		mIsPressedInFrame = true;
	}
	
	private void LateUpdate()
	{
		// Clears the per-frame press guard after all Update calls in the frame, so exactly one
		// press is accepted per frame.
		mIsPressedInFrame = false;
	}
}
