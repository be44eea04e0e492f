/*
 * Runs a single-swipe prompt. Play spawns the message and a left or right arrow and starts
 * judging. Update ends the judging on the first qualifying touch move. Stop plays the shine or
 * miss clip and sound. Callers poll IsPlaying and IsSuccess between Play and Stop, and Stop needs
 * the arrow that Play created.
 */
using UnityEngine;

// 横スワイプ
public class UI_AccidentSwipe : MonoBehaviour {

	// 判定スワイプ量
	private const float SWIPE = 50f;

	public Transform MessageLocator;   // メッセージ位置制御オブジェクト
    public GameObject MessageBG;       // メッセージ背景


	#region Values
	private bool mIsPlaying;        // アニメ中か
	private Vector2 mSwipe;         // スワイプ量
	private bool mIsSwipeLeft;      // 左スワイプで成功させるか
	private Transform mUISwipe;     // スワイプオブジェクト
	private bool mIsSuccess;        // 成功したか
	#endregion

	#region Public methods

    // アニメ中か
	public bool IsPlaying()
	{
		return mIsPlaying;
	}
    
    // スワイプ判定に成功したか
	public bool IsSuccess()
	{
		return mIsSuccess;
	}

    // スワイプの表示を開始
	public void Play( float iWaitSeconds, bool iIsLeft )
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

        mIsSwipeLeft = iIsLeft;

        // 前のメッセージを削除して、新しく生成
		ST_Unity.DestroyChildren( MessageLocator );
		aUIManager.Create<Transform>( "UI_AccidentSwipe_Message", MessageLocator, true );  // ここで自動でサイズ補正

        // スワイプオブジェクト生成
		string aSwipeResourceName = (iIsLeft) ? "UI_Production_HappeningSwipeLeft" : "UI_Production_HappeningSwipeRight" ;
        mUISwipe = aUIManager.Create<Transform>( aSwipeResourceName, transform );
		mUISwipe.localPosition = Vector3.down * 80f;

        // スワイプ期待時間に合わせてアニメを倍速
		Animation aAnimation = mUISwipe.GetComponent<Animation>();
		// Speed 1 / iWaitSeconds stretches the clip to its length times iWaitSeconds, so a 1
		// second clip with a 2 second wait runs at 0.5 and lasts 2 seconds.
		aAnimation[aSwipeResourceName].speed = 1.0f / iWaitSeconds;
		aAnimation.Play();

        // メッセージ背景をアクティブに
        MessageBG.SetActive( true );

        mIsSuccess = false;
        mIsPlaying = true;
	}

    // スワイプの表示終了
	public void Stop()
	{
		mIsPlaying = false;

        // 成功失敗の結果に合わせて、アニメの決着アニメ
        string aAnimationName = string.Empty;
		if ( mIsSuccess )
		{
			aAnimationName = (mIsSwipeLeft) ? "UI_Production_HappeningSwipeLeftShine" : "UI_Production_HappeningSwipeRightShine";
		}
		else
		{
			aAnimationName = (mIsSwipeLeft) ? "UI_Production_HappeningSwipeLeftMiss" : "UI_Production_HappeningSwipeRightMiss";
		}
		mUISwipe.GetComponent<Animation>().Play( aAnimationName );

        // 成功失敗のSE
		ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>( (mIsSuccess) ? SE.ACCIDENT_SUCCESS : SE.ACCIDENT_MISS );
	}
	#endregion

	#region Unity events
	void Update()
	{
		if ( !mIsPlaying )
		{
			return;
		}

        // タッチ入力によるスワイプ量をベースに成功判定
		ST_InputManager aInput = ST_Singleton<ST_InputManager>.GetInstance();
		ST_InputManager.Touch aTouch;
		if ( aInput.GetTouch(out aTouch) )
		{
			if ( aTouch.Phase == TouchPhase.Moved )
			{
				// Only this frame's delta is used, not a running total, so a slow drag that never
				// moves 50 units within one frame is never judged.
				mSwipe = aTouch.DeltaPosition;

                // タッチの移動量は、デバイスの解像度に依存する
				Vector2 aResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
				// Rescales by the based resolution over screen size, e.g. a 1080 wide screen on a
				// 540 based layout halves x.
				mSwipe.x *= aResolution.x / Screen.width;
				mSwipe.y *= aResolution.y / Screen.height;

				if ( mSwipe.magnitude >= SWIPE )
				{
					mIsPlaying = false;
					// The sign of x alone decides the result: with left expected, a delta of (-60,
					// 10) succeeds. A mostly vertical flick still ends the judging, and an x of
					// exactly 0 is a miss.
					mIsSuccess = ( mIsSwipeLeft && mSwipe.x < 0f ) || ( !mIsSwipeLeft && mSwipe.x > 0f );
				}
			}
		}
	}
	
	void Start ()
	{
		// Start runs before this object's first Update, so a Play issued before Start would have
		// its flags reset and its background hidden here.
		mIsPlaying = false;
		mSwipe = Vector2.zero;
		mIsSuccess = false;

        MessageBG.SetActive( false );
	}
	#endregion
}
