/*
 * Animates one combo log entry. Insert sets the number and starts the entry SlideInValue to the
 * left, and LateUpdate eases it toward mTargetPosition at mSpeed. One second later Vanish fades it
 * out over half a second while it rises by MoveUpValue, then destroys it.
 */
using UnityEngine;
using System.Collections;

public class UI_ComboLog : MonoBehaviour
{
	public float MoveUpValue;     // 上昇アニメ値
	public float SlideInValue;    // 登場値
	public STEZ_String Count;     // Count制御
	private Vector3 mTargetPosition;
	private float mSpeed;
	
    #region Public methods
    
    // コンボログの挿入開始
	public void Insert( int iValue )
	{
		Count.SetString( iValue.ToString() );
		transform.localPosition = Vector3.right * -SlideInValue;
		mTargetPosition = Vector3.zero;
		mSpeed = 10f;
		// Invoke and the iTween callbacks find Vanish, OnUpdateAlpha and OnCompleteUpdateAlpha by
		// name, so renaming them silently stops the fade.
		Invoke( "Vanish", 1f );
	}

    // コンボログの消失開始
	public void Vanish()
	{
		Hashtable aHashtable = iTween.Hash();
		aHashtable.Add("from", 1f);
		aHashtable.Add("to", 0f);
		aHashtable.Add("time", 0.5f);
		aHashtable.Add("easetype", iTween.EaseType.linear);
		aHashtable.Add("onupdate", "OnUpdateAlpha");
		aHashtable.Add("oncomplete", "OnCompleteUpdateAlpha");
		aHashtable.Add("oncompletetarget", gameObject);
		iTween.ValueTo( gameObject, aHashtable );
		// Added to the current target rather than set, so the rise is measured from the resting
		// place.
		mTargetPosition += Vector3.up * MoveUpValue;
		mSpeed = 6f;
	}
    #endregion

    #region iTween callback
	// フェードアニメの制御
	private void OnUpdateAlpha( float iAlpha )
	{
		STEZ_Color aColor = GetComponent<STEZ_Color>();
		aColor.SetAlpha( iAlpha );
	}
	
	// フェードアニメの終了
	private void OnCompleteUpdateAlpha()
	{
		Destroy( gameObject );
	}
    #endregion
    
    #region unity events
	// 座標スムージング処理
	private void LateUpdate()
	{
		// 時間経過でスタート地点まで移動する(Update以降)
		transform.localPosition = Vector3.Lerp( transform.localPosition, mTargetPosition, mSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime() );
	}
	
	// 色情報を設定
	private void Start()
	{
		STEZ_Color aColor = GetComponent<STEZ_Color>();
		aColor.SetColor( new Color( 127f, 84f, 0f, 1f ) );
	}
    #endregion
}
