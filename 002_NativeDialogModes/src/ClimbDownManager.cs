/*
 * Runs one climb-down play session: PrepareProcess loads the map and spawns the controllers,
 * player, rope, camera rig and HUD menu, Begin plays the opening camera sequence and tutorials
 * before turning on play, and Update then ticks the timer, refreshes the HUD and watches the
 * player for death, rope break or time-out. Each ending path (Goal, TimeUp, Death, LineBreak)
 * clears mIsPlaying and starts ResultProduction, which boots the success or failure result menu.
 * Score, coin, combo, slip and aid counters are held here and read by SaveResult, which writes
 * them into the stage, game, coin and achievement data. TerminateProcess closes the menus and
 * destroys what PrepareProcess created, in an order that keeps the shared camera alive.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/*! ゲームマネージャ
 */
public class ClimbDownManager : ST_Singleton< ClimbDownManager > {

  /*! @name メニュー名
   */
  //@{
  private const string MENU_NAME_CLIMB_DOWN  = "Menu_ClimbDown";  //!< プレイ画面
  private const string MENU_NAME_PAUSE       = "Menu_Pause";      //!< ポーズ
  private const string MENU_NAME_RESULT      = "Menu_Result";     //!< 成績
  private const string MENU_NAME_RESULT_FAILED = "Menu_Result_Failed";     //!< 成績(失敗)
  //@}

  // Member.
	private ST_FSM< GameState, ClimbDownManager > mFSM;		//!< ステートマシン
  /// <summary>
  /// Set true only at the end of StartProduction (when no tutorial boots) or by SetPlaying; every
  /// ending path clears it first, so a second call to Goal, TimeUp, Death or LineBreak returns
  /// early, and the timer in Update and AddRemainingTime stops.
  /// </summary>
  private bool mIsPlaying          = false;                 //!< プレイ中か
  private bool mIsPause            = false;                 //!< ポーズ中か
  /// <summary>
  /// Set by Restart; while set, Update stops counting down and stops checking for death or
  /// time-out.
  /// </summary>
  private bool mIsRestart          = false;                 //!< リスタート中か
  /// <summary>
  /// True for the whole of StartProduction; Begin returns early while it is set, so a second Begin
  /// cannot start the opening sequence twice.
  /// </summary>
  private bool mIsStartProduction  = false;                 //!< 開始演出中か
  private PlayerController mPlayer = null;                  //!< プレイヤ
  private WindController mWindController = null;            //!< 風コントローラ
  private RubbleController mRubbleController = null;        //!< 瓦礫コントローラ
  private ThunderboltController mThunderboltController = null; //!< 雷コントローラ
  private LightningController mLightningController = null;     //!< ライトニングコントローラ
  private JumpController mJumpController = null;              //!< ジャンプポイント
  private RopeController mRopeController = null;            //!< ロープ
  private CameraController mCameraController = null;        //!< カメラ
  private AccidentController mAccidentController = null;    //!< アクシデント
  private MissionController mMissionController = null;      //!< ミッション
  private TreasureRader mTreasureRader = null;              //!< 財宝レーダー
  private Follow mFollowObj = null;                         //!< カメラ用追跡オブジェ
  private int   mCoinCount         = 0;                     //!< コイン数
  /// <summary>
  /// Number of objects tagged Treasure that carry a TreasureBox, counted in PrepareProcess.
  /// </summary>
  private int   mTreasureCountMax  = 0;                     //!< 財宝の最大所持数
  /// <summary>
  /// Remaining seconds at the goal, rounded up by Goal; zero until then.
  /// </summary>
  private float mTimeRecord        = 0f;                    //!< 記録時間
  private bool  mIsGoal            = false;                 //!< ゴールしたか
  private Menu_ClimbDown mMenu     = null;                  //!< メニュー
  private TreasureList mTreasureList  = null;               //!< 獲得した財宝リスト
  private float mTimeLimit            = 0f;                 //!< 制限時間
  private float mRemainingTime        = 0f;                 //!< 残り時間
  private bool  mIsNewTimeRecord      = false;              //!< ベスト時間更新
  private bool  mIsNewRank 	          = false;              //!< ランク更新
  private GoalArea mGoalArea          = null;               //!< ゴールエリア
  private GaugeAreaCountMap mGaugeAreaCountMap = null;      //!< ゲージエリアの取得回数
  private int mComboCount             = 0;                  //!< 現在のコンボ数
  private int mComboCountMaximum      = 0;                  //!< 最大コンボ数
  private List< TreasureBox > mTreasureBoxes = null;        //!< 財宝
  /// <summary>
  /// Keeps Update from starting CountDownProduction every frame once 60 seconds or less remain; the
  /// coroutine clears it when it ends or aborts.
  /// </summary>
  private bool mIsCountDown           = false;              //!< カウントダウン中か
  private int mSlipCount              = 0;                  //!< スリップ回数(総数)
  private int mAidCount               = 0;                  //!< アシスト回数(総数)
  private CameraEnvironmentEffecter mCameraEnvironmentEffecter = null; //!< カメラ環境エフェクター
  /// <summary>
  /// Distance to the goal measured once near the end of PrepareProcess; the HUD shows the current
  /// distance against it.
  /// </summary>
  private float mMaxDistance          = 0;                  //!< ゴールまでの最大距離
  /// <summary>
  /// Raised by Initialize and PrepareProcess and lowered only when PrepareProcess has run to its
  /// end.
  /// </summary>
  private bool mIsInPrepareProcess    = false;              //!< 準備処理中か
  /// <summary>
  /// Reason the run failed: TIME on time-out, or the player's own failure reason on death or rope
  /// break; NONE until then.
  /// </summary>
  private DamageType mFailed          = DamageType.NONE;    //!< 失敗した原因

//lib--
  /*! @name アクセサ(ゲッター)
   */
  //@{
  /*! @brief プレイヤ
   */
  public PlayerController player {
    get { return mPlayer; }
  }

  /*! @brief ジャンプコントローラ
   */
  public JumpController jumpController {
    get { return mJumpController; }
  }

  /*! @brief ロープコントローラ
   */
  public RopeController rope {
    get { return mRopeController; }
  }

  /*! @brief ワインドコントローラ
   */
  public WindController windController {
    get { return mWindController; }
  }

  /*! @brief カメラコントローラ
   */
  public CameraController cameraController {
    get { return mCameraController; }
  }

  /*! @brief アクシデントコントローラ
   */
  public AccidentController accidentController {
    get { return mAccidentController; }
  }

  /*! @brief ミッションコントローラ
   */
  public MissionController missionController {
    get { return mMissionController; }
  }

  /*! @brief カメラ用追跡オブジェ
   */
  public Follow followObj {
    get { return mFollowObj; }
  }

  /*! @brief メニュー
   */
  public Menu_ClimbDown menu {
    get { return mMenu; }
  }

  public bool isPlaying {
    get { return mIsPlaying; }
  }

  public bool isPause {
    get { return mIsPause; }
  }

  public bool isGoal {
    get { return mIsGoal; }
  }
  //@}

//--lib
  /*! @name Accessor
   */
  //@{
  /*! @brief ベスト時間更新か
   */
  public bool IsNewTimeRecord() {
    return mIsNewTimeRecord;
  }

  /*! @brief ランク更新か
   */
  public bool IsNewRank() {
    return mIsNewRank;
  }

  /*! @brief 記録時間を取得
   */
  public float GetTimeRecord() {
    return mTimeRecord;
  }

  /*! @brief 開始演出中か
   */
  public bool IsStartProduction() {
    return mIsStartProduction;
  }

  /*! @brief プレイ中か設定
   */
  public void SetPlaying( bool iIs ) {
    mIsPlaying = iIs;
  }

  /*! @brief 準備処理中か
  */
  public bool IsInPrepareProcess() {
    return mIsInPrepareProcess;
  }

