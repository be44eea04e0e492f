/*
 * Runs a rapid-tap prompt. Play builds the message and tap object, zeroes the count and percentage
 * and starts judging. Update counts every frame in which the first touch begins and scrubs a
 * paused clip to show progress. Reaching the target sets success; otherwise the result stays a
 * miss until the caller calls Stop, which plays the shine or miss clip with no sound.
 */
using UnityEngine;

public class UI_AccidentTap_Roll : MonoBehaviour
{
    public STEZ_String Progress;       // Progressを切り替える命令
    public Transform MessageLocator;   // メッセージ位置制御オブジェクト  
    public GameObject MessageBG;       // メッセージ背景

    #region Values
    private bool mIsPlaying;      // アニメ中か
    private Transform mUITap;     // タップオブジェクト
    private bool mIsSuccess;      // 成功したか
    private int mTargetCount;     // タップしなければならない回数
    private int mTapCount;        // タップした回数
    #endregion

    #region Public methods

    // アニメ中か
    public bool IsPlaying()
    {
        return mIsPlaying;
    }

    // タップ判定に成功したか
    public bool IsSuccess()
    {
        return mIsSuccess;
    }

    // タップの表示を開始
    public void Play( float iWaitSeconds, int iTargetCount )
    {
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

        // 前のメッセージを削除して、新しく生成
        ST_Unity.DestroyChildren( MessageLocator );
        aUIManager.Create<Transform>( "UI_AccidentTapRoll_Message", MessageLocator, true );  // ここで自動でサイズ補正

        mTargetCount = iTargetCount;


        // Tapオブジェクト生成
        string aTapResourceName = "UI_Production_HappeningContinuousTap";
        mUITap = aUIManager.Create<Transform>( aTapResourceName, transform );
        mUITap.localPosition = Vector3.down * 80f;

        // プロセスバーを初期化してアニメ開始
        Animation aAnimation = mUITap.GetComponent<Animation>();
        UpdateProgress( 0f );
        aAnimation.Play();

        // メッセージ背景をアクティブに
        MessageBG.SetActive( true );

        // タップ回数の初期化
        mTapCount = 0;
        mIsSuccess = false;

        mIsPlaying = true;
    }

    // タップの表示終了
    public void Stop()
    {
        mIsPlaying = false;

        // 成功失敗の結果に合わせて、アニメの決着アニメ
        string aAnimationName = "";
        if ( mIsSuccess )
        {
            aAnimationName = "UI_Production_HappeningContinuousTapShine" ;
        }
        else
        {
            aAnimationName = "UI_Production_HappeningContinuousTapMiss";
        }
        Animation aAnim = mUITap.GetComponent<Animation>();
        aAnim.Play( aAnimationName );
    }
    #endregion

    #region Private methods
    private void UpdateProgress( float iRate )
    {
        // Whole percent, truncated, so 1 of 3 taps shows 33%.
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

        // タッチ入力による判定
        if( Input.touchCount > 0){
            // Reads Unity's Input directly and only touch 0, so a second finger landing while the
            // first is held does not count as a tap.
            if ( Input.GetTouch( 0 ).phase == TouchPhase.Began )
            {
                mTapCount++;

                float aRate = Mathf.Clamp01((float)(mTapCount) / (float)mTargetCount);
                UpdateProgress( aRate );

				// アニメ
                Animation aAnim = mUITap.GetComponent<Animation>();
                // The spread clip is started once and frozen at speed 0, so only the time set
                // below drives its frame.
                if( ! aAnim.IsPlaying("UI_Production_HappeningContinuousTapSpread") ){
                    aAnim.Play( "UI_Production_HappeningContinuousTapSpread" );
					aAnim["UI_Production_HappeningContinuousTapSpread"].speed = 0.0f;
				}

				// Maps progress onto the clip's length: with a 1 second clip and a target of 10,
				// four taps put it at 0.4 seconds.
				aAnim["UI_Production_HappeningContinuousTapSpread"].time = aAnim["UI_Production_HappeningContinuousTapSpread"].length * aRate;

                if ( aRate >= 1f )
                {
                    mIsPlaying = false;
                    mIsSuccess = true;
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
