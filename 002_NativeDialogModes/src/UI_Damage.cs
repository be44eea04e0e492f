/*
 * Drives a damage alert through its Animator. SetDamageRate stores a rate that LateUpdate sends as
 * the DamageRate parameter every frame. Idle and Shake jump to named states. Color is passed to
 * STEZ_Color only when it differs from the last value sent.
 */
using UnityEngine;


// ステータスの危険アラート
public class UI_Damage : MonoBehaviour
{
	public GameObject UIWarning;
    [HideInInspector] public Color Color;  // UIの色
	public float Alpha;	// UIの透明度

    private Color mColor;  // 色変更の検知用
	private bool mIsInAlert;			   // 危険値かどうか
	private float mDamageRate;			   // ダメージ（0〜1）
	
	#region Public methods
	public bool IsInAlert()
	{
		return mIsInAlert;
	}
	
	// ダメージ率
	public void SetDamageRate( float iRate )
	{
		mDamageRate = iRate;
	}
    
    // 非危険状態時の表示
	public void Idle()
	{
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.Play("Idle");
		mIsInAlert = false;
	}
    
    // 危険状態時の警告
	public void Shake()
	{
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.Play("Shake");
		mIsInAlert = false;
	}
    #endregion
	
    #region Unity events
	public void LateUpdate()
	{
        // mColor starts at the default (0, 0, 0, 0), so nothing is sent until Color differs from
        // it.
        if ( Color != mColor )
        {
            mColor = Color;
            if ( GetComponent<STEZ_Color>() != null )
            {
				GetComponent<STEZ_Color>().SetColor( mColor );
            }
        }
		
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.SetFloat("DamageRate", mDamageRate);
	}
    #endregion
}
