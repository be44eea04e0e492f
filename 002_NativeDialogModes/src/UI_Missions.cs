using UnityEngine;
using System.Collections;

/// <summary>
/// ステージのミッション一覧（枠ごとに一つ）.
/// </summary>
public class UI_Missions : MonoBehaviour
{
	public UI_Mission[]	MissionUIs		= null;		//枠ごとのミッション表示
	public Transform	ComleteLocator	= null;		//全ミッション完了の表示位置

	private const float	SLIDE_WIDTH		= 480.0f;	//入れ替え時の移動量
	private const float	SLIDE_SECONDS	= 0.15f;	//入れ替え時の移動時間

	private Stage		mStage			= null;
	private bool		mIsReplaceProcess	= false;

	public bool IsReplaceProcess() { return mIsReplaceProcess; }

	/// <summary>
	/// Slot i shows iMissions[i]; a missing or null entry leaves its slot hidden.
	/// </summary>
	public void SetUp( Stage iStage, Mission[] iMissions )
	{
		mStage = iStage;
		for ( int i = 0; i < MissionUIs.Length; ++i )
		{
			MissionUIs[ i ].SetUp( ( iMissions != null && i < iMissions.Length ) ? iMissions[ i ] : null );
		}
	}

	/// <summary>
	/// With the animation, each newly cleared mission plays its star and pays its status points to
	/// the result menu this list sits in.
	/// </summary>
	public void UpdateStatus( bool iIsAnimation )
	{
		foreach ( UI_Mission aUI in MissionUIs )
		{
			if ( aUI.UpdateStatus( iIsAnimation ) )
			{
				AddStatusPoints( aUI.GetMission().StatusPoint );
			}
		}
	}

	/// <summary>
	/// Slides each slot whose mission the stage has replaced (a cleared one) out, and its new
	/// mission in; an unchanged slot stays.
	/// </summary>
	public IEnumerator ReplaceMissions()
	{
		mIsReplaceProcess = true;

		Mission[] aMissions = mStage.GetCurrentMissions();
		for ( int i = 0; i < MissionUIs.Length; ++i )
		{
			UI_Mission aUI		= MissionUIs[ i ];
			Mission aMission	= ( i < aMissions.Length ) ? aMissions[ i ] : null;
			if ( aUI.GetMission() == aMission ) { continue; }

			Vector3 aPosition = aUI.transform.localPosition;
			if ( aUI.gameObject.activeSelf )
			{
				yield return StartCoroutine( Slide( aUI, aPosition + Vector3.right * SLIDE_WIDTH, "easeInBack" ) );
			}

			aUI.SetUp( aMission );
			aUI.transform.localPosition = aPosition + Vector3.left * SLIDE_WIDTH;
			if ( aMission != null )
			{
				yield return StartCoroutine( Slide( aUI, aPosition, "easeOutBack" ) );
			}
			aUI.transform.localPosition = aPosition;
		}

		mIsReplaceProcess = false;
	}

	private IEnumerator Slide( UI_Mission iUI, Vector3 iPosition, string iEaseType )
	{
		Hashtable aMove = new Hashtable();
		aMove.Add( "position", iPosition );
		aMove.Add( "isLocal", true );
		aMove.Add( "time", SLIDE_SECONDS );
		aMove.Add( "easetype", iEaseType );
		iTween.MoveTo( iUI.gameObject, aMove );

		// 移動が終わるまで待つ
		while ( iUI.gameObject.GetComponent<iTween>() ) { yield return null; }
	}

	private void AddStatusPoints( int iValue )
	{
		for ( Transform aParent = transform.parent; aParent != null; aParent = aParent.parent )
		{
			Menu_Result_Mission aMenu = aParent.GetComponent<Menu_Result_Mission>();
			if ( aMenu != null )
			{
				aMenu.AddStatusPoints( iValue );
				return;
			}
		}
	}
}
