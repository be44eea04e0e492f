/*
 * Shows one daily bonus chest as open or closed, based on the highest payable index passed to
 * UpdateStatus. SetUp must supply the index first, because Awake leaves it at -1.
 */
using UnityEngine;

public class UI_DailyBonus : STEZ_ButtonGroup
{
	#region Values
	public GameObject ChestClose; // 未獲得宝箱
	public GameObject ChestOpened;// 獲得済み宝箱
	
	private int mIndex;
	private bool mIsFirst;
	#endregion
	
	#region Public methods
	
	public int GetIndex()
	{
		return mIndex;
	}

	// 初期化
	public void SetUp( int iIndex )
	{
		base.SetUp();
		mIndex = iIndex;
	}
	
	// 獲得状況
	public void UpdateStatus( int iPayableIndex )
	{
		DailyBonuses aBonuses = ST_Singleton<DailyBonuses>.GetInstance();
		DailyBonus aBonus = aBonuses.GetDailyBonus( mIndex );
		
		if ( aBonus == null )
		{
			ChestOpened.SetActive( false );
			ChestClose.SetActive( false );
			// Returning here skips clearing mIsFirst, so a chest with no bonus keeps its
			// first-update state.
			return;
		}

		// With payable index 3, chests 0 to 2 show open, and chests 4 and up show closed. Chest 3
		// shows closed on its first update and open afterwards.
		bool aIsPayable = ( mIndex <= iPayableIndex );
		bool aIsLast = ( mIndex == iPayableIndex );
		if ( aIsPayable )
		{
			if ( aIsLast )
			{
				if ( mIsFirst )
				{
					ChestClose.SetActive( true );
					ChestOpened.SetActive( false );
				}
				else
				{
					ChestClose.SetActive( false );
					ChestOpened.SetActive( true );
				}
			}
			else
			{
				ChestClose.SetActive( false );
				ChestOpened.SetActive( true );
			}
		}
		else
		{
			ChestClose.SetActive( true );
			ChestOpened.SetActive( false );
		}
		mIsFirst = false;
	}

	#endregion

	#region Unity events
	
	protected override void Awake ()
	{
        base.Awake ();

        mIndex = -1;
		mIsFirst = true;
	}
	#endregion
}
