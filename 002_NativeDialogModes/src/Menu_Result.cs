/*
 * Plays the end-of-stage result sequence, then offers a Next button, a Facebook score feed and an
 * Everyplay replay. Awake saves the layout positions, Boot pushes the coin and treasure panels 400
 * units left and hides the buttons, and BringIn clears every result locator and starts a
 * coroutine. That coroutine reveals the time, gauge counts, rank, new-record marks, coin total and
 * treasure sale value step by step, sliding panels and buttons back to their saved positions.
 * While it runs, Update refreshes the layout and counters each frame and presses are refused.
 * Facebook login and feed are asynchronous and tracked by flags that also block presses until
 * their callbacks arrive.
 */
using UnityEngine;
using System.Collections;

public class Menu_Result : STEZ_Menu
{
    //
    // パブリック変数
    //

    public Transform[] AnchorTops = null;
    public Transform[] AnchorCenters = null;
    public Transform ClearLocator = null;
    public Transform RankBaseLocator = null;
    public Transform TimeRecordLocator = null;
    public Transform PerfectLocator = null;
    public Transform GoodLocator = null;
    public Transform BadLocator = null;
    public Transform MissLocator = null;
    public Transform RankLocator = null;
    public Transform NewRankLocator = null;
    public Transform NewTimeLocator = null;
    /// <summary>
    /// Slides in from 400 units left of the position saved in Awake.
    /// </summary>
    public Transform Coin = null;
    public Transform Treasure = null;
    /// <summary>
    /// Shows mCoin with thousands separators, refreshed every frame while the sequence runs.
    /// </summary>
    public STEZ_String CoinCounts = null;
    public STEZ_String TreasureCount = null;
    public Transform TreasureIconLocator = null;
    public GameObject Next = null;
    public Transform TreasureSaleLocator = null;
    public GameObject FacebookFeed = null;
    public GameObject FacebookMessage = null;
	public GameObject Movie = null;
	public GameObject MovieMessage = null;

    //
    // プライベート変数
    //

    Vector3 mCoinPosition;
    Vector3 mTreasurePosition;
    Vector3 mNextButtonPosition;
    Vector3 mFeedButtonPosition;
	Vector3 mMovieButtonPosition;
    /// <summary>
    /// Coin value shown by CoinCounts, driven by the coin and treasure-sale coroutines.
    /// </summary>
    int mCoin = 0;
    /// <summary>
    /// True from StartProduction until the end of ProductionProcess; it blocks presses and makes
    /// Update refresh the display.
    /// </summary>
    bool mIsProduction = false;
    bool mIsPressedInFrame = false;
    bool mIsFacebookFeed = false;
    /// <summary>
    /// True from the login request until OnFacebookStateChanged handles it; presses are refused in
    /// the meantime.
    /// </summary>
    bool mIsFacebookLogIn = false;
    FacebookAPIs.Login mFacebookLogin = null;

    ///////////////////////////////////////////////////////////////////
    // Public
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // 演出チェック
    /////////////////////////////////////////////////

    public bool IsProduction()
    {
        return mIsProduction;
    }

    /////////////////////////////////////////////////
    // 起動
    /////////////////////////////////////////////////

    public override void Boot(GameObject iResumeObject)
    {
        base.Boot(iResumeObject);

        // The panels start 400 units left of their layout positions; ProductionProcess tweens them
        // back in.
        Coin.localPosition = mCoinPosition + Vector3.left * 400.0f;
        Treasure.localPosition = mTreasurePosition + Vector3.left * 400.0f;

        ST_GameStrings aStrings = ST_Singleton<ST_GameStrings>.GetInstance();

        // Button labels come from the game string table on each boot.
        FacebookMessage.GetComponentInChildren<SpriteText>().Text = aStrings.GetString("Result_Feed");
        MovieMessage.GetComponentInChildren<SpriteText>().Text = aStrings.GetString("Result_Movie_Play");

        // ボタンを隠す

        Next.SetActive(false);
        // The buttons stay hidden until the sequence slides them in from the right.
        FacebookFeed.SetActive(false);
		Movie.SetActive(false);
    }

