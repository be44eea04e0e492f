using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアルのメッセージダイアログ.
/// </summary>
public class Dialog_Tutorial : STEZ_Dialog
{
	/// <summary>
	/// 画像のパス.
	/// </summary>
	private const string IMAGE_PATH = "TutorialImages/UI_TutorialImage_{0:000}";

	/// <summary>
	/// 画像のロケーター.
	/// </summary>
	public Transform ImageLocator;

	/// <summary>
	/// 画像ID（-1なら画像なし）.
	/// </summary>
	int mImageID;

	/// <summary>
	/// ボタンを出すまでの待ち時間（秒）.
	/// </summary>
	float mWaitSeconds;


	/// <summary>
	/// ダイアログを構築.
	/// </summary>
	/// <param name="iMessage">メッセージ.</param>
	/// <param name="iImageID">画像ID（-1なら画像なし）.</param>
	/// <param name="iWaitSeconds">ボタンを出すまでの待ち時間（秒）.</param>
	public void SetUp( string iMessage, int iImageID, float iWaitSeconds )
	{
		mImageID		= iImageID;
		mWaitSeconds	= iWaitSeconds;

		// The tutorial message is closed with the OK button only.
		SetUp( iMessage, Button.OK );
	}


	/// <summary>
	/// 表示.
	/// </summary>
	protected override void BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		// 画像.
		ST_Unity.DestroyChildren( ImageLocator );
		if ( 0 <= mImageID )
		{
			ST_Singleton< ST_UIManager >.GetInstance().Create< Transform >( string.Format( IMAGE_PATH, mImageID ), ImageLocator );
		}

		// The OK button stays hidden for the wait, so a tap meant for the game cannot skip the message.
		Buttons[ (int)Button.OK ].gameObject.SetActive( false );
		StartCoroutine( WaitProcess() );
	}


	/// <summary>
	/// 待ち時間の後にボタンを出す.
	/// </summary>
	IEnumerator WaitProcess()
	{
		yield return new WaitForSeconds( mWaitSeconds );

		Buttons[ (int)Button.OK ].gameObject.SetActive( true );
	}
}
