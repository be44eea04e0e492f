using UnityEngine;

/// <summary>
/// ピンチによるスケール操作。
/// </summary>
public class STEZ_PinchScale : MonoBehaviour
{
	//----- params -----

	public float ScaleRate = 1;
	public STEZ_Area PinchArea;
	public bool FixedMove;

	//----- field -----

	/// <summary>
	/// 操作を有効にする。
	/// </summary>
	private bool mEnabled;
	/// <summary>
	/// サンプリング中。
	/// </summary>
	private bool mIsSampling;

	/// <summary>
	/// 触れているときに使っている指のID。
	/// </summary>
	private int[] mFingerIDs;
	/// <summary>
	/// スケールの倍率。
	/// </summary>
	private float mScale;
	/// <summary>
	/// スケールの倍率最小。
	/// </summary>
	private float mScaleMin;
	/// <summary>
	/// スケールの倍率最大。
	/// </summary>
	private float mScaleMax;
	/// <summary>
	/// 直近の長さ。
	/// </summary>
	private float mPreviousLength;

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
	/// スケールの倍率を設定する。
	/// </summary>
	/// <param name="iScale">倍率。</param>
	public void SetScale(float iScale)
	{
		// Clamps to the current limits; changing the min or max later does not re-clamp the stored
		// scale.
		mScale = Mathf.Clamp(iScale, mScaleMin, mScaleMax);
	}
	/// <summary>
	/// スケールの倍率を取得する。
	/// </summary>
	/// <returns>倍率。</returns>
	public float GetScale()
	{
		return mScale;
	}
	/// <summary>
	/// スケールの倍率最小。
	/// </summary>
	/// <param name="iScale"></param>
	public void SetScaleMin(float iScale)
	{
		mScaleMin = iScale;
	}
	/// <summary>
	/// スケールの倍率最小。
	/// </summary>
	public float GetScaleMin()
	{
		return mScaleMin;
	}
	/// <summary>
	/// スケールの倍率最大。
	/// </summary>
	/// <param name="iScale"></param>
	public void SetScaleMax(float iScale)
	{
		mScaleMax = iScale;
	}
	/// <summary>
	/// スケールの倍率最大。
	/// </summary>
	public float GetScaleMax()
	{
		return mScaleMax;
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	protected virtual void Awake()
	{
		// 操作を有効にする。
		mEnabled = true;
		// サンプリング中か。
		mIsSampling = false;

		// 触れているときに使っている指のIDを初期化する。
		mFingerIDs = new int[2];
		mFingerIDs[0] = -1;
		mFingerIDs[1] = -1;
		// スケールの位置。
		mScale = 0;
		// スケールの位置最小。
		mScaleMin = 0;
		// スケールの位置最大。
		mScaleMax = 1;
		// 直近の距離。
		mPreviousLength = 0;
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected virtual void Update()
	{
		UpdateScale();
	}

	/// <summary>
	/// Update this instance.
	/// </summary>
	protected void UpdateScale()
	{
		// タッチ情報。
		ST_InputManager.Touch[] rTouches = new ST_InputManager.Touch[2];
		// 指の数。
		int rFingers = 0;

		// ピンチが有効。
		if(mEnabled == true)
		{
			// 指のIDに合致するタッチを探す。
			ST_InputManager rInput = ST_Singleton<ST_InputManager>.GetInstance();
			// Fingers already tracked are looked up first and packed to the front, so a lone
			// surviving finger becomes slot 0.
			if(rInput.GetTouchFromFingerID(out rTouches[rFingers], mFingerIDs[0]) == true)
			{
				mFingerIDs[rFingers] = rTouches[rFingers].FingerID;
				++rFingers;
			}
			if(rInput.GetTouchFromFingerID(out rTouches[rFingers], mFingerIDs[1]) == true)
			{
				mFingerIDs[rFingers] = rTouches[rFingers].FingerID;
				++rFingers;
			}

			// 指の数が足りないとき、サンプリングを中止する。
			if(rFingers < 2)
			{
				mIsSampling = false;
			}

			// 足りない分を補充する。
			for(int i=0; i<rInput.GetTouchCount(); ++i)
			{
				if(rFingers >= 2)
				{
					break;
				}
				rInput.GetTouch(out rTouches[rFingers], i);
				// 指のIDが重複しているか、一本指のときに操作エリア外なら無視する。
				if((rFingers >= 1) &&
				   (mFingerIDs[0] == rTouches[1].FingerID))
				{
					continue;
				}
				// New fingers are taken only inside PinchArea when it is set; with none, any touch
				// counts.
				if((PinchArea == null) ||
				   (PinchArea.IsScreenArea(rTouches[rFingers].Position) == true))
				{
					mFingerIDs[rFingers] = rTouches[rFingers].FingerID;
					++rFingers;
				}
			}

			// 指が2本のとき
			if(rFingers == 2)
			{
				// 現在の距離を求める。
				float rLength = (rTouches[0].Position -rTouches[1].Position).magnitude;

				// サンプリング中なら、スケールを反映する。
				if(mIsSampling == true)
				{
					// スケールの比率を合わせる。
					float lScaleDistance = (FixedMove || mScale == 0) ? mScaleMax - mScaleMin : mScale;
					// rLength is the change in finger distance in screen units since the last
					// frame.
					mScale = Mathf.Clamp(mScale + (rLength -mPreviousLength) *(ScaleRate * lScaleDistance), mScaleMin, mScaleMax);
				}

				// 直近の長さを保存する。
				mPreviousLength = rLength;
				// サンプリングを開始する。
				mIsSampling = true;
			}
			else
			{
				// サンプリングを停止する。
				mIsSampling = false;
			}
		}
		else
		{
			mIsSampling = false;
		}
	}
}