    /////////////////////////////////////////////////
    // ボタンを押した
    /////////////////////////////////////////////////

    public override bool OnButtonPressed(STEZ_ButtonAction iButton)
    {
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// Presses are refused during a scene change, after termination, while disabled, during the
		// sequence, after a press this frame, or while a Facebook feed or login is pending.
		if(aSceneManager.IsChangeScene() == true) { return false; }

        // 終了しているか
        if (IsTerminate() == true) { return false; }

        // 有効か
        if (IsEnable() == false) { return false; }

        // 演出中なら何もしない
        if (mIsProduction == true) { return false; }

        // フレーム中にボタンを押したか
        if (mIsPressedInFrame == true) { return false; }

        // フェースブックフィード中なら押せない
        if (mIsFacebookFeed == true) { return false; }

        // フェースブック処理中なら押せない
        if (mIsFacebookLogIn == true) { return false; }

        // 次へ
        if (iButton.name == "Next")
        {
            // 次のメニューを呼ぶ

            ST_Singleton<ST_UIManager>.GetInstance().BootMenu("Menu_Result_Mission", this);

            // Next boots Menu_Result_Mission with this menu as the second argument, then locks
            // further presses for this frame.
            mIsPressedInFrame = true;

            return true;
        }

        // The Facebook and Movie buttons arrive as button groups; GetCaller returns the child
        // button that was actually pressed.
        STEZ_ButtonGroup aButtonGroup = iButton as STEZ_ButtonGroup;

        if (aButtonGroup != null)
        {
            // フェースブック
            
            if (aButtonGroup.name == "Facebook") 
            {
                FacebookManager aFacebookManager = ST_Singleton<FacebookManager>.GetInstance();

                // If the Facebook manager reports unavailable, the press is returned as unhandled
                // and not passed to the base.
                if (aFacebookManager.Is() == false) { return false; }

                STEZ_ButtonAction aButton = aButtonGroup.GetCaller();

                // フィード
                
                if (aButton.name == "FeedScore")
                {
                    // When not connected, a login is requested first, and OnFacebookStateChanged
                    // posts the feed after a successful login.
                    if (aFacebookManager.IsConnected() == false)
                    {
                        mIsFacebookLogIn = true;
    
                        mFacebookLogin = new FacebookAPIs.Login(aFacebookManager.Permissions, new ST_Event<FacebookAPI>(OnFacebookStateChanged));
    
                        aFacebookManager.Request(mFacebookLogin);
                    }
                    else
                    {
                        FeedScore();
                    }

                    mIsPressedInFrame = true;

                    return true;
                }
            }
            
            // ムービー

            if (aButtonGroup.name == "Movie")
			{
				// The banner is removed while the replay plays and restored in EveryplayWasClosed,
				// which also unsubscribes itself.
				Everyplay.WasClosed += EveryplayWasClosed;
				ST_Singleton<Native>.GetInstance().TerminateBanner();
				Everyplay.PlayLastRecording();
				mIsPressedInFrame = true;
				
				return true;
			}
        }

        // Presses not handled above go to the base menu.
        return base.OnButtonPressed(iButton);
    }

    ///////////////////////////////////////////////////////////////////
    // Protected
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // スタートした
    /////////////////////////////////////////////////

