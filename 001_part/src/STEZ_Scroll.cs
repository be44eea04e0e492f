using UnityEngine;

/// <summary>
/// タッチによるスクロール。
/// </summary>
public class STEZ_Scroll : MonoBehaviour
{
	//----- const -----

	private const int SAMPLING_FRAME = 8;

	//----- params -----

	public float ScrollRate = 1;
	public float DecayRate = 0.9f;
	public float BackRate = 0.2f;
	public STEZ_Area ScrollArea;

	//----- field -----

	/// <summary>
	/// 操作を有効にする。
	/// </summary>
	private bool mEnabled;
	/// <summary>
	/// 位置。
	/// </summary>
	private Vector2 mPosition;
	/// <summary>
	/// 速度。
	/// </summary>
	private Vector2 mVelocity;
	/// <summary>
	/// サンプリング中。
	/// </summary>
	private bool mIsSampling;
	/// <summary>
	/// サンプル。
	/// </summary>
	private Vector2[] mSamples;
	/// <summary>
	/// サンプルの現在位置。
	/// </summary>
	private int mSampleIndex;
	/// <summary>
	/// スクロールの位置。
	/// </summary>
	private Vector2 mScroll;
	/// <summary>
	/// スクロールの位置最少。
	/// </summary>
	private Vector2 mScrollMin;
	/// <summary>
	/// スクロールの位置最大。
	/// </summary>
	private Vector2 mScrollMax;

	//----- method -----

	/// <summary>
	/// 操作の有効化を行う。
	/// </summary>
	/// <param name="iEnabled">有効にするか。</param>
	public void SetEnabled(bool iEnabled)
	{
		mEnabled = iEnabled;
	}
	/// <summary>
	/// 操作の有効かを取得する。
	/// </summary>
	/// <returns>有効ならTrue。</returns>
	public bool IsEnabled()
	{
		return mEnabled;
	}
	/// <summary>
	/// サンプリング中か。
	/// </summary>
	/// <returns></returns>
	public bool IsSampling()
	{
		return mIsSampling;
	}
	/// <summary>
	/// スクロールの速度を取得する。
	/// </summary>
	/// <returns>速度。</returns>
	public Vector2 GetVelocity()
	{
		return mVelocity;
	}
	/// <summary>
	/// スクロールの位置を設定する。
	/// </summary>
	/// <param name="iScroll">位置。</param>
	public void SetScroll(Vector2 iScroll)
	{
		mScroll = iScroll;
	}
	/// <summary>
	/// スクロールの位置を取得する。
	/// </summary>
	/// <returns>位置。</returns>
	public Vector2 GetScroll()
	{
		return mScroll;
	}
	/// <summary>
	/// スクロールの位置最小を設定する。
	/// </summary>
	/// <param name="iScroll">位置最小。</param>
	public void SetScrollMin(Vector2 iScroll)
	{
		mScrollMin = iScroll;
	}
	/// <summary>
	/// スクロールの位置最小を取得する。
	/// </summary>
	/// <returns>位置最小。</returns>
	public Vector2 GetScrollMin()
	{
		return mScrollMin;
	}
	/// <summary>
	/// スクロールの位置最大を設定する。
	/// </summary>
	/// <param name="iScroll">位置最大。</param>
	public void SetScrollMax(Vector2 iScroll)
	{
		mScrollMax = iScroll;
	}
	/// <summary>
	/// スクロールの位置最大を取得する。
	/// </summary>
	/// <returns>位置最大。</returns>
	public Vector2 GetScrollMax()
	{
		return mScrollMax;
	}

