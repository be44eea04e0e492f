/*
 * Draws damage as two gauges. Main jumps to each new value at once, while Afterglow eases after it
 * in Update and leaves a trail of the recent change. Warning shows a three-second alert under
 * AlertLocator, replacing any alert still shown.
 */
using UnityEngine;

public class UI_DamageGauge : MonoBehaviour
{
	public STEZ_Gauge Main;          // ダメージゲージ
	public STEZ_Gauge Afterglow;     // ダメージ後のアフターグロウゲージ
	public float AfterglowSpeed;     // Afterglowゲージの減算速度
	public float AfterglowCut;	 // Dameのある位置からAfterglowゲージを減らす時間を遅らせるオフセット
    public Transform AlertLocator; // 警報表示位置        

    private float mTargetValue;	// 目標ダメージ
	private float mCurrentValue;	// 現在のダメージ
    private Transform mUIAlert;    // 警報表示オブジェクト

	#region Public methods
	
	// 目標ダメージを設定
	public void SetValue( float iValue, bool iIsForce )
	{
		Main.SetValue( iValue );
		mTargetValue = iValue;
		if ( iIsForce )
		{
            // 強制的に反映
			mCurrentValue = mTargetValue;
			// Forcing sets the eased value too, so no trail appears.
			Afterglow.SetValue( mCurrentValue );
		}
	}
    
	// ダメージゲージに接近した場合
	public void Warning()
	{
        // 古い警報を削除
		if ( mUIAlert != null )
		{
			Destroy( mUIAlert.gameObject );
		}

		ST_UIManager anUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        mUIAlert = anUIManager.Create<Transform>( "UI_Production_HpAndRopeGaugeAlert", AlertLocator );
		Destroy( mUIAlert.gameObject, 3f );
	}
	#endregion

    #region Unity events
	private void Update()
	{
		if ( mCurrentValue != mTargetValue )
		{
			// For example, current 0.2, target 0.5, AfterglowSpeed 5 and a 0.02 second frame give
			// t 0.1 and a new value of 0.23.
			mCurrentValue = Mathf.Lerp( mCurrentValue, mTargetValue, AfterglowSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime() );
			Afterglow.SetValue( mCurrentValue );
		}
		else
		{
            // No Operation!
		}
	}
    #endregion
}