    protected override void BringIn(GameObject iResumeObject)
    {
        base.BringIn(iResumeObject);

        // 演出開始！

        mIsProduction = false;
        mIsPressedInFrame = false;

        // mCoin restarts at zero so the counter animates up from nothing.
        mCoin = 0;

        // Every result locator is emptied so that results from an earlier showing do not stack up.
        ST_Unity.DestroyChildren(ClearLocator);
        ST_Unity.DestroyChildren(RankBaseLocator);
        ST_Unity.DestroyChildren(PerfectLocator);
        ST_Unity.DestroyChildren(GoodLocator);
        ST_Unity.DestroyChildren(BadLocator);
        ST_Unity.DestroyChildren(MissLocator);
        ST_Unity.DestroyChildren(TimeRecordLocator);
        ST_Unity.DestroyChildren(TreasureIconLocator);
        ST_Unity.DestroyChildren(TreasureSaleLocator);
        ST_Unity.DestroyChildren(RankLocator);
        ST_Unity.DestroyChildren(NewTimeLocator);
        ST_Unity.DestroyChildren(NewRankLocator);

        Stages aStages = ST_Singleton<Stages>.GetInstance();
        Stage aStage = aStages.GetCurrent();
        // The icon path pads the treasure ID to three digits, so a TreasureID of 7 loads
        // TreasureIcons/TreasureIcon_007.
        string aTreasureIconPath = string.Format("TreasureIcons/TreasureIcon_{0:000}", aStage.TreasureID);

        ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>(aTreasureIconPath, TreasureIconLocator);

        // The layout and counters are set once before the sequence starts; Update keeps them
        // current after that.
        UpdateStatus();

        if (mIsProduction == true) { return; }

        StartProduction();
    }

    private void EveryplayWasClosed()
    {
		// Restores the banner removed before playback and detaches this handler, so it runs once
		// for each subscription.
		ST_Singleton<Native>.GetInstance().InitializeBanner();
        Everyplay.WasClosed -= EveryplayWasClosed;
    }

    /////////////////////////////////////////////////
    // やめるボタン
    /////////////////////////////////////////////////

    protected override void OnBack()
    {
        // Back does not close the result menu; it only sets the per-frame press lock.
        mIsPressedInFrame = true;
    }

    /////////////////////////////////////////////////
    // 状態を更新する
    /////////////////////////////////////////////////

    public override void UpdateStatus()
    {
        // レイアウト調整 /////////////////////////////////////////////////

        ST_UIManager.Parameters aUIManagerParameters = ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;

        bool aIsDisableAds = ST_Singleton<Game>.GetInstance().IsDisableAds();

        // 上

        float aOffset = aUIManagerParameters.BasedResolution.y * 0.5f;
        // Top anchors sit at half the base resolution height, less the ad height when ads show;
        // for example, a height of 960 with a 100 ad view gives 380.
        aOffset -= aIsDisableAds ? 0.0f : aUIManagerParameters.AdViewSize.y;

        foreach (Transform aAnchor in AnchorTops)
        {
            Vector3 aPosition = aAnchor.localPosition;
            aPosition.y = aOffset;
            aAnchor.localPosition = aPosition;
        }

        // 下

        aOffset = (aIsDisableAds ? 0.0f : aUIManagerParameters.AdViewSize.y) * -0.5f;

        // Centre anchors move down by half the ad height, or stay at 0 when ads are disabled.
        foreach (Transform aAnchor in AnchorCenters)
        {
            Vector3 aPosition = aAnchor.localPosition;
            aPosition.y = aOffset;
            aAnchor.localPosition = aPosition;
        }

        // コイン /////////////////////////////////////////////////

        CoinCounts.SetString(string.Format("{0:#,0}", mCoin));

        // トレジャー

        Treasure[] aTreasures = ST_Singleton<ClimbDownManager>.GetInstance().GetTreasures();

        // The treasure count shown is the length of the array returned by ClimbDownManager.
        TreasureCount.SetString(aTreasures.Length.ToString());
    }

    ///////////////////////////////////////////////////////////////////
    // Private
    ///////////////////////////////////////////////////////////////////

    /////////////////////////////////////////////////
    // 演出開始
    /////////////////////////////////////////////////

    private void StartProduction()
    {
        mIsProduction = true;

        // The flag is set before the coroutine starts, so presses are refused from the first
        // frame.
        StartCoroutine(ProductionProcess());
    }

    /////////////////////////////////////////////////
    // 演出開始
    /////////////////////////////////////////////////