	/// <summary>
	/// スクロールを停止する。
	/// </summary>
	public void Stop()
	{
		// 速度を削除する。
		mVelocity = Vector2.zero;
		// サンプルを初期化する。
		InitializeSamples();
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		// 操作を有効にする。
		mEnabled = true;
		// 位置を初期化する。
		mPosition = Vector2.zero;
		// 速度を初期化する。
		mVelocity = Vector2.zero;
		// サンプリング中か。
		mIsSampling = false;

		// サンプルを初期化する。
		mSamples = new Vector2[SAMPLING_FRAME];
		mSampleIndex = 0;

		// スクロールの位置。
		mScroll = Vector2.zero;
		// スクロールの位置最小。
		mScrollMin = Vector2.zero;
		// スクロールの位置最大。
		mScrollMax = Vector2.zero;

		// サンプルを初期化する。
		InitializeSamples();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		UpdateScroll();
	}
	/// <summary>
	/// Update this instance.
	/// </summary>
	protected void UpdateScroll()
	{
		// タッチ情報。
		ST_InputManager rInput = ST_Singleton<ST_InputManager>.GetInstance();
		ST_InputManager.Touch rTouch;
		// スクロールが有効で、タッチされているなら、
		if((mEnabled == true) &&
		   (rInput.GetTouch(out rTouch) == true))
		{
			// 開始したら、状態と位置を記録して、サンプルを初期化する。
			if(rTouch.Phase == TouchPhase.Began)
			{
				if((ScrollArea == null) ||
				   (ScrollArea.IsScreenArea(rTouch.Position) == true))
				{
					mIsSampling = true;
					mPosition = rTouch.Position;
					InitializeSamples();
				}
			}
			// 終了したら、速度を変更する。
			else if(rTouch.Phase == TouchPhase.Ended)
			{
				// Release speed is the mean of the last eight frames, zeros included, so short
				// drags give less momentum.
				mVelocity = GetSamplesVelocity();
				InitializeSamples();
			}
			// サンプリング中なら、速度と位置を更新し、速度をサンプルに記録する。
			else if(mIsSampling == true)
			{
				mVelocity = (rTouch.Position -mPosition) *ScrollRate;
				// Y is flipped so scroll y runs opposite to screen y.
				mVelocity.y *= -1;
				mPosition = rTouch.Position;
				AddSample(mVelocity);
			}
		}
		else
		{
			mIsSampling = false;
		}

		// スクロールの位置に速度を足す。
		mScroll += mVelocity;
		// 速度を減速する。
		mVelocity *= DecayRate;

		// サンプリング中でないなら、規定のスクロールの位置に戻るために、速度を設定する。
		if(mIsSampling == false)
		{
			Vector2 rVelocity = Vector2.zero;
			// Limits are stored as negated positions: scroll is held between -mScrollMax and
			// -mScrollMin.
			if((mScroll.x) > (-mScrollMin.x) ) rVelocity.x = -mScrollMin.x -mScroll.x;
			if((mScroll.x) < (-mScrollMax.x) ) rVelocity.x = -mScrollMax.x -mScroll.x;
			if((mScroll.y) > (-mScrollMin.y) ) rVelocity.y = -mScrollMin.y -mScroll.y;
			if((mScroll.y) < (-mScrollMax.y) ) rVelocity.y = -mScrollMax.y -mScroll.y;
			// Out of bounds the scroll returns BackRate of the overshoot each frame; 0.2 leaves
			// 80% of it.
			mScroll += rVelocity *BackRate;
		}
	}

	/// <summary>
	/// サンプルを初期化する。
	/// </summary>
	private void InitializeSamples()
	{
		// サンプルを全て0に初期化する。
		mSampleIndex = 0;
		for(int i=0; i<SAMPLING_FRAME; ++i)
		{
			AddSample(Vector2.zero);
		}
	}
	/// <summary>
	/// サンプルを登録する。
	/// </summary>
	/// <param name="iSample">サンプル。</param>
	private void AddSample(Vector2 iSample)
	{
		mSamples[mSampleIndex] = iSample;
		// Ring buffer: the index wraps back to 0 after the eighth sample.
		mSampleIndex = ++mSampleIndex %SAMPLING_FRAME;
	}
	/// <summary>
	/// サンプルの平均を取得する。
	/// </summary>
	/// <returns></returns>
	private Vector2 GetSamplesVelocity()
	{
		Vector2 rVelocity = Vector2.zero;
		for(int i=0; i<SAMPLING_FRAME; ++i)
		{
			rVelocity += mSamples[i];
		}
		rVelocity /= SAMPLING_FRAME;
		return rVelocity;
	}
}
