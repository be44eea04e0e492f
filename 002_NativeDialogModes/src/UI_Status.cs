/*
 * One row of a player's status point allocation. SetUp stores a Player.Status and refreshes.
 * UpdateStatus prints the points as current/max and computes the fill rate that UI_StatusGraph
 * reads. It enables the add button only below the maximum while usable points remain, and the
 * subtract button only above zero. It then sets the label from the status type.
 */
using UnityEngine;

public class UI_Status : STEZ_ButtonGroup
{
	public SpriteText	CurrentPoints;
	public SpriteText	MaxPoints;
	public SpriteText	Description;
	public SpriteText	Name;
	public STEZ_Button	AddButton;
	public STEZ_Button	SubButton;
	public GameObject	Cursor;

	private	StatusType			mType			= StatusType.NONE;
	/// <summary>
	/// The status value divided by the type's maximum from Players; GetPointRate01 clamps it to
	/// 0..1 for the graph.
	/// </summary>
	private float				mPointRate		= 0.0f;
	private	Animation			mAnimation		= null;

	public float GetPointRate01() { return Mathf.Clamp01( mPointRate ); }

	public void SetUp( Player.Status iStatus )
	{
		SetUp();
		SetParameter(iStatus);
		UpdateStatus();
	}

	public void UpdateStatus()
	{
		Player.Status aStatus = GetParameter<Player.Status>();
		if( aStatus == null )
		{
			CurrentPoints.Text = string.Empty;
			Description.Text = string.Empty;
			Name.Text = string.Empty;
			return;
		}

		int aPoint = aStatus.GetPoint();
		// For example, 7 points of 10 shows 07/ and 10.
		CurrentPoints.Text = string.Format("{0:00}/", aPoint);
		MaxPoints.Text = string.Format("{0:00}", aStatus.PointMax);
		mPointRate = aStatus.GetValue() / Players.GetMaxValue( aStatus.Type );

		Color aMaxLevelColor	= new Color32( 123, 87, 12, 255 );
		bool aIsMax				= aStatus.GetPoint() == aStatus.PointMax;
		bool aIsZero			= aStatus.GetPoint() == 0;
		CurrentPoints.SetColor( aIsMax ? aMaxLevelColor : Color.white );
		MaxPoints.SetColor( aIsMax ? aMaxLevelColor : Color.white );

		AddButton.SetEnable( !aIsMax && ST_Singleton<StatusPoints>.GetInstance().GetUsablePoint() > 0 );
		SubButton.SetEnable( !aIsZero );

		string aText = string.Empty;
		switch( aStatus.Type ) {
		case StatusType.JUMP_DISTANCE:	aText = "Status_Label_JumpDistance";	break;
		case StatusType.ROPE_TOUGHNESS:	aText = "Status_Label_RopeToughness";	break;
		case StatusType.HEALTH:			aText = "Status_Label_Health";			break;
		case StatusType.FOOT_GRIP:		aText = "Status_Label_FootGrip";		break;
		default:
			break;
		}

		// Types outside the four listed keep their previous name and description text.
		if( aText != string.Empty )
		{
			Name.Text			= ST_Singleton<ST_GameStrings>.GetInstance().GetString( aText );
			Description.Text	= Name.Text;
		}
	}
}