    private IEnumerator ProductionProcess()
    {
        ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
        ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
        Stages aStages = ST_Singleton<Stages>.GetInstance();

        UI_NewRecord aNewTimeRecord = null;
        UI_NewRecord aNewRankRecord = null;

        //
        // 初めました
        //

        // クリア文字
        
        aUIManager.Create<Transform>("UI_Production_ResultClearSmall", ClearLocator);

        // Each WaitForSeconds spaces out a reveal step, so the results appear one after another
        // rather than all at once.
        yield return new WaitForSeconds(0.5f);

        // ランク・時間ベース

        aUIManager.Create<Animation>("UI_Production_ResultFrame01BackGraund", RankBaseLocator);

        yield return new WaitForSeconds(0.5f);
    
        // タイム表示

        UI_ScoreTime aScoreTime = aUIManager.Create<UI_ScoreTime>("UI_Production_ResultFrame02Time", TimeRecordLocator);
        // The time record is formatted by Game.FormatTimeUnderbar before being handed to the time
        // panel.
        aScoreTime.SetUp(Game.FormatTimeUnderbar(aClimbDown.GetTimeRecord()));

        // タイム新記録

        if (aClimbDown.IsNewTimeRecord() == true)
        {
            // New-record marks are kept so that their second animation can be played once the
            // buttons are shown.
            aNewTimeRecord = aUIManager.Create<UI_NewRecord>("UI_Production_NewRecord", NewTimeLocator);
        }

        yield return new WaitForSeconds(0.5f);

        // ゲージエリアスコア

        int aTotal = 0;
        UI_ScoreJump aScoreUI = null;

        // Each gauge area, PERFECT, GOOD, BAD and MISS, gets its own score panel under its own
        // locator, all created from the same prefab.
        aTotal = ST_Singleton<ClimbDownManager>.GetInstance().GetGaugeAreaCount(RingGaugeArea.PERFECT);
        aScoreUI = aUIManager.Create<UI_ScoreJump>("UI_Production_ResultFrame03Score", PerfectLocator);
        aScoreUI.SetUp(RingGaugeArea.PERFECT, aTotal);

        aTotal = ST_Singleton<ClimbDownManager>.GetInstance().GetGaugeAreaCount(RingGaugeArea.GOOD);
        aScoreUI = aUIManager.Create<UI_ScoreJump>("UI_Production_ResultFrame03Score", GoodLocator);
        aScoreUI.SetUp(RingGaugeArea.GOOD, aTotal);

        aTotal = ST_Singleton<ClimbDownManager>.GetInstance().GetGaugeAreaCount(RingGaugeArea.BAD);
        aScoreUI = aUIManager.Create<UI_ScoreJump>("UI_Production_ResultFrame03Score", BadLocator);
        aScoreUI.SetUp(RingGaugeArea.BAD, aTotal);

        aTotal = ST_Singleton<ClimbDownManager>.GetInstance().GetGaugeAreaCount(RingGaugeArea.MISS);
        aScoreUI = aUIManager.Create<UI_ScoreJump>("UI_Production_ResultFrame03Score", MissLocator);
        aScoreUI.SetUp(RingGaugeArea.MISS, aTotal); 

        yield return new WaitForSeconds(0.3f);

        // ランク文字

        string aRankImage = "UI_Production_Rank" + aStages.GetRankString(aClimbDown.GetRank());

        // The rank prefab name is the prefix plus the rank string from Stages, and the rank sound
        // plays as it appears.
        aUIManager.Create<Transform>(aRankImage, RankLocator);
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE<SE>(SE.RANK);

        // ランク新記録

        if (aClimbDown.IsNewRank() == true)
        {
            aNewRankRecord = aUIManager.Create<UI_NewRecord>("UI_Production_NewRecord", NewRankLocator);
        }

        yield return new WaitForSeconds(0.5f);

        // お金を移動

        Hashtable aMoveCoin = new Hashtable();
        aMoveCoin.Add("position", mCoinPosition);
        aMoveCoin.Add("isLocal", true);
        aMoveCoin.Add("time", 0.15f);
        aMoveCoin.Add("easetype", "easeOutBack");
        // The coin panel slides back to its Awake position over 0.15 seconds.
        iTween.MoveTo(Coin.gameObject, aMoveCoin);

        yield return new WaitForSeconds(0.3f);
   
        // コイン加算

        int aCoinCount = aClimbDown.GetCoinCount();
        Stage aStage = aStages.GetCurrent();

        // The stage clear bonus is added to the collected coins; for example, 120 collected plus a
        // 30 bonus counts up to 150, and a total of 0 skips the count and its pause.
        aCoinCount += aStage.ClearBonus;

        if (aCoinCount > 0)
        {
            // yield return on StartCoroutine waits for the nested coroutine to finish before
            // continuing.
            yield return StartCoroutine(AnimationCoin(0.5f, aCoinCount));

            yield return new WaitForSeconds(0.5f);
        }

        // トレジャーを移動

        Hashtable aMoveTreasure = new Hashtable();
        aMoveTreasure.Add("position", mTreasurePosition);
        aMoveTreasure.Add("isLocal", true);
        aMoveTreasure.Add("time", 0.15f);
        aMoveTreasure.Add("easetype", "easeOutBack");
        iTween.MoveTo(Treasure.gameObject, aMoveTreasure);

        yield return new WaitForSeconds(0.3f);

        // トレジャーの売却

        Treasure[] aTreasures = ST_Singleton<ClimbDownManager>.GetInstance().GetTreasures();
        
        // The sale step runs only when at least one treasure was collected; the prices of all
        // collected treasures are summed.
        if (aTreasures != null && aTreasures.Length > 0)
        {
            Transform aTreasureSell = aUIManager.Create<Transform>("UI_Production_ResultTreasure", TreasureSaleLocator);
            STEZ_String aString = aTreasureSell.GetComponentInChildren<STEZ_String>();

            int aSaleValue = 0;

            foreach (Treasure aTreasure in aTreasures)
            {
                aSaleValue += aTreasure.Price;
            }

            aString.SetString(aSaleValue.ToString());
            
            // The counter animates toward the current coin total plus the sale value, for example
            // 150 + 80 = 230.
            yield return StartCoroutine(AnimationSaleTreasure(mCoin + aSaleValue, 0.5f));

            yield return new WaitForSeconds(0.5f);
        }
        
        // 次へボタンを表示

        Next.transform.localPosition = mNextButtonPosition + Vector3.right * 400.0f;
        // Next is placed 400 units right of its saved position before it is shown and slid back
        // in.
        Next.SetActive(true);

        Hashtable aMoveNext = new Hashtable();
        aMoveNext.Add("position", mNextButtonPosition);
        aMoveNext.Add("isLocal", true);
        aMoveNext.Add("time", 0.15f);
        aMoveNext.Add("easetype", "easeOutBack");
        iTween.MoveTo(Next, aMoveNext);

        yield return new WaitForSeconds(0.5f);

        // フィードボタンを表示

        FacebookFeed.transform.localPosition = mFeedButtonPosition + Vector3.right * 400.0f;
        FacebookFeed.SetActive(true);

        Hashtable aMoveFeed = new Hashtable();
        Vector3 aToPosition = mFeedButtonPosition;

        // Without Everyplay the feed button's target x becomes 0 within its parent, since no
        // replay button is shown.
        if (ST_Singleton<Game>.GetInstance().IsEnableEveryplay() == false)
        {
            aToPosition.x = 0.0f;
        }

        aMoveFeed.Add("position", aToPosition);
        aMoveFeed.Add("isLocal", true);
        aMoveFeed.Add("time", 0.15f);
        aMoveFeed.Add("easetype", "easeOutBack");
        iTween.MoveTo(FacebookFeed, aMoveFeed);

		
		//Everyplayボタンを表示

        if (ST_Singleton<Game>.GetInstance().IsEnableEveryplay() == true)
        {
            Movie.transform.localPosition = mMovieButtonPosition + Vector3.right * 400.0f;
            Movie.SetActive(true);

            Hashtable aMoveMovie = new Hashtable();
            aMoveMovie.Add("position", mMovieButtonPosition);
            aMoveMovie.Add("isLocal", true);
            aMoveMovie.Add("time", 0.15f);
            aMoveMovie.Add("easetype", "easeOutBack");
            iTween.MoveTo(Movie, aMoveMovie);
        }
		
        // Both new-record marks switch to their second animation once the buttons are in.
        if (aNewTimeRecord != null) { aNewTimeRecord.Play("UI_Production_NewRecord02"); }
        if (aNewRankRecord != null) { aNewRankRecord.Play("UI_Production_NewRecord02"); }

        // One frame passes before any recording is stopped.
        yield return null;

        // An active Everyplay recording is stopped and tagged with the result, the stage ID and
        // the score.
        if (Everyplay.IsRecording())
        {
            Everyplay.FaceCamStopSession();
            Everyplay.StopRecording();
            Everyplay.SetMetadata("result", "Successful");
            Everyplay.SetMetadata("stage", ST_Singleton<Stages>.GetInstance().GetCurrent().ID);
            Everyplay.SetMetadata("score", aClimbDown.GetScorePoint());
        }
		
        // Clearing this re-enables presses and stops the per-frame refresh in Update.
        mIsProduction = false;
    }


