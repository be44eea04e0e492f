using UnityEngine;

/// <summary>
/// The timing ring the jump rests on. Play puts a ring at the aimed mark that starts at the widest
/// area of the wall's RingGauge and shrinks by its Speed every second of game time, down to 0; the
/// ring scale at release is judged by RingGauge.GetArea. Vanish shrinks the ring away, and a new aim
/// can start only once it is idle again.
/// </summary>
public class UI_JumpGauge : MonoBehaviour
{
	private enum State
	{
		IDLE,		// 非表示、新しい照準を受け付ける
		PLAYING,	// リングが縮んでいる
		MARK,		// マークのみ表示（スペシャルモード）
		VANISH,		// 消失中
	}

	public Transform	Ring;				// 縮むリング
	public Transform	Mark;				// 着地マーク
	public Transform	EffectLocator;		// 判定結果エフェクトの位置
	public float		VanishTime = 0.2f;	// 消失にかかる時間

	private State		mState;
	private Vector3		mPoint;				// マークのワールド座標
	private RingGauge	mRingGauge;
	private float		mSpeed;				// リングが1秒に縮む量
	private float		mScale;				// 現在のリングの大きさ
	private float		mVanishTimer;

	#region Public methods

	// 照準の開始
	public void Play( Vector3 iPoint, RingGauge iRingGauge, float iPowerDown )
	{
		mRingGauge	= iRingGauge;
		// The power down rate scales the speed; 1 keeps the gauge's own speed.
		mSpeed		= iRingGauge.Speed * iPowerDown;
		mScale		= 0.0f;
		foreach ( RingGauge.Area aArea in iRingGauge.Areas )
		{
			mScale = Mathf.Max( mScale, aArea.ScaleMax );
		}
		Show( iPoint, State.PLAYING );
	}

	// マークのみ表示（リングなし）
	public void MarkOn( Vector3 iPoint )
	{
		Show( iPoint, State.MARK );
	}

	// 新しい照準を受け付けられるか
	public bool IsIdle()
	{
		return mState == State.IDLE;
	}

	// リングが判定を受け付けているか
	public bool IsPlaying()
	{
		return mState == State.PLAYING;
	}

	// 現在のリングの大きさ
	public float GetRingScale()
	{
		return mScale;
	}

	// 消失開始（何度呼んでもよい）
	public void Vanish()
	{
		if ( mState == State.PLAYING || mState == State.MARK )
		{
			mState			= State.VANISH;
			mVanishTimer	= VanishTime;
		}
	}

	#endregion

	private void Show( Vector3 iPoint, State iState )
	{
		mPoint	= iPoint;
		mState	= iState;
		if ( Ring != null ) Ring.gameObject.SetActive( iState == State.PLAYING );
		if ( Mark != null ) Mark.gameObject.SetActive( true );
		UpdateView();
	}

	// マークの位置とリングの大きさを反映
	private void UpdateView()
	{
		float aRate = 1.0f;
		if ( mState == State.VANISH && VanishTime > 0.0f )
		{
			aRate = Mathf.Clamp01( mVanishTimer / VanishTime );
		}
		if ( Ring != null ) Ring.localScale = Vector3.one * ( mScale * aRate );
		if ( Mark != null ) Mark.localScale = Vector3.one * aRate;

		CameraController aCameraController = ST_Singleton<CameraController>.GetInstance();
		if ( aCameraController == null ) return;

		// ワールドのマークをUIレイヤーへ
		Vector3 aScreenPoint	= aCameraController.GetCamera().WorldToScreenPoint( mPoint );
		transform.position		= ST_Singleton<ST_UIManager>.GetInstance().GetCamera().ScreenToWorldPoint( aScreenPoint );
		Vector3 aLocal			= transform.localPosition;
		aLocal.z				= 0.0f;
		transform.localPosition	= aLocal;
	}

	#region Unity events

	private void Update()
	{
		float aDeltaTime = ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
		switch ( mState )
		{
		case State.PLAYING:
			// The ring stops at 0, where a late release is still judged.
			mScale = Mathf.Max( mScale - mSpeed * aDeltaTime, 0.0f );
			break;
		case State.VANISH:
			mVanishTimer -= aDeltaTime;
			if ( mVanishTimer <= 0.0f )
			{
				mState = State.IDLE;
				if ( Ring != null ) Ring.gameObject.SetActive( false );
				if ( Mark != null ) Mark.gameObject.SetActive( false );
			}
			break;
		}
	}

	private void LateUpdate()
	{
		if ( mState != State.IDLE ) UpdateView();
	}

	private void Awake()
	{
		mState = State.IDLE;
		if ( Ring != null ) Ring.gameObject.SetActive( false );
		if ( Mark != null ) Mark.gameObject.SetActive( false );
	}

	#endregion
}
