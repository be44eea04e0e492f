/*
 * Turns one finger's drag into a stick vector of length 0 to 1 and moves the cursor graphic.
 * BootStick starts tracking a finger only when the stick is enabled and idle, taking the base
 * point from CursorBase if fixed or from the touch otherwise. Update then measures the touch from
 * the base point, applies the StickPlay dead zone and scales the result by MoveRadius. Tracking
 * ends when the touch ends or is lost, or when the stick is disabled. A non-fixed stick also fades
 * its buttons in and out.
 */
using UnityEngine;

/**
 *	バーチャルスティック
 */
public class STEZ_VirtualStick : MonoBehaviour {

	#region インスペクタ上で設定するProperty

	public bool		IsFixed;
	public Transform	CursorBase;
	public Transform	CursorPoint;
	public float		FadeSeconds;
	public float		MoveRadius;
	public float		StickPlay;

	#endregion
	
	private Vector2		mBasePoint;
	private Vector2		mCursorPoint;
	private Vector2		mValue;
	
	private float		mAlpha;
	private bool		mIsEnabled;
	private bool		mIsActive;
	private bool		mIsLocked;

	private int			mFingerID;

	public void SetEnabled(bool iIs)
	{
		mIsEnabled = iIs;
	}
	
	public bool IsEnabled()
	{
		return mIsEnabled;
	}
	
	/**
	 * アクティヴステータスを設定する。false の場合は、GetValue() の結果は返されない
	 */
	public void SetActive(bool iIs)
	{
		mIsActive = iIs;
	}
	
	/**
	 * アクティヴかどうかを検知する
	 */
	public bool IsActive()
	{
		return mIsActive;
	}
	
	public void SetLocked(bool iIs)
	{
		mIsLocked = iIs;
	}

	public bool IsLocked()
	{
		return mIsLocked;
	}

	public Vector2 GetValue()
	{
		return mValue;
	}

	public float GetX()
	{
		return mValue.x;
	}

	public float GetY()
	{
		return mValue.y;
	}

	public void SetValue(Vector2 iValue)
	{
		mValue = iValue;
	}

	public void BootStick(int iFingerID)
	{
		// A disabled or already active stick ignores the call, and an unknown finger changes
		// nothing.
		if (!mIsEnabled)
		{
			return;
		}

		if (mIsActive)
		{
			return;
		}

		ST_InputManager.Touch touch;
		bool isTouch = ST_Singleton<ST_InputManager>.GetInstance().GetTouchFromFingerID(out touch, iFingerID);
		if (isTouch == false) return;

		mIsActive = true;
		mFingerID = iFingerID;

		// どこから端末の座標をセンターにするか
		if (IsFixed)
		{
			Vector3 v = CursorBase.position;
			mBasePoint.x = v.x;
			mBasePoint.y = v.y;
		}
		else
		{
			Vector2 basedResolution	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
			// Both axes use basedResolution.y / Screen.height with the screen centre as origin;
			// example: 1920x1080, base y 720 and touch (1200, 540) give (160, 0).
			mBasePoint.x = (touch.Position.x - Screen.width * 0.5f) * (basedResolution.y / Screen.height);
			mBasePoint.y = (touch.Position.y - Screen.height * 0.5f) / Screen.height * basedResolution.y;
		}

		mCursorPoint = mBasePoint;
		
		// スティック本体の座標を端末の座標に合す
		CursorBase.position = mBasePoint;
	}

	#region implementation

	private void Awake()
	{
		mBasePoint = Vector2.zero;
		mCursorPoint = Vector2.zero;
		mAlpha = 0.0f;
		mIsEnabled = true;
		mIsActive = false;
		mIsLocked = false;
		mFingerID = 0;
	}

	private void Update()
	{
		// アクティブ状態の時
		if (mIsActive)
		{
			{
				ST_InputManager.Touch touch;
				bool isTouch = ST_Singleton<ST_InputManager>.GetInstance().GetTouchFromFingerID(out touch, mFingerID);

				
				// On release, the value is zeroed and tracking stops, though the cursor update
				// below still runs this frame.
				if (mIsEnabled == false || // 強制非アクティブ化
					isTouch == false || // 認識範囲外
					touch.Phase == TouchPhase.Ended)
				{
					mValue = Vector2.zero;
					mIsActive = false;
				}
				else if (touch.Phase != TouchPhase.Began) // 始まったフレームは動かさない
				{
					if (mIsLocked)
					{
						mValue = Vector2.zero;
					}
					else
					{
						Vector2 basedResolution	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
						mValue.x = (touch.Position.x - Screen.width * 0.5f) * (basedResolution.y / Screen.height);
						mValue.y = (touch.Position.y - Screen.height * 0.5f) / Screen.height * basedResolution.y;

						mValue -= mBasePoint;
					}
				}

				float maxDist = MoveRadius - StickPlay;
				// Example: MoveRadius 100 and StickPlay 20 give maxDist 80; a raw length of 60
				// gives 40/80 = 0.5, 10 gives 0 and 150 gives 1, and the cursor then sits 50 units
				// from the base at 0.5.
				float dist = Mathf.Clamp(mValue.magnitude - StickPlay, 0, maxDist);

				// バーチャルスティックの入力量
				float per = dist / maxDist;
				// Normalize leaves a zero vector at zero, so the value stays zero inside the dead
				// zone.
				mValue.Normalize();

				mValue *= per;

				mCursorPoint = mBasePoint + mValue * MoveRadius;

				Vector3 tmp = Vector3.zero;
				tmp.x = mCursorPoint.x;
				tmp.y = mCursorPoint.y;
				tmp.z = -1;

				CursorPoint.position = tmp;
			}
		}

		// 透過処理
		if (mIsActive)
		{
			// Example: FadeSeconds 0.5 at 0.1 s per frame changes alpha by 0.2 a frame, going from
			// 0 to 1 in 0.5 s.
			mAlpha = Mathf.Min(mAlpha + Time.deltaTime / FadeSeconds, 1.0f);
		}
		else
		{
			mAlpha = Mathf.Max(mAlpha - Time.deltaTime / FadeSeconds, 0.0f);
		}

		// A fixed stick keeps its button colours, and mAlpha is only applied when it is not fixed.
		if (!IsFixed)
		{
			UpdateAlpha(CursorBase.GetComponentInChildren<UIButton>());
			UpdateAlpha(CursorPoint.GetComponentInChildren<UIButton>());
		}
	}

	private void UpdateAlpha(UIButton iButton)
	{
		Color c = iButton.color;
		c.a = mAlpha;
		iButton.SetColor(c);
	}

	#endregion
}