    /////////////////////////////////////////////////
    // アニメーションアルファ
    /////////////////////////////////////////////////

    private IEnumerator AnimationAlpha(STEZ_Color iColor, float iSeconds)
    {
        float aSeconds = 0.0f;
        
        while (aSeconds < iSeconds)
        {
            // Alpha rises in proportion to elapsed game time, and is set to exactly 1 after the
            // loop.
            iColor.SetAlpha(aSeconds/iSeconds);
            aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            yield return null;
        }

        iColor.SetAlpha(1.0f);

        yield return null;
    }

    /////////////////////////////////////////////////
    // アニメーションコイン
    /////////////////////////////////////////////////

    private IEnumerator AnimationCoin(float iSeconds, int iCoinCount)
    {
        float aSeconds = 0.0f;
        while (aSeconds < iSeconds)
        {
            // The count rises in proportion to elapsed time; for example, 200 coins over 0.5 s
            // shows 100 at 0.25 s, and the final assignment makes the end value exact because the
            // loop exits before the fraction reaches 1.
            mCoin = (int)(iCoinCount * (aSeconds/iSeconds));
            aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            yield return null;
        }
        mCoin = iCoinCount;
    }

    private IEnumerator AnimationSaleTreasure(int iCoin, float iSeconds)
    {
        float aSeconds = 0.0f;
        while (aSeconds < iSeconds)
        {
            // Same time-based ramp as AnimationCoin, toward the given total.
            mCoin = (int)(iCoin * (aSeconds / iSeconds)); 
            aSeconds += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            yield return null;
        }
        mCoin = iCoin;
    }

