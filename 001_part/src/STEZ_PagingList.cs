/*
 * Adds page snapping along the axis chosen by IsVertical. While the list is dragged or sliding
 * fast, the page follows the scroll position. After release, the swipe speed picks a target page
 * and the scroll eases toward it before base.Update runs. The velocity read after base.Update
 * drives the next frame's decision, and a paging sound plays whenever the page under the scroll
 * changes.
 */
using UnityEngine;

/// <summary>
/// リストのページング操作付きコントローラー。
/// </summary>
public class STEZ_PagingList : STEZ_ScrollList
{
	//----- params -----

	public bool IsVertical;

	public Vector2 AutoSlipVelocity;
	public Vector2 AutoSwapVelocity;

	//----- field -----

	private int mCurrentPage;
	private int mTapStartPage;

    private Vector2 mLastVelocity;

	private STEZ_IPagingSound mSound;
	private int mPreviousPage;

	//----- method -----

	/// <summary>
	/// 現在のページを設定する(ただし、アニメーションは行われないので、Updateが呼ばれる際に補正される)
	/// </summary>
	/// <param name="iPage"></param>
	public void SetCurrentPage(int iPage)
	{
		mCurrentPage = iPage;
        // ここでは位置のセットはせず、直近の速度は0に戻しておく
        mLastVelocity = Vector2.zero;
	}
	
	/// <summary>
	/// 現在のページ情報(リストアイテムは１つ１つ0から始まるページ情報を持っている)
	/// </summary>
	/// <returns></returns>
	public int GetCurrentPage()
	{
		return mCurrentPage;
	}
	
	/// <summary>
	/// 生成。
	/// </summary>
	protected override void Awake()
	{
		base.Awake();

		// ページを初期化する。
		mCurrentPage = CalculateCurrentPage();
		mTapStartPage = -1;
		// 直近の速度のクリア。
		mLastVelocity = Vector2.zero;
		
		// 音。
		mSound = null;
		mPreviousPage = mCurrentPage;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected override void Update()
	{
		// 高速スライドの速度、禁則速度、タッチが有効なら禁則速度にする。
		// 禁則速度未満だと、ページ送りを無視する。
		float rSlipVelocity = IsVertical? AutoSlipVelocity.y: AutoSlipVelocity.x;
		float rSwapVelocity = IsVertical? AutoSwapVelocity.y: AutoSwapVelocity.x;

		// 直近の速度。
		float lastVelocity = IsVertical? mLastVelocity.y: mLastVelocity.x;

		// サイズ、距離、スクロール、スクロール最大。
		float size = IsVertical? SizeSeconds.y: SizeSeconds.x;
		float span = IsVertical? SpanSeconds.y: SpanSeconds.x;
		float scroll = IsVertical? -GetScroll().y: -GetScroll().x;
		float scrollMax = IsVertical? GetScrollMax().y: GetScrollMax().x;

		int lCurrentPage = CalculateCurrentPage();

		// 現在の速度。
		ST_InputManager.Touch lTouch;
		// iOS上(GetVelocity)でタッチ有効の場合,lVelocityが減速しなかったので	AutoSlipVelocity.x >= 0.5f を追加（減速が遅い初速度対策）
		if(IsEnabled() && (ST_Singleton<ST_InputManager>.GetInstance().GetTouch(out lTouch) || (AutoSlipVelocity != Vector2.zero && Mathf.Abs(lastVelocity) >= rSlipVelocity)))
		{
			if(mTapStartPage == -1)
			{
				mTapStartPage = GetCurrentPage();
			}
			// ページをスクロールした位置に変更する
			mCurrentPage = lCurrentPage;
		}
		else
		{
			// スワイプ。
			if(lastVelocity <= -rSwapVelocity)
			{
				mCurrentPage = Mathf.Max(mTapStartPage -1, 0);
			}
			else if(lastVelocity >= rSwapVelocity)
			{
				mCurrentPage = Mathf.Min(mTapStartPage +1, GetItemCount() -1);
			}
			// スクロールを停止する。
			Stop();
			mTapStartPage = -1;

			// 目的のスクロール位置を算出する。
			float target = Mathf.Min((size +span)*mCurrentPage, scrollMax);

			// 適応速度を設定する。
			float newScroll = target -scroll;
			// 適応速度。
			if(newScroll > 0)
			{
				// Moves a BackRate share of the gap, at least 0.5 per frame, and never past the
				// target. From 0 toward 100 with BackRate 0.2 the step is 20; when 1 short of the
				// target the step is 0.5.
				scroll = Mathf.Min(scroll +Mathf.Max(newScroll *BackRate, 0.5f), target);
			}
			else
			{
				scroll = Mathf.Max(scroll +Mathf.Min(newScroll *BackRate, -0.5f), target);
			}
			// スクロール位置を設定する。
			SetScroll(new Vector2(!IsVertical? -scroll: 0, IsVertical? -scroll: 0));
		}

		base.Update();

		// 直近の速度を取得する。
		mLastVelocity = -GetVelocity();

		// ページが更新された場合、該当音を再生する。
		if(lCurrentPage != mPreviousPage)
		{
			STEZ_IPagingSound sound = GetSound();
			if(sound != null)
			{
				ST_Singleton<ST_SoundManager>.GetInstance().PlaySE(sound.GetPagingSE());
			}
			mPreviousPage = lCurrentPage;
		}
	}

	/// <summary>
	/// ページ情報を算出する。
	/// </summary>
	/// <returns></returns>
	private int CalculateCurrentPage()
	{
		float size = SizeSeconds.x;
		float span = SpanSeconds.x;
		if(IsVertical)
		{
			size = SizeSeconds.y;
			span = SpanSeconds.y;
		}
		Vector2 lScroll = -GetScroll();
		int result = 0;
		// Page boundaries lie halfway between page offsets: with size 90 and span 10, scroll 49 is
		// page 0 and 50 to 149 is page 1. The result never exceeds the last item index.
		float limit = (size +span) *0.5f;
		for(; result<GetItemCount() -1; result++)
		{
			if((IsVertical? lScroll.y: lScroll.x) < (limit))
			{
				break;
			}
			limit += size +span;
		}
		return result;
	}

	/// <summary>
	/// ページング音を取得する。
	/// 一度取得したら参照しておく。
	/// </summary>
	/// <returns></returns>
	private STEZ_IPagingSound GetSound()
	{
		// 既に取得済みならそれを返す。
		if(mSound == null)
		{
			// Keeps the first attached component that implements the paging sound interface; if
			// none does, the search repeats on each call.
			foreach(Component script in GetComponents<Component>())
			{
				mSound = script as STEZ_IPagingSound;
				if(mSound != null)
				{
					break;
				}
			}
		}
		return mSound;
	}
}
