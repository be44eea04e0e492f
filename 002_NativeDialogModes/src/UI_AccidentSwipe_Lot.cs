/*
 * Runs a repeated-swipe prompt. Play sets the required count and direction, resets the percentage
 * text and starts judging. Update counts each finished touch whose start-to-end move points the
 * right way and marks success when the count is reached. Update has no failure path, so a miss
 * only comes from the caller calling Stop while IsPlaying is still true. Stop then plays the shine
 * or miss clip and sound on the object that Play created.
 */
using UnityEngine;

// 連続スワイプ
public class UI_AccidentSwipe_Lot : MonoBehaviour
{
    // 判定スワイプ量
    private const float SWIPE = 50f;

    public STEZ_String Progress;       // Progressを切り替える命令
    public Transform MessageLocator;   // メッセージ位置制御オブジェクト
    public GameObject MessageBG;       // メッセージ背景

	
    #region Values
    private bool mIsPlaying;      // アニメ中か
    private bool mIsSwipeLeft;    // 成功失敗どっち向きスワイプが判定に入るか
    private Transform mUISwipe;   // スワイプオブジェクト
    private bool mIsSuccess;      // 成功したか
    private int mSwipeCount;      // スワイプした回数
    private int mTargetCount;     // スワイプしなければならない回数
    private Vector2 mOrigin;     // スワイプカウントの基準座標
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
    public void Play( float iWaitSeconds, int iSwipeCount, bool iIsLeft)
    {
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

        // 前のメッセージを削除して、新しく生成
        ST_Unity.DestroyChildren( MessageLocator );
        aUIManager.Create<Transform>( "UI_AccidentSwipeLot_Message", MessageLocator, true );  // ここで自動でサイズ補正

        mIsSwipeLeft = iIsLeft;
        mTargetCount = iSwipeCount;

        // スワイプオブジェクト生成
        string aSwipeResourceName = (iIsLeft) ? "UI_Production_HappeningContinuousSwipeLeft" : "UI_Production_HappeningContinuousSwipeRight";
        mUISwipe = aUIManager.Create<Transform>( aSwipeResourceName, transform );
        mUISwipe.localPosition = Vector3.down * 80f;

        // スワイプ期待時間に合わせてアニメを倍速
        Animation aAnimation = mUISwipe.GetComponent<Animation>();
        aAnimation[aSwipeResourceName].speed = 1.0f / iWaitSeconds;
        aAnimation.Play();

        // メッセージ背景をアクティブに
        MessageBG.SetActive( true );

        // プロセスバーの初期化
        UpdateProgress( 0f );
        mSwipeCount    = 0;
        mIsSuccess     = false;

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
            aAnimationName = (mIsSwipeLeft) ? "UI_Production_HappeningContinuousSwipeLeftShine" : "UI_Production_HappeningContinuousSwipeRightShine";
        }
        else
        {
            aAnimationName = (mIsSwipeLeft) ? "UI_Production_HappeningContinuousSwipeLeftMiss" : "UI_Production_HappeningContinuousSwipeRightMiss";
        }
        mUISwipe.GetComponent<Animation>().Play( aAnimationName );

        // 成功失敗のSE
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>( (mIsSuccess) ? SE.ACCIDENT_SUCCESS : SE.ACCIDENT_MISS );
    }
    #endregion

    #region Private methods
    private void UpdateProgress( float iRate )
    {
        // Truncates to a whole percent, so 2 of 3 swipes (0.666) shows 66%.
        Progress.SetString( ((int)(100f * iRate)) + "%" );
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
        if ( aInput.GetTouch( out aTouch ) )
        {
            // mOrigin keeps the last Began position seen, and Play does not reset it, so a touch
            // that began before Play is measured from an older origin.
            if( aTouch.Phase == TouchPhase.Began ) mOrigin = aTouch.Position;

            if ( aTouch.Phase == TouchPhase.Ended )
            {
                Vector2 aMove = aTouch.Position - mOrigin;
                 
                // タッチの移動量は、デバイスの解像度に依存する
                Vector2 aResolution = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters.BasedResolution;
                aMove.x *= aResolution.x / Screen.width;
                aMove.y *= aResolution.y / Screen.height;
                // Compares the squared length with SWIPE, so a move counts once its rescaled
                // length reaches about 7.1 units: (6, 5) gives 61 and counts, while (5, 4) gives
                // 41 and is skipped.
                if( aMove.sqrMagnitude < SWIPE ){
                    return;
                } // 移動量でないタップはスルー

                // A swipe the wrong way neither counts nor resets the count.
                if ( ( mIsSwipeLeft && aMove.x < 0f ) || ( !mIsSwipeLeft && aMove.x > 0f ) )  // スワイプした方向が正方向と一致
                {
                    mSwipeCount++;
                     
                    // With a target of 3, the swipes give 33%, 66% and then 100% with success. A
                    // target of 0 divides to infinity, which clamps to 1 and succeeds on the first
                    // swipe.
                    float aRate = Mathf.Clamp01((float)mSwipeCount / (float)mTargetCount);
                    UpdateProgress( aRate );
                     
                    if ( aRate >= 1f )  // スワイプ回数達成
                    {
                        mIsPlaying = false;
                        mIsSuccess = true;
                    }
                }
            }
        }
    }
    
    void Start ()
    {
        mIsPlaying = false;
        mIsSuccess = false;

        MessageBG.SetActive( false );
    }
    #endregion
}