  /*! @brief 失敗した原因設定
   */
  public void SetFailed( DamageType iValue ) {
    mFailed = iValue;
  }
  
  /*! @brief 失敗した原因取得
   */
  public DamageType GetFailed() {
    return mFailed;
  }

  /*! @brief ゴールまでの残り距離
   */
  public float GetRemainingDistance() {
    if ( mGoalArea == null ) {
      return 0;
    }
    if ( mPlayer == null ) {
      return 0;
    }
    // Only the height difference counts: the goal point takes the player's x and z, so the
    // distance is purely vertical, capped at 1000. Example: goal at y 0 and player at y 250 gives
    // 250; player at y 1500 gives 1000. With no goal area or no player it returns 0.
    Vector3 aGoalPosition = mGoalArea.transform.position;
    aGoalPosition.x       = mPlayer.transform.position.x;
    aGoalPosition.z       = mPlayer.transform.position.z;
    return Mathf.Min( Vector3.Distance( aGoalPosition, mPlayer.transform.position ), 1000 );
  }

  /*! @brief コイン数を設定
   */
  public void SetCoinCount( int iCoinCount ) {
    // Every coin change goes through here, so the count always stays within 0 to 99999999.
    mCoinCount = Mathf.Clamp( iCoinCount, 0, 99999999 );
  }

  /*! @brief コイン数取得
   */
  public int GetCoinCount() {
    return mCoinCount;
  }

  /*! @brief コインの入った袋の数取得
   */
  public int GetCoinBagCount() {
    // Integer division: 250 coins make 2 bags, 99 coins make 0.
    return ( mCoinCount / 100 );
  }

  /*! @brief コイン数を加減
   */
  public int AddCoinCount( int iCoinCount ) {
    // Works by clamping and then comparing before and after. If the int sum wraps, the clamp lands
    // on the wrong end: adding int.MaxValue to 10 wraps negative, clamps to 0, and the added
    // amount comes out negative, which the branch below turns into the maximum.
    bool aIsIncrease = ( iCoinCount >= 0 );
    int aCurrentCoinCount = GetCoinCount();
    SetCoinCount( aCurrentCoinCount + iCoinCount );
    int aAddedCoinCount = ( GetCoinCount() - aCurrentCoinCount );

    // 演出.
    if ( aIsIncrease ) {
      // A rise that lowered the count can only come from wrap-around, so the count is pinned to
      // the top.
      if ( aAddedCoinCount < 0 ) {
        SetCoinCount(99999999);
      }

      // One coin-get effect at a time: earlier effects under the locator are removed before the
      // new one is made, and the new one is destroyed after one second. This needs mMenu, so it
      // must not run before PrepareProcess has set up the menu.
      ST_Unity.DestroyChildren( menu.CoinEffectLocator );
      Transform aCoinEffect = ST_Singleton< ST_UIManager >.GetInstance().Create< Transform >( "UI_Production_CoinGet", menu.CoinEffectLocator );
      Destroy( aCoinEffect.gameObject, 1f );
    }else {
      // Mirror case: a large negative amount that wraps positive is clamped to the top and then
      // forced to 0.
      if ( aAddedCoinCount > 0 ) {
        SetCoinCount( 0 );
      }
    }

    return ( GetCoinCount() - aCurrentCoinCount );
  }
  
  /*! @brief 残り時間を設定
   */
  public void SetRemainingTime( float iRemainingTime ) {
    // Clamped to 0 through 6039 seconds, so a large step past zero stops at 0, which Update's
    // time-out check then sees.
    mRemainingTime = Mathf.Clamp( iRemainingTime, 0f, 6039f );
  }

  /*! @brief 残り時間取得
   */
  public float GetRemainingTime() {
    return mRemainingTime;
  }

  /*! @brief 残り時間を加減
   */
  public float AddRemainingTime( float iRemainingTime ) {
    // Outside play, time bonuses and the per-frame countdown are ignored and report a change of 0.
    if ( mIsPlaying == false ) {
      return 0;
    }

    // 演出.
    bool aIsIncrease = ( iRemainingTime >= 0f );
    float aCurrentRemainingTime = GetRemainingTime();
    SetRemainingTime( aCurrentRemainingTime + iRemainingTime );
    float aAddedRemainingTime = ( GetRemainingTime() - aCurrentRemainingTime );

    // 演出.
    if ( aIsIncrease ) {
      // Same wrap guard as AddCoinCount; the value passed is clamped by SetRemainingTime, so the
      // time ends at its upper bound.
      if( aAddedRemainingTime < 0f ) {
        SetRemainingTime( 100000000f );
      }
    }else {
      if ( aAddedRemainingTime > 0f ) {
        SetRemainingTime( 0f );
      }
    }

    return ( GetRemainingTime() - aCurrentRemainingTime );
  }

  /*! @brief 経過時間を取得
   */
  public float GetElapsedTime() {
    Stage aCurrentStage = ST_Singleton< Stages >.GetInstance().GetCurrent();
    // Example: a 300-second limit with 120 left gives 180. The limit is read from the stage, not
    // from mTimeLimit, and the result is 0 when there is no current stage.
    return ( aCurrentStage != null ) ? ( aCurrentStage.TimeLimit - GetRemainingTime() ) : 0f;
  }

  /*! @brief 指定エリアを取得回数をプラス
   */
  public void AddGaugeAreaCount( RingGaugeArea iArea ) {
    // Missing keys start at 0, so the first hit on an area stores 1.
    if ( !mGaugeAreaCountMap.ContainsKey( iArea ) ) {
      mGaugeAreaCountMap.Add( iArea, 0 );
    }
    mGaugeAreaCountMap[ iArea ] ++;

  }

  /*! @brief 指定エリアを取得回数を取得
   */
  public int GetGaugeAreaCount( RingGaugeArea iArea ) {
    // Areas never hit read as 0 rather than failing the lookup.
    return mGaugeAreaCountMap.ContainsKey( iArea ) ? mGaugeAreaCountMap[ iArea ] : 0;
  }

  /*! @brief スコアポイント取得
   */
  public float GetScorePoint() {
    int aPerfectCount = GetGaugeAreaCount( RingGaugeArea.PERFECT );
    int aGoodCount    = GetGaugeAreaCount( RingGaugeArea.GOOD );
    int aBadCount     = GetGaugeAreaCount( RingGaugeArea.BAD );
    int aMissCount    = GetGaugeAreaCount( RingGaugeArea.MISS );

    // Weighted sum of the four gauge hit counts using the current stage's point table. Example: 3
    // PERFECT at 10 and 2 GOOD at 5 with no other hits gives 40. Needs a current stage and the
    // gauge map, so call it after PrepareProcess.
    Stage aCurrentStage = ST_Singleton< Stages >.GetInstance().GetCurrent();
    ScorePoints.ScorePoint aScorePoint = ST_Singleton< ScorePoints >.GetInstance().Get( aCurrentStage.ScoreID );
    float aPoint = 0;
    aPoint += aScorePoint.PointPerfect * aPerfectCount;
    aPoint += aScorePoint.PointGood * aGoodCount;
    aPoint += aScorePoint.PointBad * aBadCount ;
    aPoint += aScorePoint.PointMiss * aMissCount;

    return ( aPoint );
  }

