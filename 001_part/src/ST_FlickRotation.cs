using UnityEngine;

/// <summary>
/// Turns its object about the Y axis with horizontal drags while Enable is set; after release it
/// keeps turning at the last speed, which decays.
/// </summary>
public class ST_FlickRotation : MonoBehaviour
{
	public bool Enable = false;
	public float DegreesPerPixel = 0.5f;	// ドラッグ 1 ピクセル当たりの回転角
	public float Decay = 4.0f;				// 毎秒の減衰率

	private float mSpeed;	// 度/秒

	private void Update()
	{
		float aDeltaTime = Time.deltaTime;
		if (aDeltaTime <= 0.0f)
		{
			return;
		}

		ST_InputManager.Touch aTouch = ST_InputManager.Touch.DEFAULT;
		bool aIsTouch = Enable && ST_Singleton<ST_InputManager>.GetInstance().GetTouch(out aTouch);
		if (aIsTouch && (aTouch.Phase == TouchPhase.Moved))
		{
			// 指に追従する。
			mSpeed = -aTouch.DeltaPosition.x * DegreesPerPixel / aDeltaTime;
		}
		else if (aIsTouch && (aTouch.Phase == TouchPhase.Stationary))
		{
			// 押さえている間は止まる。
			mSpeed = 0.0f;
		}
		else
		{
			// 離すと慣性で回り、減衰する。
			mSpeed *= Mathf.Max(0.0f, 1.0f - Decay * aDeltaTime);
		}

		transform.Rotate(0.0f, mSpeed * aDeltaTime, 0.0f);
	}
}
