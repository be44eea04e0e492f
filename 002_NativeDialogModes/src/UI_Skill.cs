/*
 * Presents one skill: its icon, the current player's level and maximum level, a ring gauge and a
 * max marker. SetUp stores the skill, rebuilds the icon under IconLocator and refreshes.
 * UpdateStatus reads the player's level and the coins held to colour the numbers and to decide
 * whether the icon animates. Start takes the UV rectangle from a UIButton on the gauge, removes
 * that button, and hands the rectangle to the ring gauge.
 */
using UnityEngine;

public class UI_Skill : STEZ_ButtonGroup
{
	public Transform		IconLocator	= null;
	public UI_RingGauge		LevelGauge	= null;
	public SpriteText		LevelCurrent= null;
	public SpriteText		LevelMax	= null;
	public GameObject		Max			= null;

	private STEZ_Button		mIcon		= null;

	public void SetUp( Skill iSkill )
	{
		SetParameter(iSkill);

		//アイコン
		ST_Unity.DestroyChildren( IconLocator );
		// Builds the path with a three-digit ID; for example IconID 7 gives
		// SkillIcons/SkillIcon_007.
		string aPath = string.Format("SkillIcons/SkillIcon_{0:000}", iSkill.IconID);
		mIcon = ST_Singleton<ST_UIManager>.GetInstance().Create<STEZ_Button>( aPath, IconLocator );
		mIcon.transform.localPosition = Vector3.zero;
		mIcon.SetUp();

		this.UpdateStatus();
	}

	public void UpdateStatus()
	{
		Skill aSkill	= GetParameter<Skill>();
		Player aPlayer	= ST_Singleton<Players>.GetInstance().GetCurrent();
		if( aSkill == null || aPlayer == null )
		{
			LevelCurrent.text		= string.Empty;
			LevelMax.text			= string.Empty;
			LevelGauge.SetValue( 0.0f );
			return;
		}

		int aCurrentLevel		= aPlayer.GetSkillLevel( aSkill.GetID() );
		int aMaxLevel			= aSkill.Levels.Length;
		LevelCurrent.text		= string.Format("{0:00}", aCurrentLevel );
		LevelMax.text			= string.Format("{0:00}", aMaxLevel );

		Color aMaxLevelColor	= new Color32(123, 87, 12, 255);
		bool aIsMax				= aCurrentLevel == aMaxLevel;
		LevelCurrent.SetColor( aIsMax ? aMaxLevelColor : Color.white );
		LevelMax.SetColor( aIsMax ? aMaxLevelColor : Color.white );

		// Passes the fraction of levels reached; for example 3 of 5 passes 0.6.
		LevelGauge.SetValue( (float)aCurrentLevel / (float)aMaxLevel );

		this.Max.SetActive( aIsMax );

		// The icon animates only when a next level exists and the coins held cover that level's
		// cost.
		bool aIsActive = false;
		if( aIsMax == false )
		{
			int aLevel = aCurrentLevel + 1;
			aIsActive = (aSkill.GetLevel(aLevel).Coin <= ST_Singleton<Coins>.GetInstance().GetPossessCount());
		}

		if( aIsMax == false && aIsActive == true ) {
			mIcon.GetComponent<Animation>().Play();
		}
		else {
			mIcon.GetComponent<Animation>().Stop();
		}
	}

	public void Upgrade()
	{
		Transform aEffect = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>("UI_Production_SkillUnlock", transform );
		aEffect.position = transform.position + Vector3.back * 10.0f;
		Destroy( aEffect.gameObject, 3.0f );
	}


	void Start()
	{
		UIButton aButton = LevelGauge.GetComponent<UIButton>();
		if( aButton != null )
		{
			Rect aUVs = aButton.GetUVs();

			Destroy(aButton);
			LevelGauge.SetUV( aUVs );

			LevelGauge.SetValue(0.0f);
		}
	}
}