    /////////////////////////////////////////////////
    // フェースブックフィード開始
    /////////////////////////////////////////////////

    private void FeedScore()
    {
        // Locks presses until OnCompleteFacebookFeed runs.
        mIsFacebookFeed = true;

        ClimbDownManager aClimbDown = ST_Singleton<ClimbDownManager>.GetInstance();
        ST_GameStrings aGameStrings = ST_Singleton<ST_GameStrings>.GetInstance();
        Stages aStages = ST_Singleton<Stages>.GetInstance();

        string aName = aGameStrings.GetString("Feed_LinkName");
        string aCaption = aGameStrings.GetString("Feed_LinkCaption");
        // The caption format takes the current stage ID and the rank string.
        aCaption = string.Format(aCaption, aStages.GetCurrent().GetID(), aStages.GetRankString(aClimbDown.GetRank()));
        string aDescription = aGameStrings.GetString("Feed_LinkDescription");
        
        // Seconds are rounded up before splitting, so 75.2 becomes 76, giving Minutes 1 and
        // Seconds 16.
        System.TimeSpan aTimeSpane = new System.TimeSpan(0, 0, Mathf.CeilToInt(aClimbDown.GetTimeRecord()));
        
        // Format slots 0 to 7 take minutes, seconds, treasure count and coins, then the PERFECT,
        // GOOD, BAD and MISS counts.
        aDescription = string.Format(aDescription, 
            aTimeSpane.Minutes,
            aTimeSpane.Seconds,
            aClimbDown.GetTreasures().Length, 
            aClimbDown.GetCoinCount(), 
            aClimbDown.GetGaugeAreaCount(RingGaugeArea.PERFECT),
            aClimbDown.GetGaugeAreaCount(RingGaugeArea.GOOD),
            aClimbDown.GetGaugeAreaCount(RingGaugeArea.BAD),
            aClimbDown.GetGaugeAreaCount(RingGaugeArea.MISS));

        FacebookAPIs.Feed aFeedAPI = new FacebookAPIs.Feed(aName, aCaption, aDescription, new ST_Event<FacebookAPI>(OnCompleteFacebookFeed));
        FacebookManager aFacebookManager = ST_Singleton<FacebookManager>.GetInstance();
        aFacebookManager.Request(aFeedAPI);
    }

