/*
 * Spawns a UI_ComboLog child each time the reported combo changes to a nonzero multiple of 5.
 * Repeating the same value adds nothing, while dropping to 0 and climbing back to 5 adds a new
 * entry.
 */
using UnityEngine;

// コンボログ用UI
public class UI_ComboLogs : MonoBehaviour
{
	private int mCombo; // プレイヤーがプレイ中に獲得中のコンボ数
	
	#region Public methods
	
    // プレイヤーがプレイ中に獲得中のコンボ数の更新通知
	public void UpdateCombo( int iCombo )
	{
		if ( mCombo != iCombo )
		{
			mCombo = iCombo;
			// コンボログの表示を更新
			if ( mCombo != 0 && mCombo%5 == 0 )  // 5区切りでUIを表示
			{
				Insert( mCombo );
			}
		}
	}
    
    // コンボログを挿入
	private void Insert(int iValue)
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		UI_ComboLog aComboLog = aUIManager.Create<UI_ComboLog>( "UI_ComboLog", transform );
		aComboLog.transform.parent = transform;
		aComboLog.Insert( iValue );
	}

	#endregion
}
