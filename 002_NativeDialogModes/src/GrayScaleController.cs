/*
 * Moves the saturation of a ColorCorrectionCurves component toward 0 while Gray is set, and toward
 * 1 otherwise, at Speed per second. The value is clamped to the 0 to 1 range.
 */
using UnityEngine;

public class GrayScaleController : MonoBehaviour
{
	public bool Gray;

	public float Speed;

	private float mCurrentScale;

	private ColorCorrectionCurves mColorCorrectionCurves;

	private void Start()
	{
		mCurrentScale = 1f;
		mColorCorrectionCurves = GetComponent<ColorCorrectionCurves>();
	}

	private void Update()
	{
		// For example, with a Speed of 0.5 it takes 2 s to go from full colour at 1 to grey at 0.
		float step = Speed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		if (Gray)
		{
			mCurrentScale -= step;
		}
		else
		{
			mCurrentScale += step;
		}
		mCurrentScale = Mathf.Clamp01(mCurrentScale);
		// The component is written only when the value has changed. If no ColorCorrectionCurves is
		// present, the scale still moves but nothing is applied.
		if (mColorCorrectionCurves != null && mColorCorrectionCurves.saturation != mCurrentScale)
		{
			mColorCorrectionCurves.saturation = mCurrentScale;
		}
	}
}