  /*! @brief ランク取得
   */
  public int GetRank() {
    Stage aCurrentStage = ST_Singleton< Stages >.GetInstance().GetCurrent();
    float aScorePoint = GetScorePoint();

    // Thresholds are tested from S down and the first one met wins, so with S at 100 and A at 60 a
    // score of 75 returns A. Below D it returns NONE.
    if ( aScorePoint >= aCurrentStage.ScoreRankS ) {
      return (int)ScoreRank.S;
    }

    if ( aScorePoint >= aCurrentStage.ScoreRankA ) {
      return (int)ScoreRank.A;
    }

    if ( aScorePoint >= aCurrentStage.ScoreRankB ) {
      return (int)ScoreRank.B;
    }

    if ( aScorePoint >= aCurrentStage.ScoreRankC ) {
      return (int)ScoreRank.C;
    }

    if ( aScorePoint >= aCurrentStage.ScoreRankD ) {
      return (int)ScoreRank.D;
    }

    return (int)ScoreRank.NONE;
  }

  /*! @brief 財宝を追加
   * @return 現在の所持数
   */
  public int AddTreasure( Treasure iTreasure ) {
    // Returns 0 without storing anything if PrepareProcess has not yet created the list.
    int aCurrentSize = 0;
    if ( mTreasureList != null ) {
      mTreasureList.Add( iTreasure );
      aCurrentSize = mTreasureList.Count;
    }

    return aCurrentSize;
  }

  /*! @brief 財宝群を取得
   * @return 財宝配列
   */
  public Treasure[] GetTreasures() {
    // Unlike AddTreasure, this and GetTreasureCount read the list directly, so they need
    // PrepareProcess to have run.
    return mTreasureList.ToArray();
  }

  /*! @brief 財宝の所持数を取得
   * @return 財宝の所持数
   */
  public int GetTreasureCount() {
    return mTreasureList.Count;
  }
  
  /*! @brief 財宝の最大所持数取得
   */
  public int GetTreasureCountMax() {
    return mTreasureCountMax;
  }

  /*! @brief コンボ数設定
   */
  public void SetComboCount( int iCount ) {
    // Combo, slip and aid counts never go below 0; a negative add beyond the current value stops
    // at 0.
    mComboCount = Mathf.Max( iCount, 0 );
  }
  
  /*! @brief コンボ数取得
   */
  public int GetComboCount() {
    return mComboCount;
  }
  
  /*! @brief コンボ数を加減
   */
  public int AddComboCount( int iCount ) {
    int aCurrentCount = GetComboCount();
    SetComboCount( aCurrentCount + iCount );
    // Running peak, kept even when the combo is later set back to 0; SaveResult compares it with
    // the stored best.
    mComboCountMaximum = Mathf.Max( mComboCountMaximum, GetComboCount() );
    return ( GetComboCount() - aCurrentCount );
  }
  
  /*! @brief 最大コンボ数取得
   */
  public int GetComboCountMaximum() {
    return mComboCountMaximum;
  }
  
  //! スリップ回数設定
  public void SetSlipCount(int iCount) {
    mSlipCount = Mathf.Max(iCount, 0);
  }
  
  //! スリップ回数取得
  public int GetSlipCount() {
    return mSlipCount;
  }
  
  //! スリップ回数
  public int AddSlipCount(int iCount) {
    int aCurrentCount = GetSlipCount();
    SetSlipCount(aCurrentCount + iCount);
    // Returns the change actually applied: adding -5 to a count of 3 returns -3.
    return (GetSlipCount() - aCurrentCount);
  }
  
  //! アシスト回数設定
  public void SetAidCount(int iCount) {
    mAidCount = Mathf.Max(iCount, 0);
  }
  
  //! アシスト回数取得
  public int GetAidCount() {
    return mAidCount;
  }
  
  //! アシスト回数
  public int AddAidCount(int iCount) {
    int aCurrentCount = GetAidCount();
    SetAidCount(aCurrentCount + iCount);
    return (GetAidCount() - aCurrentCount);
  }
  

  /*! @brief ゲームの状態か
   */
  public bool IsGameState( GameState iState ) {
	// False, and GetCurrentState reports NONE, before the state machine exists; it is created
	// lazily by Update or StartProduction.
	return ( mFSM != null ) && ( mFSM.GetCurrentState() == iState );
  }

  /*! @brief ゲームの状態取得
   */
  public GameState GetCurrentState() {
	return ( mFSM != null ) ? mFSM.GetCurrentState() : GameState.NONE;
  }

  /*! @brief ゲームの状態変更通知
   */
  public bool ChangeState( GameState iState ) {
    return ChangeState( iState, false );
  }

  public bool ChangeState( GameState iState, bool iIsForce ) {
    // Always reports true; whether the state actually changed is not checked here, and mFSM must
    // already exist.
    mFSM.ChangeState( iState, iIsForce );
	return true;
  }

  public int Interrupt(int iParameter) {
    return mFSM.Interrupt(iParameter);
  }

  public void Pause() {
    // Repeated Pause calls are ignored, so the pause menu is booted at most once per pause.
    if (mIsPause) {
      return;
    }
    // メニュー.
    ST_Singleton< ST_SceneManager >.GetInstance().Broadcast( "SetPause", true );
    // The pause is broadcast to the scene, then game time stops, then the pause menu boots over
    // the play menu; Update's countdown stops because mIsPause is set.
    ST_Singleton< ST_Time >.GetInstance().SetPause( true );
    ST_Singleton< ST_UIManager >.GetInstance().BootMenu( MENU_NAME_PAUSE, mMenu );
    mIsPause = true;
  
    // Dialogs are allowed to open only while paused; Resume clears this again.
    ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);

