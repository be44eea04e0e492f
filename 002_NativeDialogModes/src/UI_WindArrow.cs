/*
 * Scrolls a child TextureUV horizontally at half the set speed. The offset wraps within 0..1, and
 * a positive speed moves it toward negative u.
 */
using UnityEngine;

public class UI_WindArrow : MonoBehaviour
{
	private Vector2			mOffset;
	private float			mSpeed;
	private TextureUV		mUV;

	public void SetSpeed( float iSpeed ) { this.mSpeed = iSpeed * 0.5f; }

	void Update()
	{
		mOffset.x = Mathf.Repeat( mOffset.x + -mSpeed * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime(), 1.0f );
		mUV.Offset = mOffset;
	}

	void Start()
	{
		mUV = GetComponentInChildren<TextureUV>();
		mOffset = Vector2.zero;
	}
}
