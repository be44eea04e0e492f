using UnityEngine;

/// <summary>
/// 画面サイズによって位置と大きさを補正するクラス。
/// </summary>
public class STEZ_ResolutionAdjustment : MonoBehaviour, ST_IUIBase
{
	//----- inner classes -----

	public enum AdjustType
	{
		AUTO,
		WIDTH,
		HEIGHT,
	}

	//----- params -----

	public Vector3 Scale = Vector3.one;
	public AdjustType AdjustmentType;
	public bool IsUpdateAdjustment;

	//----- field -----

	/// <summary>
	/// 参照を保存する。
	/// </summary>
	private Transform mTransform;
	/// <summary>
	/// 現在のスケール値。
	/// </summary>
	private Vector3 mCurrentScale;
	/// <summary>
	/// 前回補正した横幅の比率。
	/// </summary>
	private float mCurrentScaleWidth;
	/// <summary>
	/// 使用する補正の種類。
	/// </summary>
	private AdjustType mType;
	/// <summary>
	/// 補正の比率。
	/// </summary>
	private float mRate;

	//----- method -----

	/// <summary>
	/// 自動補正。
	/// </summary>
	/// <param name="iScaleWidth"></param>
	public void OnResolutionAdjustment(float iScaleWidth)
	{
		// 要求された補正の大きさが前回行った補正と同じだったら、処理を無視する。
		if(iScaleWidth == mCurrentScaleWidth)
		{
			return;
		}

		// 画面サイズより補正の種類を決める。
		mType = (AdjustmentType == AdjustType.AUTO)? ((iScaleWidth < 1)? AdjustType.HEIGHT: AdjustType.WIDTH): AdjustmentType;
		switch(mType)
		{
			// A ratio of 0 would give an infinite rate.
			case AdjustType.WIDTH:	mRate = 1f / iScaleWidth;	break;
			case AdjustType.HEIGHT:	mRate = iScaleWidth;		break;
		}

		// 拡縮を補正する。
		Adjustment();

		// Saved only after adjusting, so the same ratio is skipped next time; a ratio of 1 is
		// skipped even on the first call.
		mCurrentScaleWidth = iScaleWidth;
	}

	/// <summary>
	/// 補正する。
	/// </summary>
	private void Adjustment()
	{
		// 参照がないなら無視する。
		if(mTransform == null)
		{
			return;
		}
		Vector3 rScale = Scale;
		switch(mType)
		{
			case AdjustType.WIDTH:	rScale.x *= mRate;	break;
			case AdjustType.HEIGHT: rScale.y *= mRate;	break;
		}
		mTransform.localScale = rScale;
		// The unscaled base is stored, so LateUpdate re-adjusts only when Scale is changed by
		// hand.
		mCurrentScale = Scale;
	}
	/// <summary>
	/// スケールを更新する。
	/// </summary>
	private void UpdateScale()
	{
		// スケールが古かったら、補正を行う。
		if(Scale != mCurrentScale)
		{
			Adjustment();
		}
	}

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// 参照を取得する。
		mTransform = transform;
		// 変数の初期化。
		mCurrentScale = Scale;
		mCurrentScaleWidth = 1;
		mType = AdjustmentType;
		mRate = 1;
		// 更新を要求しないなら、存在するスケールを代入する。
		if(IsUpdateAdjustment == false)
		{
			// Without live updates, the scene scale becomes the base value.
			this.Scale = mTransform.localScale;
		}
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		// 更新をするなら、コンポーネントを有効にする。
		enabled = IsUpdateAdjustment;
	}

	/// <summary>
	/// LateUpdate this instance.
	/// </summary>
	private void LateUpdate()
	{
		// スケールを更新する。
		UpdateScale();
	}
}
