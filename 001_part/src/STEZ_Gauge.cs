/*
 * Sizes a button sprite to a fraction of its starting size along one axis while keeping the
 * opposite edge fixed. Awake records the starting local position, and SetUp, run from Start or
 * called directly, captures the full size and UV rectangle. After that, each SetValue resizes the
 * button, recenters it with GetOrigin and, when IsControlUV is set, crops the UVs to match; values
 * set before SetUp are only stored.
 */
using UnityEngine;

/// <summary>
/// ゲージ。
/// </summary>
[RequireComponent(typeof(STEZ_UIButton_NoState))]
[AddComponentMenu("ST Framework (EZ)/Controls/Gauge")]
public class STEZ_Gauge : MonoBehaviour
{
	//----- params -----

	public enum GaugeDirection
	{
		LEFT,
		RIGHT,
		UP,
		DOWN,
	}
	public GaugeDirection Direction;
	public bool SetUpOnStart = true;
	public Color GaugeColor = Color.white;
	public bool IsControlUV;

	//----- field -----

	private Transform	mTransform;
	private UIButton	mButton;
	private bool		mIsSetUp;
	private Vector3		mPosition;
	private Vector2		mSize;
	private Rect		mUV;
	private float		mValue;

	//----- method -----

	public bool IsSetUp()
	{
		return mIsSetUp;
	}
	public void SetUp()
	{
		if(mIsSetUp == false)
		{
			mSize.x = mButton.width;
			mSize.y = mButton.height;
			mUV = mButton.GetUVs();
			GetComponent<STEZ_UIButton_NoState>().SetColor(GaugeColor);
			mIsSetUp = true;
			// mValue is pushed off by one so that SetValue's inequality check passes and the
			// stored value is applied to the newly captured size; otherwise nothing would change.
			float rValue = mValue;
			mValue += 1;
			SetValue(rValue);
		}
	}

	public float GetValue()
	{
		return mValue;
	}
	public void SetValue(float iValue)
	{
		if(iValue != mValue)
		{
			if(mIsSetUp == true)
			{
				Vector2 rSize = GetSize(iValue);
				mButton.SetSize(rSize.x, rSize.y);
				mTransform.localPosition = GetOrigin(iValue);
			}
			// mValue must be updated before UpdateUVs, which reads the new length through
			// GetLength().
			mValue = iValue;
			if(mIsSetUp == true)
			{
				UpdateUVs();
			}
		}
	}

	public Vector3 GetStart()
	{
		return GetOrigin(0);
	}
	public Vector3 GetEnd()
	{
		return GetEnd(mValue);
	}
	/// <summary>
	/// Returns the moving edge, which is the center plus half the length toward Direction. For
	/// RIGHT with full width 100 and value 0.5, the center is 25 left of mPosition and the end
	/// lands on mPosition.x.
	/// </summary>
	public Vector3 GetEnd(float iValue)
	{
		Vector3 rPosition = GetOrigin(iValue);
		float rLength = GetLength(iValue);
		switch(Direction)
		{
			case GaugeDirection.LEFT: rPosition.x -= rLength *0.5f; break;
			case GaugeDirection.RIGHT: rPosition.x += rLength *0.5f; break;
			case GaugeDirection.UP: rPosition.y += rLength *0.5f; break;
			case GaugeDirection.DOWN: rPosition.y -= rLength *0.5f; break;
		}
		return rPosition;
	}
	public Vector3 GetOrigin()
	{
		return GetOrigin(mValue);
	}
	public Vector3 GetOrigin(float iValue)
	{
		// Half of the removed length; shifting the center by it pins the right edge for LEFT, the
		// left for RIGHT, the bottom for UP and the top for DOWN. Before SetUp mSize is zero, so
		// this is 0.
		float rPosition = (GetLength(1) -GetLength(iValue)) *0.5f;
		Vector3 rOrigin = mPosition;
		switch(Direction)
		{
			case GaugeDirection.LEFT: rOrigin.x += rPosition; break;
			case GaugeDirection.RIGHT: rOrigin.x += -rPosition; break;
			case GaugeDirection.UP: rOrigin.y += -rPosition; break;
			case GaugeDirection.DOWN: rOrigin.y += rPosition; break;
		}
		return rOrigin;
	}
	public Vector2 GetSize(float iValue)
	{
		Vector2 rSize = mSize;
		switch(Direction)
		{
			case GaugeDirection.LEFT: rSize.x = GetLength(iValue); break;
			case GaugeDirection.RIGHT: rSize.x = GetLength(iValue); break;
			case GaugeDirection.UP: rSize.y = GetLength(iValue); break;
			case GaugeDirection.DOWN: rSize.y = GetLength(iValue); break;
		}
		return rSize;
	}
	public float GetLength()
	{
		return GetLength(mValue);
	}
	public float GetLength(float iValue)
	{
		float rLength = 0;
		switch(Direction)
		{
			case GaugeDirection.LEFT: rLength = mSize.x; break;
			case GaugeDirection.RIGHT: rLength = mSize.x; break;
			case GaugeDirection.UP: rLength = mSize.y; break;
			case GaugeDirection.DOWN: rLength = mSize.y; break;
		}
		// Truncated to whole units; for example, full length 100 at value 0.456 gives 45.
		return (int)(rLength *iValue);
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// 参照を取得する。
		mTransform = transform;
		mButton = GetComponent<UIButton>();
		// セットアップをしていない。
		mIsSetUp = false;
		// 位置を退避する。
		mPosition = mTransform.localPosition;
		// サイズをクリアする。
		mSize = Vector2.zero;
		// 値を初期化する。
		mValue = 1;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// セットアップする。
		if(SetUpOnStart == true)
		{
			SetUp();
		}
	}

	/// <summary>
	/// Updates the uv.
	/// </summary>
	private void UpdateUVs()
	{
		Rect rUV = mUV;
		if(IsControlUV == true)
		{
			// UVの比率 = Length / サイズ。
			Vector2 size = Vector2.zero;
			size.x = GetLength() / mSize.x;
			size.y = GetLength() / mSize.y;
			switch(Direction)
			{
				// LEFT and DOWN shift the UV origin by the removed amount, so they keep the part
				// of the texture at higher x or y, matching their pinned edges.
				case GaugeDirection.LEFT:	rUV.width *= size.x;	rUV.x += mUV.width -rUV.width; break;
				case GaugeDirection.RIGHT:	rUV.width *= size.x;									break;
				case GaugeDirection.UP:		rUV.height *= size.y;									break;
				case GaugeDirection.DOWN:	rUV.height *= size.y;	rUV.y += mUV.height -rUV.height; break;
			}
		}
		mButton.SetUVs(rUV);
	}
}
