using UnityEngine;

/// <summary>
/// ミッション一つ分の表示.
/// </summary>
public class UI_Mission : MonoBehaviour
{
	public SpriteText	Text			= null;		//ミッション内容
	public STEZ_String	StatusPoint		= null;		//報酬のステータスポイント
	public GameObject	ClearStarBase	= null;		//クリアの星の台座
	public GameObject	ClearStar		= null;		//クリアの星

	private Mission		mMission		= null;
	/// <summary>
	/// True once the cleared star has been shown for this mission, so its clear is produced once.
	/// </summary>
	private bool		mIsClearShown	= false;

	public Mission GetMission() { return mMission; }

	/// <summary>
	/// An empty slot (null) hides the whole mission.
	/// </summary>
	public void SetUp( Mission iMission )
	{
		mMission		= iMission;
		mIsClearShown	= false;

		gameObject.SetActive( mMission != null );
		if ( mMission == null ) { return; }

		Text.Text = mMission.GetText();
		StatusPoint.SetString( mMission.StatusPoint.ToString() );
		ClearStar.SetActive( false );
	}

	/// <summary>
	/// Shows the cleared star. Returns true when the clear is shown for the first time with the
	/// animation, which is when its reward is due.
	/// </summary>
	public bool UpdateStatus( bool iIsAnimation )
	{
		if ( mMission == null ) { return false; }

		bool aIsCleared	= mMission.IsCleared();
		bool aIsNew		= aIsCleared && !mIsClearShown;
		ClearStar.SetActive( aIsCleared );
		mIsClearShown	= aIsCleared;

		if ( !aIsNew || !iIsAnimation ) { return false; }

		Animation aAnimation = ClearStar.GetComponent<Animation>();
		if ( aAnimation != null ) { aAnimation.Play(); }
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.CLEAR_MISSION );
		return true;
	}
}
