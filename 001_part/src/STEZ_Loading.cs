using UnityEngine;

/// <summary>
/// ローディング。
/// </summary>
[AddComponentMenu("ST Framework (EZ)/Controllers/Loading")]
public class STEZ_Loading : STEZ_Menu
{
	//----- params -----

	public bool FinishAutomatically;

	//----- field -----

	private bool mIsFinish;
	/// <summary>
	/// True while the closing animation may run; it starts as FinishAutomatically on each BringIn
	/// and becomes true on a press after loading ends.
	/// </summary>
	private bool mIsFinishAnimation;

	//----- method -----

	/// <summary>
	/// ローディング終了を通知する。
	/// </summary>
	public void SetFinish()
	{
		mIsFinish = true;
		UpdateStatus();
	}

	public void SetFinishAnimation(bool iIs)
	{
		mIsFinishAnimation = iIs;
	}
	public bool IsFinishAnimation()
	{
		return mIsFinishAnimation;
	}

	/// <summary>
	/// ボタンが押された。
	/// </summary>
	/// <param name="iButton">ボタン。</param>
	public override bool OnButtonPressed(STEZ_ButtonAction iButton)
	{
		// ローディングが終了していなければ無視する。
		if(mIsFinish == false)
		{
			// Presses are swallowed until SetFinish, so back or escape cannot close the screen
			// mid-load.
			return false;
		}

		// 終了アニメーションを開始する。
		mIsFinishAnimation = true;
		return base.OnButtonPressed(iButton);
	}

	/// <summary>
	/// 表示する。
	/// </summary>
	/// <param name="iResumeObject">再開メッセージを送信するゲームオブジェクト。</param>
	protected override void BringIn(GameObject iResumeObject)
	{
		base.BringIn(iResumeObject);
		// Flags are reset after the base BringIn so each showing starts unfinished.
		mIsFinish = false;
		mIsFinishAnimation = FinishAutomatically;
		UpdateStatus();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected override void Awake()
	{
		base.Awake();
		mIsFinish = false;
		mIsFinishAnimation = false;
	}
}
