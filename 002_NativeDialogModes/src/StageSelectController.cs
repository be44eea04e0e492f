/*
 * Moves a separate selection camera to the point for the chosen stage. SetUp turns the camera on,
 * and ChangeMap looks up the stage's list index through the Stages singleton to pick the matching
 * entry of Points. Update then eases the camera's position there over MoveSeconds. While mStageID
 * is 0, the next change snaps the camera into place instead of easing; SetUp, Terminate and
 * Initialize all reset it to 0. Rotation always snaps at once, and only the position is eased.
 */
using UnityEngine;

/// <summary>
/// ステージ選択の背景カメラ. 選択中のステージの位置へカメラを移す.
/// </summary>
public class StageSelectController : ST_Singleton<StageSelectController>
{
	/// <summary>
	/// ステージ選択用のカメラ（ステージシーンではメインカメラが無効になる）.
	/// </summary>
	public Camera		SelectCamera;

	/// <summary>
	/// ステージごとのカメラ位置（ステージの並び順）.
	/// </summary>
	public Transform[]	Points;

	/// <summary>
	/// 移動にかける時間（秒）.
	/// </summary>
	public float		MoveSeconds		= 0.5f;

	//-----------------------------------------------------
	// Members
	//-----------------------------------------------------
	private int			mStageID;
	private bool		mIsMoving;
	private float		mElapsedSeconds;
	private Vector3		mFrom;
	private Vector3		mTo;

	//-----------------------------------------------------
	public void SetUp()
	{
		// No stage is shown yet, so the first ChangeMap places the camera without moving it.
		mStageID	= 0;
		mIsMoving	= false;
		SelectCamera.gameObject.SetActive( true );
	}

	//-----------------------------------------------------
	public void ChangeMap( int iStageID )
	{
		// Choosing the stage already shown returns here, so a move that is still running goes on
		// undisturbed.
		if ( iStageID == mStageID )
		{
			return;
		}

		Stage		aStage		= ST_Singleton<Stages>.GetInstance().GetStage( iStageID );
		Transform	aPoint		= Points[ aStage.GetIndex() ];
		Transform	aCamera		= SelectCamera.transform;

		aCamera.rotation		= aPoint.rotation;
		if ( mStageID == 0 )
		{
			aCamera.position	= aPoint.position;
			mIsMoving			= false;
		}
		else
		{
			// A change during a move starts from where the camera is now.
			mFrom				= aCamera.position;
			mTo					= aPoint.position;
			mElapsedSeconds		= 0.0f;
			mIsMoving			= true;
		}
		mStageID				= iStageID;
	}

	//-----------------------------------------------------
	public void Terminate()
	{
		mStageID	= 0;
		mIsMoving	= false;
		SelectCamera.gameObject.SetActive( false );
	}

	//-----------------------------------------------------
	protected override void Initialize()
	{
		mStageID	= 0;
		mIsMoving	= false;
		SelectCamera.gameObject.SetActive( false );
	}

	//-----------------------------------------------------
	void Update()
	{
		if ( !mIsMoving )
		{
			return;
		}

		mElapsedSeconds			+= Time.deltaTime;
		// With MoveSeconds 0.5, after 0.25 s the rate is 0.5 and SmoothStep gives 0.5, so the
		// camera is halfway. At 0.5 s the rate clamps to 1, the camera sits on mTo, and the move
		// ends.
		float		aRate		= Mathf.Clamp01( mElapsedSeconds / MoveSeconds );
		SelectCamera.transform.position	= Vector3.Lerp( mFrom, mTo, Mathf.SmoothStep( 0.0f, 1.0f, aRate ) );
		mIsMoving				= ( aRate < 1.0f );
	}
}
