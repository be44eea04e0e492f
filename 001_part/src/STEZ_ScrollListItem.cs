/*
 * Drives an item's animation from the scroll offset instead of from time. The clip is started at
 * speed 0, and on each OnScroll the offset on one axis is turned into a playback time, written to
 * the state and sampled.
 */
using UnityEngine;

/**
 *	STEZ_ScrollListの配下になるObject
 */
public class STEZ_ScrollListItem : MonoBehaviour {

	#region インスペクタ上で設定するProperty

	public bool				IsVirtical;		//方向 true:y, false:x
	public float			ZeroSeconds;	//Animationが0になる画面中央からのズレ量

	#endregion

	private Animation		mAnimation;		//アニメーションコントローラ	
	private AnimationState	mState;			//アニメーション状態
	
	/**
	 *	画面がスクロールしたときに呼ばれるメソッド。画面がスクロールすることによって、
	 *	結果として画面中央からどれだけズレているかの値が変動する。この値をもとに、アニメーションの状態を調整する。
	 *
	 *	@param	iScroll 画面のスクロール値
	 */
	public void OnScroll(Vector2 iScroll)
	{
		SetupAnimation();
		if (mState == null) return;

		//スクロールから画面中央からの距離を計算し、それを再生位置に代入する
		float scroll		= IsVirtical ? iScroll.y : iScroll.x;
		// Example: scroll 30 and ZeroSeconds 90 give (30 + 90) / 60 = 2, clamped to the range 0 to
		// the clip length.
		float setTime		= Mathf.Clamp((scroll + ZeroSeconds) / 60.0f, 0, mState.length);
		if (setTime != mState.time) {
			mState.time		= setTime;
			mAnimation.Sample();

			// The item is deactivated when it rests at either end of the clip, and this only
			// happens when the time changed.
			gameObject.SetActive(0.0f < setTime && setTime < mState.length);
		}
	}

	private void Awake()
	{
		mAnimation	= GetComponentInChildren<Animation>();
		mState		= null;
	}

	private void SetupAnimation()
	{
		string animationName = mAnimation.clip.name;
		// The clip is played again only when it is not playing; speed 0 freezes it so the time is
		// set by hand, and mState stays null until this first succeeds.
		if (mAnimation.IsPlaying(animationName) == false)
		{
			mAnimation.Play(animationName);
			mState = mAnimation[animationName];
			mState.speed = 0;
		}
	}
}
