/*
 * Plays a damage alert through Animator states. Once plays a single flash, and Loop and Stop
 * toggle the Loop bool. Update copies Alpha into STEZ_Color only when it changes. The
 * RequireComponent attributes keep both components present for the GetComponent calls.
 */
using UnityEngine;

[RequireComponent(typeof(STEZ_Color))]
[RequireComponent(typeof(Animator))]
public class UI_DamageAlert : MonoBehaviour
{
	public UIButton Image;  // アラートのイメージ
										// こっちのAlpha値は0がいいと思います
	[HideInInspector] public float Alpha; // 透明度（Update内でのみAlphaTweenのDefaultとして反映されるため）

	private float mAlpha;



	#region Public methods
    
	// 一度だけ警告
	public void Once()
	{
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.Play("Once");
	}
    
    // 危険警告を継続
	public void Loop()
	{
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.SetBool("Loop", true);
	}
    
    // 危険警告を終了
	public void Stop()
	{
		Animator aAnimator = GetComponent<Animator> ();
		aAnimator.SetBool("Loop", false);
	}
	#endregion

	#region Unity events

	// 透明度変更に反映
	public void Update()
	{
        if ( mAlpha != Alpha )
        {
            mAlpha = Alpha;
			STEZ_Color aStezColor = GetComponent<STEZ_Color>();
			aStezColor.SetAlpha( mAlpha );
        }
	}

	private void Awake()
	{
        // Starts fully transparent with both values equal, so Update sends nothing until Alpha
        // changes. The image is fixed at 78 by 800.
        Alpha = 0f;
        mAlpha = 0f;
		STEZ_Color aStezColor = GetComponent<STEZ_Color>();
		aStezColor.SetAlpha( 0f );
		Image.SetSize( 78f, 800f );
	}
	#endregion
}
