/*
 * Shows a value from 0 to 1 on a gauge and moves a handle to the gauge end. Start disables the
 * component, so Update runs only after StartSampling enables it while a touch is down. Update then
 * turns the horizontal drag since the sampling point into base-resolution units, divides it by the
 * gauge length and adds it to the value at the start of the drag. When the touch is lost, the
 * component is disabled again.
 */
using UnityEngine;

/**
 *	スライダー
 */
public class STEZ_Slider : MonoBehaviour {

	public bool			SetUpOnStart;
	public STEZ_Gauge	Gauge;
	public Transform	Slider;

	private float		mValue;
	private float		mValueMin;
	private float		mValueMax;

	private Vector2		mSamplingPoint;
	private float		mSamplingValue;

	public void SetUp()
	{
		//ゲージの座標がセットアップされてなければセットアップする
		if (Gauge.GetLength() == 0) {
			Gauge.SetUp();
		}
		UpdateStatus();
	}

	/**
	 *	現在の値を取得する
	 *
	 *	@return	０以上かつ１以下の実数
	 */
	public float GetValue()
	{
		return mValue;
	}

	/**
	 *	現在の値を設定する
	 *
	 *	@param	iValue	0以上かつ1以下の実数
	 */
	public void SetValue(float iValue)
	{
		// The value is clamped to the current min and max, and SetMin and SetMax apply the clamp
		// again to the existing value.
		mValue = Mathf.Clamp(iValue, mValueMin, mValueMax);
		UpdateStatus();
	}

	public void SetMin(float iMin)
	{
		mValueMin = Mathf.Clamp(iMin, 0.0f, 1.0f);
		SetValue(mValue);
	}

	public void SetMax(float iMax)
	{
		mValueMax = Mathf.Clamp(iMax, 0.0f, 1.0f);
		SetValue(mValue);
	}

	public void StartSampling(bool iIsAbsolute)
	{
		// The enabled flag doubles as the sampling state.
		if (IsSampling()) return;

		ST_InputManager.Touch touch;
		bool isTouch = ST_Singleton<ST_InputManager>.GetInstance().GetTouch(out touch);
		if (isTouch == false) return;

		if (iIsAbsolute) {
			Vector2 basedResolution	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
			// Example: Screen.width 1080, base width 720 and touch x 810 give (810 - 540) * (720 /
			// 1080) = 180, which is then measured from the gauge start in world x.
			float _x					= (touch.Position.x - Screen.width * 0.5f) * (basedResolution.x / Screen.width);
			mSamplingValue				= (_x - (transform.position.x + Gauge.GetStart().x)) / Gauge.GetLength(1);
			SetValue(mSamplingValue);
		} else {
			mSamplingValue				= mValue;
		}
		mSamplingPoint				= touch.Position;

		enabled						= true;
	}
	
	public bool IsSampling()
	{
		return enabled;
	}

	private void Awake()
	{
		mValue				= 0.0f;
		mValueMin			= 0.0f;
		mValueMax			= 1.0f;

		mSamplingPoint		= Vector2.zero;
		mSamplingValue		= mValue;
	}
	
	private void Start()
	{
		if (SetUpOnStart) SetUp();

		enabled = false;
	}

	private void Update()
	{
		ST_InputManager.Touch touch;
		bool isTouch = ST_Singleton<ST_InputManager>.GetInstance().GetTouch(out touch);
		if (isTouch == false) {
			enabled = false;
			return;
		}

		// Only the Moved and Ended phases change the value; the result is clamped to 0..1 here and
		// then again to min and max in SetValue.
		if (touch.Phase != TouchPhase.Moved && touch.Phase != TouchPhase.Ended) return;

		Vector2 basedResolution	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
		// Example: a 108 px drag on a 1080 px screen with base width 720 gives 72, and a gauge
		// length of 360 adds 0.2 to the start value.
		float x						= (touch.Position.x - mSamplingPoint.x) * (basedResolution.x / Screen.width);
		float setValue				= x / Gauge.GetLength(1);

		SetValue(Mathf.Clamp(mSamplingValue + setValue, 0, 1));
	}

	private void UpdateStatus()
	{
		//現在地を設定する
		Gauge.SetValue(mValue);

		//スライダーの位置を変更する
		Vector3 pos = Slider.localPosition;
		// The handle follows the gauge end on the x axis for horizontal gauges and on the y axis
		// otherwise.
		if (Gauge.Direction == STEZ_Gauge.GaugeDirection.LEFT || Gauge.Direction == STEZ_Gauge.GaugeDirection.RIGHT) {
			pos.x = Gauge.GetEnd().x;
		} else {
			pos.y = Gauge.GetEnd().y;
		}
		Slider.localPosition = pos;
	}
}
