using UnityEngine;
using System.Collections.Generic;

// ジャンプ判定ログ用UI
public class UI_JumpLogs : MonoBehaviour
{
	public Transform[]		Locators;		// ログの表示位置（先頭が最新）
	private List<Transform>	mLogs = new List<Transform>();	// 表示中のログ（先頭が最新）

	#region Public methods

	// ジャンプ判定ログを挿入
	public void Insert( RingGaugeArea iArea )
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// One prefab per judgement, e.g. "UI_JumpLog_PERFECT".
		Transform aLog = aUIManager.Create<Transform>( "UI_JumpLog_" + iArea.ToString(), transform );
		aLog.parent = transform;
		mLogs.Insert( 0, aLog );

		// Older logs move down one slot, and the one pushed past the last slot is removed.
		while ( mLogs.Count > Locators.Length )
		{
			Transform aOld = mLogs[ mLogs.Count - 1 ];
			mLogs.RemoveAt( mLogs.Count - 1 );
			if ( aOld != null ) Destroy( aOld.gameObject );
		}
		for ( int i = 0; i < mLogs.Count; ++i )
		{
			if ( mLogs[i] != null ) mLogs[i].localPosition = Locators[i].localPosition;
		}
	}

	#endregion
}