    // An active recording is paused along with the game and resumed in Resume.
    if (Everyplay.IsRecording()) {
      Everyplay.PauseRecording();
    }
  }
  
  public void Resume() {
    if (!mIsPause) {
      return;
    }

    // Undoes Pause in the reverse order; it does not close the pause menu.
    ST_Singleton< ST_Time >.GetInstance().SetPause( false );
    ST_Singleton< ST_SceneManager >.GetInstance().Broadcast( "SetPause", false );
    mIsPause = false;

    ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);

    if (Everyplay.IsPaused()) {
      Everyplay.ResumeRecording();
    }
  }
  
  public void Restart() {
    mIsPlaying = false;
    // Keeps Update from ticking the timer or checking for death while the scene reloads.
    mIsRestart = true;      // リスタート.
    // Resume runs before the scene request so time and dialogs are unpaused; when the game is not
    // paused it returns at once.
    Resume();
    ST_Singleton< ST_SceneManager >.GetInstance().RequestScene( Scene.CLIMB_DOWN, true );
  }

  /*! @brief ゲーム終了して、指定のシーンへ遷移
   */
  public void Finish( Scene iNextScene ) {
    mIsPlaying = false;
    // Same unpause step as Restart, but without setting mIsRestart.
    Resume();
    ST_Singleton< ST_SceneManager >.GetInstance().RequestScene( iNextScene, false );
  }

  /*! @brief 特定条件で、ステージ解放チェック
   */
  void CheckStageUnlock() {
    Stages aStages = ST_Singleton< Stages >.GetInstance();
    aStages.CheckStageUnlock();
  }

  /*! @brief 結果の保存
   */
  public void SaveResult() {
    Stages aStages = ST_Singleton< Stages >.GetInstance();
    Stage aStage = aStages.GetCurrent();

    // Starts from the coins picked up in play; on a goal the clear bonus and each treasure's price
    // are added, so 120 coins, a 50 bonus and one treasure worth 30 add 200. On failure only the
    // picked-up coins are added.
    int aTotalCoinCount = mCoinCount;

    // Clear flags, records, stage unlocks, mission totals and treasure counts are updated only for
    // a run that reached the goal.
    if ( mIsGoal ) {
      // ゴールしたので、クリア情報を保存
      if ( !aStage.IsCleared() ) {
        aStage.SetCleared(true);
      }

      // クリアボーナス加算.
      aTotalCoinCount += aStage.ClearBonus;

      // ゲームデータにクリア情報を保存.
      Game aGame = ST_Singleton< Game >.GetInstance();
      aGame.SetClear( aStages.IsAllStageClear() );

      // ノーダメクリア情報を保存.
      if ( !aGame.IsNoDamageClear() ) {
        // Set once and kept: only a clear with a damage rate of 0 or less turns it on, and later
        // damaged clears do not turn it off.
        aGame.SetNoDamageClear( mPlayer.GetDamageRate() <= 0f );
      }

      // コンボ記録を更新.
      if ( aGame.GetGreatestCombo() < mComboCountMaximum ) {
        aGame.SetGreatestCombo( mComboCountMaximum );
      }
      
      // ステージ解放.
      CheckStageUnlock();

      // ミッションに記録確定情報を通知.
      foreach ( Mission aMission in mMissionController.GetMissions() ) {
        if ( aMission == null ) {
          continue;
        }
        // 指定個数の財宝を獲得
        if ( aMission.MissionType == MissionType.EQUAL_GREATER_TOTAL_TREASURE ) {
          // Missions get this run's treasure count and coin-bag count added to their running
          // totals.
          aMission.AddTotalValue( mTreasureList.Count );
        }

        // 指定個数のコインの入った袋を獲得
        if ( aMission.MissionType == MissionType.EQUAL_GREATER_TOTAL_COIN ) {
          aMission.AddTotalValue( GetCoinBagCount() );
        }
           
      }

      // 財宝に獲得回数を加算
      foreach ( Treasure aTreasure in mTreasureList ) {
        aTreasure.AddAccumulatedCount( 1 );
        
        // 獲得コイン数加算.
        aTotalCoinCount += aTreasure.Price;
      }
    }

    // 獲得コイン数加算.
    ST_Singleton< Coins >.GetInstance().AddPossessCount( aTotalCoinCount );
    // The greatest count uses the picked-up coins only, without the bonus or treasure prices.
    ST_Singleton< Coins >.GetInstance().SetGreatestCount( mCoinCount );

    // 実績のチェック.
    ST_Singleton< Achievements >.GetInstance().CheckAchievements();

    // ゲームデータの保存.
    ST_Singleton<ST_GameData>.GetInstance().Save();
  }

  /*! @brief 次のステージの準備を開始
   */
  public YieldInstruction Prepare() {
    // Returns the coroutine so a caller can yield until setup is done; IsInPrepareProcess stays
    // true until then.
    return StartCoroutine( PrepareProcess() );
  }

  /*! @brief シーンを終わらせる
   */
  public YieldInstruction Terminate() {
    return StartCoroutine( TerminateProcess() );
  }

  /*! @brief プレイ開始
   */
  public void Begin() {
    // Ignored while playing or during the opening sequence, so repeated calls start only one
    // sequence.
    if ( mIsPlaying ) {
      return;
    }

    if ( mIsStartProduction ) {
      return;
    }

    // Recording starts only when enabled in the game data and supported by the device, with a
    // 10-minute cap.
    if ( ST_Singleton<Game>.GetInstance().IsEnableEveryplay() && Everyplay.IsSupported() && Everyplay.IsRecordingSupported() ) {
      Everyplay.SetLowMemoryDevice(true);
      Everyplay.SetMaxRecordingMinutesLength(10);
      Everyplay.StartRecording();
    }

    BGM aBGM = BGM.MAIN_002;
    Stage aStage = ST_Singleton< Stages >.GetInstance().GetCurrent();
    // Stages on the listed map IDs play MAIN_001; all others play MAIN_002.
    if ( (aStage.MapID == 4) || (aStage.MapID == 6) || (aStage.MapID == 7) || (aStage.MapID == 10) || (aStage.MapID == 11) || (aStage.MapID == 13) ) {
      aBGM = BGM.MAIN_001;
    }
    ST_Singleton<ST_SoundManager>.GetInstance().PlayBGM< BGM >( aBGM );
    StartCoroutine( StartProduction() );
  }

  /*! @brief 着地した時の通知
   */
  public void OnLanded() {
  }

  /*! @brief 指定場所に存在する壁の条件を読み込む
   */
  public WallCondition LoadWallCondition( Vector3 iPosition ) {
    // Casts a ray from 100 units along negative z from the point toward positive z, hitting only
    // the WALL layer, and returns the WallCondition on the first wall hit, or null if nothing is
    // hit or the hit object has none.
    Vector3 aCamPos = -Vector3.forward * 100;
    Vector3 aPos = iPosition + aCamPos;
    LayerMask aLayerMask = ST_Unity.GetLayerMask(new object[] { Layer.WALL });
    Ray aRay = new Ray(aPos, Vector3.forward);
    RaycastHit aHitInfo;
    if (Physics.Raycast(aRay, out aHitInfo, Mathf.Infinity, aLayerMask)) {
      return aHitInfo.transform.GetComponent< WallCondition >();
    }
    return null;
  }

  /*! @brief ゴールの通知
   */
  public void Goal() {
    if ( !mIsPlaying ) {
      return;
    }

    if ( mIsGoal ) {
      return;
    }

    mIsGoal = true;
    mIsPlaying = false;
    // Records remaining time, not elapsed time, rounded up: 42.3 seconds left records 43. The
    // stage keeps it only if TryUpdateBestTime accepts it.
    mTimeRecord = Mathf.Ceil( GetRemainingTime() );

    Stage aStage = ST_Singleton< Stages >.GetInstance().GetCurrent();
    // Both outcomes are exposed through IsNewTimeRecord and IsNewRank; the rank is computed from
    // the score at this moment.
    mIsNewTimeRecord = aStage.TryUpdateBestTime( mTimeRecord );
    mIsNewRank       = aStage.TryUpdateBestScoreRank( GetRank() );

    // ミッションのチェック.
    mMissionController.CheckClear();

    mMenu.Terminate();
    StartCoroutine( ResultProduction( false, true ) );
  }

  /*! @brief タイムアウトの通知
   */
  public void TimeUp() {
    if ( !mIsPlaying ) {
      return;
    }

    // Forces the time to exactly 0 and closes the play menu before the time-up result sequence.
    mRemainingTime = 0f;
    mIsPlaying = false;
    mMenu.Terminate();

    mFailed = DamageType.TIME;

    StartCoroutine( ResultProduction( true, false ) );
  }

  /*! @brief プレイヤーの死亡の通知
   */
  public void Death() {
    if ( !mIsPlaying ) {
      return;
    }

    mIsPlaying = false;

    // The failure reason is copied from the player before the death sequence starts; unlike
    // TimeUp, the play menu is not closed here.
    mFailed = mPlayer.GetFailed();

    StartCoroutine( DeathProduction() );
  }

  /*! @brief ロープ切れの通知
   */
  public void LineBreak() {
    if ( !mIsPlaying ) {
      return;
    }

    mIsPlaying = false;

    // Same as Death but runs the rope-break sequence, whose steps match DeathProduction.
    mFailed = mPlayer.GetFailed();

    StartCoroutine( LineBreakProduction() );
  }

  /*! @brief 更新
   */
  void Update() {
    // シーン遷移中であれば、何もしない.
    ST_SceneManager aSceneManager = ST_Singleton< ST_SceneManager >.GetInstance();
    // Nothing runs during a scene change, not even the state machine.
    if ( aSceneManager.IsChangeScene() ) {
      return;
    }

    // ステートマシン準備.
    if ( mFSM == null ) {
      // The state machine is created on the first frame it is needed, so its states run even
      // before Begin.
      SetUpFSM();
    }

    // ステートマシン更新.
    mFSM.Update();

    // アクセス可能になっていなければ、何もしない.
    if ( mPlayer == null ) {
      // The HUD calls below also use the wind and jump controllers; PrepareProcess creates those
      // before the player and the menu, so waiting for both is enough.
      return;
    }

    // アクセス可能になっていなければ、何もしない.
    if ( menu == null ) {
      return;
    }

    // The HUD is refreshed every frame, even when not playing, paused or restarting; only the
    // countdown and the failure checks below need active play.
    menu.UpdateTimer( mRemainingTime, mTimeLimit );
    menu.UpdateCoinCounts( mCoinCount );
    menu.UpdateDamage( 1f - mPlayer.GetDamageRate(), false );
    menu.UpdateRopeDamage( mPlayer.GetRopeDamageRate(), false );
    menu.UpdateRemainingDistance( GetRemainingDistance(), mMaxDistance );
    menu.UpdateWindDirection( mWindController.GetWindVelocity(), mWindController.IsChangeState() );
    menu.UpdateSpecialModeGauge(mJumpController.GetSpecialModeRate());
    menu.UpdateSpecialCountLimit(mJumpController.GetSpecialRemainingCount());

    // プレイしてなければ何もしない.
    if ( !mIsPlaying ) {
      return;
    }

    // ポーズ中であれば戻る.
    if ( mIsPause ) {
      return;
    }

    // リスタートしていれば戻る.
    if ( mIsRestart ) {
      return;
    }

    // 残り時間加減.
    AddRemainingTime( -ST_Singleton< ST_Time >.GetInstance().GetDeltaTime() );

    // アクシデント中じゃない場合のみ.
    if ( !mAccidentController.HasAccident() ) {

      // 死んでいて、グレースケールじゃなければON.
      if ( mPlayer.IsDead() && mCameraController.MainCamera.GetComponent< GrayScaleController >().Gray == false ) {
        // Gray-scale follows the player's dead flag, but only outside accidents, so during an
        // accident the view is left as it is.
        mCameraController.MainCamera.GetComponent< GrayScaleController >().Gray = true;
      }

      // 生きていて、グレースケールならOFF.
      if ( !mPlayer.IsDead() && mCameraController.MainCamera.GetComponent< GrayScaleController >().Gray == true ) {
        mCameraController.MainCamera.GetComponent< GrayScaleController >().Gray = false;
      }

      // プレイヤーが死んだ.
      if ( mPlayer.GetCurrentState() == PlayerState.DEAD ) {
        // A DEAD player ends the run: a broken rope goes to LineBreak, anything else to Death;
        // both clear mIsPlaying so later frames return early above.
        if ( mPlayer.IsRopeBreak() ) {
          LineBreak();
        } else {
          Death();
        }

        return;
      }
    }

    // タイマーアウト.
    if ( mRemainingTime <= 0f ) {
      // アクシデント発生中でなければ、終了.
      if ( !mAccidentController.HasAccident() ) {
        // Time-out waits while an accident is running; the time stays clamped at 0 and the check
        // repeats each frame until the accident ends.
        TimeUp();
      }

    }else if ( !mIsCountDown && ( mRemainingTime <= 60f ) ) {
      // 残り時間が残り1分になったら、カウントダウン開始.
      StartCoroutine( CountDownProduction() );
    }

  }

  private void OnApplicationPause( bool iPause ) {
    // Leaving the app during play opens the pause menu, unless the game is already paused.
    if ( iPause && mIsPlaying && !mIsPause ) {
      Pause();
    }
  }

  /*! @brief ロープ切れの演出
   */
  IEnumerator LineBreakProduction() {
		// Keeps the camera following the player and zooms out, then waits until the player reaches
		// DEAD before showing the failure result.
		mFollowObj.SetUp( mPlayer.transform, 20.0f, false );
    mCameraController.GetComponent<CameraMotor>().SetZoom(-5.0f, 10.0f);

		while( mPlayer.GetCurrentState() != PlayerState.DEAD ) yield return null;

    // 結果の演出開始.
    StartCoroutine( ResultProduction( false, false ) );
  }

  /*! @brief プレイヤーの死んだ演出
   */
  IEnumerator DeathProduction() {
		mFollowObj.SetUp( mPlayer.transform, 20.0f, false );
    mCameraController.GetComponent<CameraMotor>().SetZoom(-5.0f, 10.0f);

		while( mPlayer.GetCurrentState() != PlayerState.DEAD ) yield return null;

    // 結果の演出開始.
    StartCoroutine( ResultProduction( false, false ) );
  }

  /*! @brief 結果の演出
   */
  IEnumerator ResultProduction( bool iIsTimeUp, bool iIsClear ) {
    // UI.
    ST_UIManager aUIManager = ST_Singleton< ST_UIManager >.GetInstance();

    // 演出.
    Transform aProduction = null;

    // The stage result is sent before any part of the sequence plays.
    UploadStageInfo(iIsClear);

    if ( iIsClear ) {
      // ゲームクリア演出を開始.
      ST_Singleton< ST_SoundManager >.GetInstance().PlayBGM< BGM >( BGM.SUCCESS );
      GameObject aObject = GameObject.FindGameObjectWithTag( "GoalAnimation" );
      if ( aObject != null ) {
        // Rope ends are moved to the scene root before the player is reparented under the goal
        // locator, so they no longer follow the player's transform.
        mPlayer.GetRopeLocatorStart().parent = ST_Singleton<ST_SceneManager>.GetInstance().GetSceneRoot();
        mPlayer.GetRopeLocatorEnd().parent   = ST_Singleton<ST_SceneManager>.GetInstance().GetSceneRoot();

        mPlayer.SetLandedWall( null );
        mRopeController.SetVisible(false);
        GoalAnimation aGoalAnimation = aObject.GetComponent< GoalAnimation >();
        mPlayer.ColliderEnabled(false);
        mPlayer.transform.parent      = aGoalAnimation.Locator;
        mPlayer.transform.localPosition = Vector3.zero;

        mPlayer.ChangeState( PlayerState.GOAL, true );
        // The GOAL state is forced again each frame and the player is re-pinned to the locator
        // until the state takes.
        while( mPlayer.GetCurrentState() != PlayerState.GOAL ) {
          mPlayer.ChangeState( PlayerState.GOAL, true );
          mPlayer.transform.localPosition = Vector3.zero;
          yield return null;
        }

        Transform aCameraAnim_Resource = ST_Singleton<ST_Resources>.GetInstance().Get< Transform >( "CameraAnimations/CameraAnim_Goal" );
        Transform aCameraAnimObject                       = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( aCameraAnim_Resource, Vector3.zero, Quaternion.identity );
	    aCameraAnim_Resource = null;
        aCameraAnimObject.parent                          = aGoalAnimation.CameraAnimLocator;
        aCameraAnimObject.localPosition                   = Vector3.zero;
        aCameraAnimObject.localRotation                   = Quaternion.identity;
        Animator aCameraAnim                              = aCameraAnimObject.GetComponentInChildren<Animator>();
        GoalCameraAnimation aGoalCameraAnimation          = aCameraAnim.GetComponent<GoalCameraAnimation>();
        Transform aCameraTransform                        = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
        aCameraTransform.parent                           = aGoalCameraAnimation.CameraLocator;
        aCameraTransform.localPosition                    = Vector3.zero;
        aCameraTransform.localRotation                    = Quaternion.identity;

        aCameraAnim.Play("Camera_Goal");
        aGoalAnimation.Play();

        // The clear banner appears six seconds into the goal camera and goal animation; if no
        // GoalAnimation object is found, none of this runs and the success menu boots at once.
        yield return new WaitForSeconds(6.0f);
        
        aProduction = aUIManager.Create<Transform>("UI_Production_Clear");
        // The banner is destroyed after its clip length, and the wait below ends when Unity
        // reports the destroyed object as null.
        Destroy( aProduction.gameObject, aProduction.GetComponent<Animation>().clip.length );
      }
    } else if ( iIsTimeUp ) {
      // タイムアウト演出を開始.
      aProduction = aUIManager.Create< Transform >( "UI_Production_TimeUp" );
      // The time-up banner lasts three seconds while the music stops; the failure music starts
      // only once the banner is gone.
      Destroy( aProduction.gameObject, 3f );
      ST_Singleton< ST_SoundManager >.GetInstance().StopBGM( 0.5f );
      // Waits until Unity's delayed Destroy has removed the banner.
      while ( aProduction != null ) {
        yield return null;
      }
      ST_Singleton< ST_SoundManager >.GetInstance().PlayBGM< BGM >( BGM.FAILED );
    }else {
      ST_Singleton< ST_SoundManager >.GetInstance().PlayBGM< BGM >( BGM.FAILED );
    }

    // 演出が終わるまで.
    while ( aProduction != null ) {
      yield return null;
    }

    // 結果メニューを起動.
    aUIManager.BootMenu( iIsClear ? MENU_NAME_RESULT : MENU_NAME_RESULT_FAILED );
  }

  private void UploadStageInfo(bool iIsClear) {
    Game aGame = ST_Singleton<Game>.GetInstance();
    var aUUID = aGame.GetUUID();
    // Nothing is sent when the id is empty or "0". The clear and fail flags are always opposite,
    // one 1 and the other 0.
    if (aUUID != "0" && !string.IsNullOrEmpty(aUUID)) {
      Stage aCurrentStage = ST_Singleton<Stages>.GetInstance().GetCurrent();
      int aIsClear = iIsClear ? 1 : 0;
      int aIsFaile = iIsClear ? 0 : 1;
      var aRequest = new ServerAPIs.UploadStageInfo(aUUID, aGame.GetAccessToken(), aCurrentStage.ID, aIsClear, aIsFaile);
      ServerManager aServerManager = ST_Singleton<ServerManager>.GetInstance();
      aServerManager.Request(aRequest);
    }
  }

  /*! @brief 開始演出
   */
  IEnumerator StartProduction() {
    // Set first so Begin ignores repeat calls; cleared only near the end, after the tutorials.
    mIsStartProduction = true;
    
    // ステートマシン準備.
    if ( mFSM == null ) {
      SetUpFSM();
    }

    mJumpController.SetEnabled( false );
    
    // Jumping stays off through the intro; the camera rig follows the player and the rope anchor
    // is placed at the RopeAnchor object.
    mFollowObj.SetUp( mPlayer.transform, 20.0f, true );
    mCameraController.GetComponent<CameraMotor>().SetZoom(0.0f, 10.0f);

    // アンカー位置更新.
    mRopeController.UpdateAnchorPoint( GameObject.FindWithTag( "RopeAnchor" ).transform.position, false );

    yield return null;

    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
    Transform aLetsClimbDown                          = aUIManager.Create<Transform>( "UI_Production_LetsClimbDown" );
    Vector3 aPosition                                 = aLetsClimbDown.position;
    // The intro banner is moved to z -30 and removed after three seconds.
    aPosition.z                                       = -30f;
    aLetsClimbDown.position                           = aPosition;
    Destroy(aLetsClimbDown.gameObject, 3.0f);

    Transform aCameraAnim_Resource = ST_Singleton<ST_Resources>.GetInstance().Get< Transform >( "CameraAnimations/CameraAnim_Start" );
    Transform aCameraAnimObject                       = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>( aCameraAnim_Resource, Vector3.zero, Quaternion.identity );
	aCameraAnim_Resource = null;
    aCameraAnimObject.position                        = GameObject.FindWithTag("PlayStartAnimation").transform.position;
    Animator aCameraAnim                              = aCameraAnimObject.GetComponentInChildren<Animator>();
    StartCameraAnimation aStartCameraAnimation        = aCameraAnimObject.GetComponentInChildren<StartCameraAnimation>();

    yield return null;

    Transform aCameraTransform                        = ST_Singleton<CameraController>.GetInstance().GetCamera().transform;
    aCameraTransform.parent                           = aStartCameraAnimation.CameraLocator;
    aCameraTransform.localPosition                    = Vector3.zero;
    aCameraTransform.localRotation                    = Quaternion.identity;
    aCameraTransform.localScale                       = Vector3.one;
    yield return null;

    aCameraAnim.Play("Camera_Start");
    mPlayer.ChangeState(PlayerState.GAME_START, true);
    // First waits for the animator to leave its Idle state after Play, then for the start clip to
    // reach normalized time 1.
    while (aCameraAnim.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle")) {
      yield return null;
    }
    while (aCameraAnim.GetCurrentAnimatorStateInfo(0).normalizedTime < 1f) {
      yield return null;
    }

    // The camera goes back under the main camera parent before the temporary animation object is
    // destroyed, because destroying that object would also destroy its children.
    aCameraTransform.parent                           = ST_Singleton<CameraController>.GetInstance().MainCameraParent;
    aCameraTransform.localPosition                    = Vector3.zero;
    aCameraTransform.localRotation                    = Quaternion.identity;
    Destroy(aCameraAnimObject.gameObject);

    yield return null;

    // Continues once the player leaves GAME_START, or if the player object is gone.
    while (mPlayer != null && mPlayer.GetCurrentState() == PlayerState.GAME_START) {
      yield return null;
    }

    // チュートリアルが必要であれば演出.
    if (ST_Singleton<Stages>.GetInstance().GetCurrent().WindProbability > 0) {
      // Wind help runs only on stages with wind. A booted tutorial is waited out and followed by
      // half a second; one not booted adds no delay.
      bool aIsBoot = ST_Singleton<TutorialManager>.GetInstance().BootTutorial(TutorialPhase.WIND);
      while (ST_Singleton<TutorialManager>.GetInstance().IsBoot()) {
        yield return null;
      }
      if (aIsBoot) {
        yield return new WaitForSeconds(0.5f);
      }
    }

    // Slip help is offered from stage ID 3 on, with the same wait.
    if( ST_Singleton<Stages>.GetInstance().GetCurrent().GetID() >= 3)
    {
      // チュートリアルが必要であれば演出.
      bool aIsBoot = ST_Singleton<TutorialManager>.GetInstance().BootTutorial( TutorialPhase.SLIP );
      while( ST_Singleton<TutorialManager>.GetInstance().IsBoot() ) {
        yield return null;
      }
      if(aIsBoot) {
        yield return new WaitForSeconds( 0.5f );
      }
    }


    // The gimmick help is shown only on a stage's first play.
    if ( ST_Singleton<Stages>.GetInstance().GetCurrent().IsFirstPlay() ) {
      ST_Singleton<TutorialManager>.GetInstance().ViewGimmickHelp();
      while ( ST_Singleton<TutorialManager>.GetInstance().IsBoot() ) {
        yield return null;
      }
    }

    mIsStartProduction = false;

    // If a tutorial boots here, play stays off; this method does not turn it on later.
    mIsPlaying = !( ST_Singleton<TutorialManager>.GetInstance().BootTutorial() );

    mJumpController.Reset();

    ChangeState( GameState.START );

    // Once play starts, rope collision is turned off and its body made kinematic.
    mRopeController.GetCollision().GetCollider().enabled = false;
    mRopeController.GetCollision().rigidbody.isKinematic = true;
  }

  IEnumerator CountDownProduction() {
    // The flag stays set until the coroutine ends, so Update does not start a second copy.
    mIsCountDown = true;
    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

    ST_Singleton<ST_SoundManager>.GetInstance().PlaySE< SE >( SE.TIME_COUNT_START );
    Transform aCountDown = aUIManager.Create<Transform>( "UI_Production_CountDown1Minutes" );

    yield return new WaitForSeconds(3);
    Destroy( aCountDown.gameObject );

    // Waits for 10 seconds left; if a bonus lifts the time above 60, it ends early and clears the
    // flag so Update can start a fresh countdown later.
    while( mRemainingTime > 10f ) {
      if ( mRemainingTime > 60f ) {
        mIsCountDown = false;
        yield break;
      }
      yield return null;
    }
    
    aCountDown = aUIManager.Create<Transform>( "UI_Production_CountDown10Second" );
    // Speed 0 stops the clip from playing by itself; the loop below drives it from the remaining
    // time.
    aCountDown.animation["UI_Production_CountDown10Second"].speed = 0f;

    int aIntTime = (int)mRemainingTime;

    while ( mRemainingTime > 0f ) {
      if ( mRemainingTime > 10f ) {
        mIsCountDown = false;
        yield break;
      }

      // A tick sound plays whenever the whole seconds change, such as from 9.99 to 8.99.
      if ( (int)mRemainingTime != aIntTime ) {
        ST_Singleton<ST_SoundManager>.GetInstance().PlaySE< SE >( SE.TIME_COUNT );
        aIntTime = (int)mRemainingTime;
      }
      // Maps 10 seconds left to 0 and 0 left to 1: 7.5 seconds left gives 0.25.
      aCountDown.animation["UI_Production_CountDown10Second"].normalizedTime = ( 10f - mRemainingTime ) / 10f;
      yield return null;
    }

    Destroy( aCountDown.gameObject );

    mIsCountDown = false;
  }

  /*! @brief 準備
   */
  IEnumerator PrepareProcess() {
    // Most steps yield a frame to spread the work. Order matters: the player comes before the
    // camera and rope, the menu before the HUD calls, and the goal area before the maximum
    // distance.
    mIsInPrepareProcess = true;

    ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();
    ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
    ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

    yield return null;

    Stage aStage = ST_Singleton< Stages >.GetInstance().GetCurrent();

    // マップ.
    int aMapID = ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.MAIN1 ) ? aStage.MapID : 201;
    // Until tutorial phase MAIN1 is finished, map 201 is loaded instead of the stage's own map,
    // with the stage's layout.
    yield return MapManager.Load( aMapID );
    yield return null;
    yield return MapManager.Generate( aMapID, aStage.LayoutID );
    yield return null;

    // ステージ設定.
    mTimeLimit = aStage.TimeLimit;
    // The countdown starts from the stage's full limit.
    mRemainingTime = mTimeLimit;

    // マネージャ類の初期化
    WindController aWind_Resource = aResources.Get<WindController>( "Objects/WindController" );
    mWindController = aSceneManager.Instantiate< WindController >( aWind_Resource, Vector3.zero, Quaternion.identity );
    mWindController.SetUp( aStage );
    mWindController.SetEnable( true );
	aWind_Resource = null;
    yield return null;

    // Rubble, thunderbolt and lightning controllers are made only when the stage gives their cool
    // time a positive maximum; otherwise their fields stay null.
    if ( aStage.RubbleCoolTimeMax > 0f ) {
      RubbleController aRubble_Resource = aResources.Get< RubbleController>( "Objects/RubbleController" );
      mRubbleController = aSceneManager.Instantiate< RubbleController >( aRubble_Resource, Vector3.zero, Quaternion.identity );
      mRubbleController.SetUp( aStage );
	   aRubble_Resource = null;
      yield return null;
    }

    if ( aStage.ThunderboltCoolTimeMax > 0f ) {
      ThunderboltController aThunderbolt_Resource = aResources.Get< ThunderboltController>( "Objects/ThunderboltController" );
      mThunderboltController = aSceneManager.Instantiate< ThunderboltController >( aThunderbolt_Resource, Vector3.zero, Quaternion.identity );
      mThunderboltController.SetUp( aStage );
	   aThunderbolt_Resource = null;
      yield return null;
    }

    if ( aStage.LightningCoolTimeMax > 0f ) {
      LightningController aLightning_Resource = aResources.Get< LightningController>( "Objects/LightningController" );
      mLightningController = aSceneManager.Instantiate< LightningController >( aLightning_Resource, Vector3.zero, Quaternion.identity );
      mLightningController.SetUp( aStage );
	  aLightning_Resource = null;
      yield return null;
    }

    JumpController aJumpController_Resource = aResources.Get<JumpController>( "Objects/JumpController" );
    mJumpController = aSceneManager.Instantiate< JumpController >( aJumpController_Resource, Vector3.zero, Quaternion.identity );
    // Jumping is created switched off; StartProduction keeps it off and calls Reset once the intro
    // ends.
    mJumpController.SetEnabled( false );
	aJumpController_Resource = null;
    yield return null;

    AccidentController aAccidentController_Resource = aResources.Get<AccidentController>( "Objects/AccidentController" );
    mAccidentController = aSceneManager.Instantiate< AccidentController>( aAccidentController_Resource, Vector3.zero, Quaternion.identity );
	aAccidentController_Resource = null;
    yield return null;

    MissionController aMissionController_Resource = aResources.Get<MissionController>( "Objects/MissionController" );
    mMissionController = aSceneManager.Instantiate< MissionController >( aMissionController_Resource, Vector3.zero, Quaternion.identity );
    mMissionController.SetUp( aStage.GetCurrentMissions() );
	aMissionController_Resource = null;
    yield return null;

    // The player spawns at the SpawnPoint object using the current player's skin prefab; skills
    // are refreshed before SetUp hands over the player data.
    Transform aPlayerLocator           = GameObject.FindWithTag("SpawnPoint").transform;
    Player aCurrentPlayer              = ST_Singleton<Players>.GetInstance().GetCurrent();
    Player.Skin aSkin                  = aCurrentPlayer.GetCurrentSkin();
    PlayerController aPlayer_Resource  = aResources.Get< PlayerController>( aSkin.GetResourcePath() );
    mPlayer                            = aSceneManager.Instantiate< PlayerController >( aPlayer_Resource, aPlayerLocator.position, Quaternion.identity );
	aPlayer_Resource = null;

    // フレンドチェック.
    aCurrentPlayer.UpdateSkills();

    mPlayer.SetUp( aCurrentPlayer );
    yield return null;

    yield return null;

    // カメラ.
    mFollowObj                                        = new GameObject("FollowObj").AddComponent<Follow>();
    mFollowObj.transform.parent                       = aSceneManager.GetSceneRoot();
    mFollowObj.SetUp( mPlayer.transform, 0.2f, true );
    yield return null;

    mCameraController                                 = ST_Singleton< CameraController >.GetInstance();
    mCameraController.MainCamera.parent               = mCameraController.MainCameraParent;
    mCameraController.MainCamera.localPosition        = Vector3.zero;
    mCameraController.MainCamera.localRotation        = Quaternion.identity;
    // The camera rig is parented under the follow object, which tracks the player, so the camera
    // moves with it; gray-scale is reset for the new run.
    mCameraController.transform.parent                = mFollowObj.transform;
    mCameraController.transform.localPosition         = Vector3.zero;
    mCameraController.transform.localRotation         = Quaternion.identity;
    mCameraController.MainCamera.GetComponent<GrayScaleController>().Gray = false;
    yield return null;

    // カメラ環境エフェクト.
    if ( aStage.MapID == 8 ) {
      // 雨.
      mCameraEnvironmentEffecter = mCameraController.gameObject.AddComponent<CameraEnvironmentEffecter>();
      mCameraEnvironmentEffecter.Rainy();
    }

    // Maps 8 and 13 get a rain or wind effect; on map 8 it goes on the camera rig, on map 13 on
    // the camera object. TerminateProcess removes it.
    if ( aStage.MapID == 13 ) {
      // 風.
      mCameraEnvironmentEffecter = mCameraController.GetCamera().gameObject.AddComponent<CameraEnvironmentEffecter>();
      mCameraEnvironmentEffecter.Windy();
    }
    yield return null;

    // プレイヤーとロープの初期化.
    RopeController aRope_Resource = aResources.Get<RopeController>( "Objects/RopeController" );
    mRopeController = aSceneManager.Instantiate< RopeController >( aRope_Resource, Vector3.zero, Quaternion.identity );
	aRope_Resource = null;
    yield return null;

    // The rope is strung between the player's two rope locators, so it must come after the player.
    mRopeController.SetUp( mPlayer.GetRopeLocatorStart(), mPlayer.GetRopeLocatorEnd() );
    yield return null;

    // メニューを起動.
    mMenu = aUIManager.GetMenu<Menu_ClimbDown>(MENU_NAME_CLIMB_DOWN, true);
    // From here mMenu is set, which lets Update start refreshing the HUD.
    aUIManager.BootMenu( MENU_NAME_CLIMB_DOWN );
    yield return null;

    // カメラの障害物の対処をセット.
    Transform aChestBone = mPlayer.GetAnimator().GetBoneTransform( HumanBodyBones.Chest );
    TransparentViewController aTransparentViewController = mCameraController.GetCamera().GetComponent< TransparentViewController >();
    aTransparentViewController.SetCameraTarget( aChestBone, ST_Unity.GetLayerMask( new object[] { Layer.PLAYER, Layer.GIMMICK, Layer.WALL } ) );

    // 財宝を取得できる場所を取得.
    mTreasureList = new TreasureList();
    mTreasureBoxes = new List< TreasureBox >();
    mTreasureCountMax = 0;
    // Counts only tagged objects that have a TreasureBox; others are skipped.
    GameObject[] aTreasureObjects = GameObject.FindGameObjectsWithTag( "Treasure" );
    for ( int i = 0; i < aTreasureObjects.Length; i ++ ) {
      if ( aTreasureObjects[ i ] != null ) {
        TreasureBox aTreasureBox = aTreasureObjects[ i ].GetComponent< TreasureBox >();
        if ( aTreasureBox != null ) {
          mTreasureCountMax ++;
          mTreasureBoxes.Add( aTreasureBox );
        }
      }
    }
    yield return null;

    // 財宝レーダーの生成.
    if ( mTreasureBoxes.Count > 0 ) {
      // The radar is made only when the map has treasure boxes, using the player's radar range.
      TreasureRader aRader_Resource = aResources.Get< TreasureRader >( "Objects/TreasureRader" );
      mTreasureRader = aSceneManager.Instantiate< TreasureRader >( aRader_Resource );
	  aRader_Resource = null;
      mTreasureRader.SetUp( mTreasureBoxes, mPlayer.transform, aCurrentPlayer.GetTreasureRaderRange() );
    }

    // ゴールエリアを検出.
    mGoalArea = FindObjectOfType( typeof( GoalArea ) ) as GoalArea;

    // ゲージエリアカウント辞書.
    mGaugeAreaCountMap = new GaugeAreaCountMap();

    // ゴールの最大距離.
    mMaxDistance = GetRemainingDistance();

    TutorialManager aTutorial = ST_Singleton<TutorialManager>.GetInstance();

    if ( !aTutorial.IsFinish( TutorialPhase.MAIN1 ) ) {
      // The timer is hidden until tutorial MAIN1 is finished.
      menu.SetTimeDisable( true );
    }else {
      menu.SetTimeDisable( false );
      menu.UpdateTimer( mRemainingTime, mTimeLimit );
    }

    menu.UpdateCoinCounts( mCoinCount );
    menu.UpdateRemainingDistance( GetRemainingDistance(), mMaxDistance );
    menu.UpdateDamage( 1f, true );
    menu.UpdateRopeDamage( 0f, true );
    menu.UpdateWindDirection( Vector3.one, true );
    menu.HealthDamageUI.SetDamageRate( player.GetDamageRate() );
    menu.RopeDamageUI.SetDamageRate( player.GetRopeDamageRate() );

    // データ初期化.
    mSlipCount         = 0;
    // Per-run counters are zeroed here, after the map is built; the gauge counts already start
    // empty in the new map above.
    mAidCount          = 0;
    mCoinCount         = 0;
    mComboCount        = 0;
    mTimeRecord        = 0;
    mIsNewTimeRecord   = false;
    mIsNewRank         = false;
    mIsGoal            = false;
    mComboCountMaximum = 0;
    // ゲームデータの一時保存.
    //  次プレイする用に、ゲームデータを保存.
    ST_Singleton<ST_GameData>.GetInstance().Save();

    yield return null;
    // Forces a collection after loading, with a few frames to spare before the flag clears.
    System.GC.Collect();
    yield return null;
    yield return null;
    yield return null;

    // Only now does IsInPrepareProcess report false.
    mIsInPrepareProcess = false;
  }

  /*! @brief 終了
   */
  IEnumerator TerminateProcess() {
    // Any running recording stops before teardown.
    if (Everyplay.IsRecording()) {
      Everyplay.StopRecording();
    }

    // UI.
    ST_UIManager aUIManager = ST_Singleton< ST_UIManager >.GetInstance();

    // メニューを閉じる.
    yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_RESULT );
    // Each menu that may be open is closed and waited for in turn; the play menu closes last.
    yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_RESULT_FAILED );
    yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_PAUSE );
    yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_CLIMB_DOWN );

    // The camera rig is detached from the follow object before that object is destroyed, since
    // destroying it would take its children with it.
    mCameraController.transform.parent = null;

    // インスタンスの削除.
    ST_Unity.DestroyGameObject< Follow >( ref mFollowObj );
    ST_Unity.DestroyGameObject< JumpController >( ref mJumpController );
    ST_Unity.DestroyGameObject< PlayerController >( ref mPlayer );
    ST_Unity.DestroyGameObject< TreasureRader >( ref mTreasureRader );
    ST_Unity.DestroyGameObject< WindController >( ref mWindController );
    ST_Unity.DestroyGameObject< RubbleController >( ref mRubbleController );
    ST_Unity.DestroyGameObject< ThunderboltController >( ref mThunderboltController );
    ST_Unity.DestroyGameObject< LightningController >( ref mLightningController );
    // The rope's own teardown finishes before its object goes, and the map is released after all
    // controllers.
    yield return mRopeController.Terminate();
    ST_Unity.DestroyGameObject< RopeController >( ref mRopeController );
    yield return MapManager.Release();

    // カメラの位置を戻す.
    mCameraController.MainCamera.parent               = mCameraController.MainCameraParent;
    mCameraController.MainCamera.localPosition        = Vector3.zero;
    mCameraController.MainCamera.localRotation        = Quaternion.identity;

    // The effect component is removed only on maps that added one.
    if ( mCameraEnvironmentEffecter != null ) {
      Destroy( mCameraEnvironmentEffecter );
    }

    // 再利用のないメニューを破棄.
    aUIManager.DestroyUnusedMenus();
    yield return null;
  }

  /*! @brief ステートマシンのセットアップ
   */
  private void SetUpFSM() {
    // Registers the five game states and starts in NONE.
    mFSM = new ST_FSM< GameState, ClimbDownManager >().Initialize( this );
    mFSM.AddState( GameState.NONE,     new GameState_None() );
    mFSM.AddState( GameState.START,    new GameState_Start() );
    mFSM.AddState( GameState.IDLE,     new GameState_Idle() );
    mFSM.AddState( GameState.JUMP,     new GameState_Jump() );
    mFSM.AddState( GameState.ACCIDENT, new GameState_Accident() );
    mFSM.ChangeState( GameState.NONE, false );
  }

  /*! @brief 初期化
   */
  protected override void Initialize () {
    // The flag starts true so IsInPrepareProcess reports true until PrepareProcess finishes.
    mIsInPrepareProcess = true;
  }

  /// <summary>
  /// Named subclasses give the treasure list and the gauge-count map their own types.
  /// </summary>
  [System.Serializable]
  class TreasureList : List< Treasure > {
  }

  [System.Serializable]
  class GaugeAreaCountMap : Dictionary< RingGaugeArea, int > {
  }
}