    /////////////////////////////////////////////////
    // フェースブックフィードが終了
    /////////////////////////////////////////////////

    private void OnCompleteFacebookFeed(FacebookAPI iAPI)
    {
        // Unlocks presses whatever the outcome of the feed.
        mIsFacebookFeed = false;
    }

    /////////////////////////////////////////////////
    // フェースブック状態が切り替わった（ログイン完了）
    /////////////////////////////////////////////////

    private void OnFacebookStateChanged(FacebookAPI iAPI)
    {
        // ログイン待受けのとき

        if (mIsFacebookLogIn == true)
        {
            // State changes are ignored when no login is pending; the flag is cleared first so
            // presses are allowed again.
            mIsFacebookLogIn = false;

            FacebookManager aFacebookManager = ST_Singleton<FacebookManager>.GetInstance();

            // ログインキャンセル
            if (mFacebookLogin.IsLoggedIn() == false)
            {
                // When not logged in, the login request is cancelled and nothing is posted.
                mFacebookLogin.Cancel();
            }
            // ログイン成功
            else
            {
                // On success, the manager is marked connected so that later feed presses skip the
                // login step.
                aFacebookManager.SetConnected(true);
                FeedScore();
            }

            // The login object is dropped after either branch.
            mFacebookLogin = null;
        }
    }

    /////////////////////////////////////////////////
    // 更新
    /////////////////////////////////////////////////

    void Update()
    {
        if (mIsProduction == true)
        {
            // Refreshes the layout and the animated coin counter each frame, only while the
            // sequence runs.
            UpdateStatus();
        }       
    }

    /////////////////////////////////////////////////
    // のさりになったとき
    /////////////////////////////////////////////////

    void LateUpdate()
    {
        // Runs after all Update calls, so the press lock lasts only for the frame in which a press
        // was handled.
        mIsPressedInFrame = false;
    }

    /////////////////////////////////////////////////
    // 起きた時
    /////////////////////////////////////////////////

    protected override void Awake()
    {
        base.Awake();

        // Captures the layout positions before Boot offsets the panels and the sequence hides and
        // slides the buttons.
        mCoinPosition = Coin.localPosition;
        mTreasurePosition = Treasure.localPosition;
        mNextButtonPosition = Next.transform.localPosition;
        mFeedButtonPosition = FacebookFeed.transform.localPosition;
		mMovieButtonPosition = Movie.transform.localPosition;
    }
}
