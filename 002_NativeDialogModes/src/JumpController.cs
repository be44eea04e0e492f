/*
 * Turns a held touch on the wall into queued jumps. While enabled, Update calls
 * UpdateEntryLandingPoint. After a short hold on the guide over a wall, that method starts the
 * ring gauge and places a landing marker. On release, OnTouchEnded grades the gauge into an area,
 * updates combo, area index and special-mode state, snaps the point to the wall, and enqueues a
 * JumpQueue and a landing point. GetNextJumpQueue hands these out. LateUpdate shows the guide,
 * positions it and resizes it from mAreaIndex and the wall's power-down rate. Awake creates the
 * collections and Start creates the gauge, guide and effects; ResetProcess waits until Start has
 * finished.
 */
using System;
using System.Linq;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JumpController : MonoBehaviour
{
	/// <summary>
	/// True from Awake until the end of Start; ResetProcess waits on it before touching the gauge,
	/// guide or player.
	/// </summary>
	bool mIsInStart;
    bool mIsEnabled;    // ループまたはゲームステートがジャンプの場合

	/// <summary>
	/// Committed jumps in release order, removed only by GetNextJumpQueue or by a reset.
	/// </summary>
	Queue<JumpQueue> mJumpQueues;
	/// <summary>
	/// Every committed landing point since the last reset; the last entry is the origin for the
	/// next touch.
	/// </summary>
	List<Vector3> mLandingPointList;
    /// <summary>
    /// One marker is added per gauge start. A marker is removed when its touch is cancelled, and
    /// all are destroyed on reset.
    /// </summary>
    List<Transform> mLandingMarkers;
	UI_JumpGauge mRingGauge;
	WallCondition mWallCondition;
    Transform mUIFeedback;
	bool mIsSpecialMode;
	Guide_JumpArea mGuideJumpArea;
	/// <summary>
	/// Seconds the current qualifying touch has been held; the gauge starts once this reaches 0.1.
	/// </summary>
	float mTouchTime;
    GameObject mCurrentLandingMarker;

    /// <summary>
    /// Set when the gauge starts and cleared by OnTouchEnded or a reset; while set, Reset is
    /// refused and the guide is hidden.
    /// </summary>
    bool mIsBootGauge;

	/// <summary>
	/// Refilled to mComboEntryTime (3 seconds) on each PERFECT and counted down in Update; reaching
	/// zero clears the combo.
	/// </summary>
	float mComboTimer;				// コンボのタイムアウト時間
	float mComboEntryTime;			// コンボないの時間
	float mSpecialValue;			// スペシャルモードに判定される値
	float mSpecialMax;				// スペシャルモードに判定される最大値
	int mSpecialRemainingCount;		// スペシャルモード残り回数
	Transform mSpecialModeUI;		// スペシャルモードのUI
	int mSpecialModeCount;			// スペシャルモード実施回数
	bool mIsDebugSpecialMode;		// デバッグ中の無限スペシャルモード
	bool mIsInReset;
    
    /// <summary>
    /// Incremented on each PERFECT and zeroed on a failed grade, on a combo timeout and when
    /// special mode ends.
    /// </summary>
    int mComboTableIndex;
    /// <summary>
    /// Gauge drained per second while special mode is off; Awake sets it to 1.
    /// </summary>
    float mSpecialDownPerSocond;

    /// <summary>
    /// Ranges from 0 to 2: +1 on PERFECT, -1 on BAD, reset to 0 on MISS and set to 2 on entering
    /// special mode; it becomes the guide's visible-area index.
    /// </summary>
    int mAreaIndex;

    /// <summary>
    /// Effect roots keyed by grade, built in Start; FeedbackResult plays the matching one.
    /// </summary>
    Dictionary<RingGaugeArea, Transform> mUIJumpResults;
    


    public void SetSpecialValue( float iValue )
    {
        // The value is stored without clamping; only OnTouchEnded clamps it to 0 through
        // mSpecialMax.
        mSpecialValue = iValue;
    }

	/// <summary>
	/// 処理が有効状態かのチェック
	/// </summary>
	public bool IsEnabled()
	{
		return mIsEnabled;
	}

    public bool IsBootGauge()
    {
        return mIsBootGauge;
    }

	/// <summary>
	/// リセット過程か
	/// </summary>
	public bool IsInReset() { return mIsInReset; }


    public int GetJumpQueueCount()
    {
        return mJumpQueues != null ? mJumpQueues.Count : 0;
    }

	/// <summary>
	/// ジャンプパワー入力を受付中かどうか
	/// </summary>
	public bool IsInAccept()
	{
		return mRingGauge != null && mRingGauge.IsPlaying();
	}

    /// <summary>
    /// スペシャルモードの発動ゲージ値を返します
    /// </summary>
    public float GetSpecialModeRate()
    {
        // With mSpecialMax at 100, a value of 25 gives 0.25.
        return mSpecialValue / mSpecialMax;
    }

    /// <summary>
    /// コンボタイムアウトゲージの値を返します
    /// </summary>
    public float GetComboTimeRate()
    {
        // Half of the 3-second window left, 1.5 / 3, gives 0.5; it is 0 when no combo is running.
        return mComboTimer / mComboEntryTime;
    }

	/// <summary>
	/// スペシャルモードかどうか
	/// </summary>
	public bool IsSpecialMode()
	{
		// Stays true while jumps remain, even after the flag has been cleared, and in the frame
		// between the last count reaching zero and Update clearing the flag.
		return mIsSpecialMode || mSpecialRemainingCount > 0;
	}

	/// <summary>
	/// スペシャルモードの残りカウントを返します
	/// </summary>
	public int GetSpecialRemainingCount()
	{
		return mSpecialRemainingCount;
	}

	/// <summary>
	/// スペシャルモードのカウントを返します
	/// </summary>
	public int GetSpecialModeCount()
	{
		return mSpecialModeCount;
	}

	/// <summary>
	/// ゲージ内の有効エリア番号
	/// </summary>
	public int GetAreaIndex()
	{
		return mAreaIndex;
	}
	/// <summary>
	/// ガイドの表示切替
	/// </summary>
	public void SetVisible( bool iVisible )
	{
		// The guide boots only when it is requested and this controller is enabled; otherwise it
		// is terminated if it is running. The IsBoot checks keep the per-frame calls from
		// LateUpdate from toggling it again.
		if ( mGuideJumpArea != null )
		{
			if ( iVisible && mIsEnabled )
			{
				if ( !mGuideJumpArea.IsBoot() )
					mGuideJumpArea.Boot();
			}
			else if ( mGuideJumpArea.IsBoot() )
				mGuideJumpArea.Terminate();
		}
	}




    /// <summary>
    /// 新しいジャンプのキューを取得する(待機中にはfalseが返ってくる)
    /// </summary>
    public bool GetNextJumpQueue( out JumpQueue oQueue )
    {
        var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();
		// The head entry is always dequeued. It counts as usable only if its target lies below the
		// player's current height, so a target at or above the player is dropped and returned with
		// false.
		if (GetJumpQueueCount() > 0)
		{
			oQueue = mJumpQueues.Dequeue();
			return oQueue.GetTargetPoint().y < cdManager.player.transform.position.y;
		}

		oQueue = null;
		return false;
    }


    /// <summary>
    /// 着地点の一覧を返す
    /// </summary>
    public List<Vector3> GetLandingPointList()
    {
        // Returns the live list, so callers see later additions and the Clear done by a reset.
        return mLandingPointList;
    }

    /// <summary>
    /// 最新の着地点を返す
    /// </summary>
    public Vector3 GetLatestLandingPoint()
    {
        var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();
        var player = cdManager.player;

		// The last landing point is the origin only while a jump is still pending, queued or held
		// by the player, and it lies below the player. For example, with the player at y 10, a
		// point at y 8 is returned, while a point at y 12 yields the player's position.
		if (mJumpQueues != null && mLandingPointList.Count > 0)
		{
			if (mJumpQueues.Count > 0 || player.GetJumpQueue() != null)
			{
				var latestLandingPoint = mLandingPointList[mLandingPointList.Count - 1];
				return latestLandingPoint.y < player.transform.position.y ? latestLandingPoint : player.transform.position;
			}
		}
        return player.transform.position;
    }

    /// <summary>
    /// 処理の有効・無効を設定する
    /// </summary>
    public void SetEnabled( bool iIs )
    {
        mIsEnabled = iIs;
        // Disabling hides the gauge and guide at once; enabling shows nothing until LateUpdate
        // calls SetVisible.
        if ( !mIsEnabled )
        {
            if ( mRingGauge != null ) mRingGauge.Vanish();
            if ( mGuideJumpArea != null ) mGuideJumpArea.Terminate();
        }
    }

	/// <summary>
	/// デバッグ中のスペシャルモードを設定する
	/// </summary>
	public void SetDebugPerfectMode( bool iIs )
	{
		mIsDebugSpecialMode = iIs;
	}

	/// <summary>
	/// デバッグ中のスペシャルモード状態かどうか
	/// </summary>
	public bool IsDebugPerfectMode()
	{
		return mIsDebugSpecialMode;
	}

	/// <summary>
	/// ゲーム状態を初期化する
	/// </summary>
	public void Reset()
	{
		// リセット実行中であれば無視する
        if (mIsInReset) return;

        // ゲージ描画中は無視する
        if (mIsBootGauge) return;

		// The reset runs as a coroutine over several frames; mIsInReset blocks input and a second
		// Reset until it finishes.
		StartCoroutine( ResetProcess() );
	}

	/// <summary>
	/// リセット実行中
	/// </summary>
	IEnumerator ResetProcess()
	{
        mIsInReset = true;

        mIsBootGauge = false;
		// When Start has already run, everything from earlier jumps is cleared and one frame
		// passes before the waits below.
		if ( !mIsInStart )
		{
			mRingGauge.Vanish();
			SetVisible( false );

			mJumpQueues.Clear();

			mLandingPointList.Clear();
			for( int i=0 ; i < mLandingMarkers.Count ; ++i )
			{
				if ( mLandingMarkers[i] != null )
					Destroy( mLandingMarkers[i].gameObject );
			}
			mLandingMarkers.Clear();

			yield return null;
		}

		// If Start has not run yet there is nothing to clear, so the reset only waits for it.
		while ( mIsInStart )
			yield return null;

		var cdmanager = ST_Singleton<ClimbDownManager>.GetInstance();
		var player = cdmanager.player;

		// The guide needs a player to size from, so the reset waits until one exists and its
		// knockback has ended.
		while ( player == null )
		{
			yield return null;
			player = cdmanager.player;
		}
		while( player.IsKnockbacking() )
			yield return null;

		var _input = ST_Singleton<ST_InputManager>.GetInstance();
		ST_InputManager.Touch touch = default( ST_InputManager.Touch );
		// Waiting for every touch to lift keeps a finger left on the screen from starting a new
		// gauge immediately.
		while ( _input.GetTouch( out touch ) )
		{
			// 触ってるあいだは待機
			yield return null;
		}

        // The guide areas are resized for this player before the guide is shown again.
        mGuideJumpArea.SetUp( player );
		SetVisible( true );

        mIsInReset = false;
	}

	/// <summary>
	/// ジャンプ結果を表示する
	/// </summary>
	/// <param name="iResult"></param>
	void FeedbackResult( RingGaugeArea iResult )
	{
		// Grades without an effect root are ignored. Each Animation under the root is played; each
		// ParticleSystem is stopped and then played, so a system that is already running starts
		// over.
		if ( mUIJumpResults.ContainsKey( iResult ) )
		{
			mUIFeedback = mUIJumpResults[ iResult ];

            var anims = mUIFeedback.gameObject.GetComponentsInChildren<Animation>();
            foreach ( var anim in anims )
                anim.Play();

			var effects = mUIFeedback.gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach ( var effect in effects )
			{
				effect.Stop();
				effect.Play();
			}
		}
	}

    /// <summary>
    /// 着地地点の終端を判定する
    /// </summary>
    bool IsInJumpArea( Vector3 iTouchPoint, out Vector3 oMarkPoint )
    {
        oMarkPoint = Vector3.zero;

        var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();
        var cam = cdManager.cameraController.GetCamera();
        // The ray goes from the camera through the touch point and collects every WALL or GUIDE
        // collider along it. At least two hits are needed, because one wall hit and one guide hit
        // are both required.
        Ray touchRay = cam.ScreenPointToRay( iTouchPoint );

		LayerMask mask = ST_Unity.GetLayerMask( Layer.WALL, Layer.GUIDE );
        RaycastHit[] hits = Physics.RaycastAll( touchRay, float.PositiveInfinity, mask );

        if ( hits != null && hits.Length >= 2 )
        {
            bool isWall = false;
            bool isGuide = false;
            oMarkPoint = Vector3.zero;
            foreach ( var hit in hits )
            {
                GameObject obj = hit.collider.gameObject;
                if ( obj.layer == (int)Layer.WALL ) // 壁
                {
                    if ( !isWall )
                    {
                        isWall = true;
                        oMarkPoint = hit.point;
                    }
                    else
                    {
                        // Among several wall hits, the one with the smallest z becomes the mark
                        // point.
                        if ( hit.point.z < oMarkPoint.z )
                            oMarkPoint = hit.point;
                    }
                }
                else if ( obj.tag == "JumpArea" ) // ガイド
                {
                    isGuide = true;
                }
            }

            var lastPoint = GetLatestLandingPoint();
            if ( !isWall || !isGuide )
            {
                return false;
            }
            // The mark must sit at least 0.5 below the latest landing point. With a last point at
            // y 10, a wall hit at y 9.6 is rejected (9.5 <= 9.6) and one at y 9.4 is accepted.
            if ( lastPoint.y - 0.5f <= oMarkPoint.y )
            {
                return false;
            }
            return true;
        }
        return false;
    }


    /// <summary>
    /// 着地地点の決定
    /// </summary>
    public void UpdateEntryLandingPoint()
    {
        ST_UIManager uiManager = ST_Singleton<ST_UIManager>.GetInstance();
        ClimbDownManager cdManager = ST_Singleton<ClimbDownManager>.GetInstance();

        // リセット中
        if ( mIsInReset )
        {
            mTouchTime = 0f;
            return;
        }

        var input = ST_Singleton<ST_InputManager>.GetInstance();
        ST_InputManager.Touch touch = default( ST_InputManager.Touch );
        if ( input.GetTouch( out touch ) )
        {
            // A touch over UI, or any touch count other than one, restarts the hold.
            if ( uiManager.IsBetween( touch.Position ) )
            {
                mTouchTime = 0f;
                return;
            }
			if ( input.GetTouchCount() != 1 )
			{
				mTouchTime = 0f;
				return;
			}
                
            // This branch runs only before the gauge has started and handles a new touch.
            if ( !mIsBootGauge )
            {
                // Outside special mode, a new gauge may start only while the previous one is idle.
                if ( !mIsSpecialMode && !mRingGauge.IsIdle() )
                    return;

                ///////////// 以降新規タッチの処理 /////////////

                // 壁条件を取得する
                var pointLatest = GetLatestLandingPoint();
                // The wall under the latest landing point must have a WallCondition that carries a
                // ring gauge; that condition is kept for OnTouchEnded.
                mWallCondition = cdManager.LoadWallCondition( pointLatest );
                if ( mWallCondition == null )
                    return;

                // リングゲージを持っているか
                if ( mWallCondition.GetRingGauge() == null )
                    return;

                Vector3 jumpAreaMarkPoint = Vector3.zero;

                // ジャンプ入力エリアかどうか
                if ( !IsInJumpArea( (Vector3)touch.Position, out jumpAreaMarkPoint ) )
                    return;

                // 一定時間以上押さえてたらゲージの描画ON
                mTouchTime += ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
                // With a 0.1-second threshold at 60 fps, the gauge starts after about six or seven
                // qualifying frames.
                if ( !mIsBootGauge && mTouchTime < 0.1f )
                    return;

                mIsBootGauge = true;


                // ゲージの描画開始
                float powerDown = 1f;
                RingGauge ringGauge = mWallCondition.GetRingGauge();
                // In special mode the point is only marked and the timed gauge is not run, because
                // the grade is forced to PERFECT on release.
                if ( mIsSpecialMode )
                    mRingGauge.MarkOn( jumpAreaMarkPoint );
                else
                    mRingGauge.Play( jumpAreaMarkPoint, ringGauge, powerDown );

                // An existing current marker is destroyed first, so at most one current marker
                // exists.
                if ( mCurrentLandingMarker != null )
                    Destroy( mCurrentLandingMarker );
                mCurrentLandingMarker = CreateMarker( jumpAreaMarkPoint );
                mLandingMarkers.Add( mCurrentLandingMarker.transform );
            }
            else
            {
                ///////////// 以降継続中のタッチの処理 /////////////
                if ( mIsBootGauge && touch.Phase == TouchPhase.Ended )
                {
                    OnTouchEnded();
                }
            }
        }
        else
        {
            // No touch at all also ends a running gauge, so a release that was never reported as
            // Ended still reaches OnTouchEnded.
            mTouchTime = 0f;
            if ( mIsBootGauge )
            {
                OnTouchEnded();
            }
        }
    }


    /// <summary>
    /// ゲージのタッチ開放時の処理
    /// </summary>
    void OnTouchEnded()
    {
        var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();
        var player = cdManager.player;

        mTouchTime = 0f;
        mIsBootGauge = false;

        // The jump is cancelled when the gauge stopped outside special mode or the player hides
        // the jump area. Then the pending marker and wall condition are dropped and nothing is
        // enqueued.
        if ( ( !mIsSpecialMode && !mRingGauge.IsPlaying() ) || player.IsHideJumpArea() )
        {
            mWallCondition = null;
            if ( mCurrentLandingMarker != null )
            {
                mLandingMarkers.Remove( mCurrentLandingMarker.transform );
                Destroy( mCurrentLandingMarker );
                mCurrentLandingMarker = null;
            }
            mRingGauge.Vanish();
        }
        else
        {
            // ゲージの角度を使用してジャンプ力を決定する
            float ringScale = mRingGauge.GetRingScale();

			mRingGauge.Vanish();

			// 着地マーカー
			Vector3 markerPoint = mLandingMarkers[mLandingMarkers.Count - 1].position;

			// 着地判定
            RingGauge ringGauge = mWallCondition.GetRingGauge();
            // The ring scale picks a grade area from the wall's ring gauge; special mode replaces
            // it with the PERFECT area.
            RingGauge.Area area = ringGauge.GetArea( ringScale );

			if ( mIsSpecialMode )
				area = ringGauge.GetArea( RingGaugeArea.PERFECT );

            int combo = 0;
            if ( area != null )
            {
                if ( area.Type == RingGaugeArea.PERFECT )
                {
                    // AreaIndex(Range)を増加
                    mAreaIndex = Mathf.Min( mAreaIndex + 1, 2 );

                    // 残りカウントを減少
                    if ( mIsSpecialMode && mSpecialRemainingCount > 0 )
                        --mSpecialRemainingCount;

                    // コンボ増加
                    cdManager.AddComboCount( 1 );

                    // タイムアウト時間を再設定
                    mComboTimer = mComboEntryTime;
                    ++mComboTableIndex;

                    // コンボ数を取得
                    combo = cdManager.GetComboCount();

                    // 成功時演出
                    cdManager.player.Perfect();

                    // スペシャルモード中でない
                    if ( !mIsSpecialMode )
                    {
                        // スペシャルゲージを増やす
                        Combo comboData = ST_Singleton<ComboTable>.GetInstance().GetCombo( combo );
                        // The gain for the new combo count is clamped at the maximum; for example,
                        // 90 + 15 gives 100.
                        mSpecialValue = Mathf.Clamp( mSpecialValue + comboData.SpecialValue, 0f, mSpecialMax );

                        // デバックスペシャルモード中
                        if ( mIsDebugSpecialMode )
                            mSpecialValue = mSpecialMax;

                        // チュートリアルが終わっていたら
                        if ( ST_Singleton<TutorialManager>.GetInstance().IsFinish( TutorialPhase.MAIN1 ) )
                            mIsSpecialMode = ( mSpecialValue >= mSpecialMax || mSpecialRemainingCount > 0 );

                        // スペシャルモードに入った
                        if ( mIsSpecialMode )
                        {
                            // AreaIndexを全開に
                            mAreaIndex = 2;

                            // Tips
							ST_Singleton<TutorialManager>.GetInstance().BootTutorial( TutorialPhase.FEVER );

                            // スペシャルモード回数
                            var myPlayer = ST_Singleton<Players>.GetInstance().GetCurrent();
                            // On entry, the number of special jumps comes from the current
                            // player's limit and the gauge empties.
                            mSpecialRemainingCount = myPlayer.SpecialModeCountLimit;
                            mSpecialValue = 0f;

							ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.BEGIN_PERFECT );

							// スペシャルモードに入った回数
							++mSpecialModeCount;
                        }
                        else
                            ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.RING_PARFECT );
                    }
					else
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.RING_PARFECT );
                }
                else // 失敗時
                {
                    // コンボ途切れ
                    mComboTimer = 0f;
					cdManager.SetComboCount( 0 );
                    mComboTableIndex = 0;

                    // エリア外成功時，誤差の範囲を増す
                    var offset = new Vector3(
                        UnityEngine.Random.Range( -area.MissWidth, area.MissWidth ),
                        UnityEngine.Random.Range( -area.MissHeight, 0f ),
                        0f
                    );
                    markerPoint += offset;

					if ( area.Type == RingGaugeArea.GOOD )
					{
						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.RING_GOOD );
					}
					else if ( area.Type == RingGaugeArea.BAD )
					{
						// AreaIndexを減少
						mAreaIndex = Mathf.Max( mAreaIndex - 1, 0 );

						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.RING_BAD );
					}
					else if ( area.Type == RingGaugeArea.MISS )
					{
						// AreaIndexを初期化
						mAreaIndex = 0;

                        cdManager.player.Miss();

						ST_Singleton<ST_SoundManager>.GetInstance().PlaySE( SE.RING_MISS );
					}
                }
                // Every graded jump is logged and counted by its grade, and its result effect is
                // played.
                cdManager.menu.InsertJumpLog( area.Type );
                cdManager.AddGaugeAreaCount( area.Type );

                // 結果表示処理
                FeedbackResult( area.Type );
            }

			// 地形取得
			Ray landingPointRay = new Ray( markerPoint + Vector3.back * 100f, Vector3.forward );
			RaycastHit landingPointHitInfo;

			LayerMask Mask = ST_Unity.GetLayerMask(  Layer.WALL );

			if ( Physics.Raycast( landingPointRay, out landingPointHitInfo, float.PositiveInfinity, Mask ) ) {
				// 着地点を壁の表面に合わせる
				markerPoint = landingPointHitInfo.point;
			}

            // The combo is 0 unless the grade was PERFECT. A null area is recorded with quality
            // MISS.
            mJumpQueues.Enqueue( new JumpQueue( markerPoint, combo,
                mIsSpecialMode, area != null ? area.Type : RingGaugeArea.MISS ) );
            mLandingPointList.Add( markerPoint );

            // The marker stays in mLandingMarkers for cleanup on reset; only the current reference
            // and wall condition are cleared.
            mCurrentLandingMarker = null;
            mWallCondition = null;
        }
    }


	/// <summary>
	/// コンボのリセット
	/// </summary>
	void ComboReset()
	{
		// Clears the combo count and timer; mComboTableIndex is left as it is.
		ClimbDownManager cdManager = ST_Singleton<ClimbDownManager>.GetInstance();

		cdManager.SetComboCount( 0 );
		mComboTimer = 0f;
	}


    /// <summary>
    /// マーカーを生成する
    /// </summary>
    GameObject CreateMarker( Vector3 iPosition )
    {
        var resources = ST_Singleton<ST_Resources>.GetInstance();
        var sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

        // A LandingMarker prefab is loaded from resources and instantiated at the point with no
        // rotation.
        var res = resources.Get<Transform>( "Objects/LandingMarker" );
        var trans = sceneManager.Instantiate<Transform>( res, iPosition, Quaternion.identity );

        // リソースを明示的に解放する
        res = null;

        return trans.gameObject;
    }


    /// <summary>
    /// 壁条件を読み込む
    /// </summary>
    WallCondition LoadWallCondition( Vector3 iPosition )
    {
        // Casts along +z from 100 units behind the point and returns the WallCondition on the
        // first WALL hit. It returns null when nothing is hit or the hit object lacks the
        // component.
        var offset = -Vector3.forward * 100f;
        Vector3 start = iPosition + offset;
        LayerMask mask = ST_Unity.GetLayerMask( Layer.WALL );
        Ray ray = new Ray( start, Vector3.forward );

		RaycastHit info;
		if ( Physics.Raycast( ray, out info, float.PositiveInfinity, mask ) )
			return info.transform.GetComponent<WallCondition>();

        return null;
    }

    float GetPowerDownRate( Wall iWall )
    {
        // Gives 1 minus the wall's rate, clamped to 0 through 1, with 1 for no wall or a zero
        // rate. For example, 0.2 gives 0.8 and 1.5 gives 0. LateUpdate uses it as the guide's
        // scale factor.
        float powerDown = 1f;
        if ( iWall != null )
        {
            powerDown = iWall.PowerDownRate != 0 ? 1f - iWall.PowerDownRate : 1f;
            powerDown = Mathf.Clamp01( powerDown );
        }
        return powerDown;
    }


    void Update()
    {
		var sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
        var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// 現在シーンの遷移状態であれば更新してはダメ
		if ( sceneManager.IsChangeScene() ) return;

        // ポーズ中は処理を中断
        if ( cdManager.isPause )
            return;

        // 無効状態
        if ( !mIsEnabled )
            return;
        // The gauge exists only after Start, so no input is handled before then.
        if ( mRingGauge == null )
            return;

        // 着地点
        UpdateEntryLandingPoint();
        

        // プレイ中でなければ以降は処理しない
        if ( !cdManager.isPlaying )
            return;

        // スペシャルモードの更新
        if ( !mIsSpecialMode && mSpecialRemainingCount <= 0 )
        {
            // スペシャルモードUIの削除
            if ( mSpecialModeUI != null )
                Destroy( mSpecialModeUI.gameObject );

            // コンボ実施してなければゲージ下げ
            if ( mSpecialValue > 0 ) 
                mSpecialValue -= mSpecialDownPerSocond * ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
        }
        else
        {
            // The fever UI is created once per special period. A short burst effect is moved to z
            // -30 and destroyed after 2 seconds; the lasting UI is placed under the menu's
            // special-mode locator.
            if ( mSpecialModeUI == null )
            {
                var outAuraTrans = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_FeverModeEffect" );
                var effectPos = outAuraTrans.position;
                effectPos.z = -30f;
                outAuraTrans.position = effectPos;
                Destroy( outAuraTrans.gameObject, 2f );

                mSpecialModeUI = ST_Singleton<ST_UIManager>.GetInstance().Create<Transform>( "UI_Production_FeverMode", cdManager.menu.SpecialModeLocator );
            }

            // Special mode ends once its jumps are used up; the UI is destroyed on the next frame
            // by the branch above.
            if ( mSpecialRemainingCount <= 0f )
            {
                mIsSpecialMode = false;
                mComboTableIndex = 0;
            }
        }

        // コンボがタイムアウトした
        if ( mComboTimer > 0f )
        {
            mComboTimer -= ST_Singleton<ST_Time>.GetInstance().GetDeltaTime();
            if ( mComboTimer <= 0f )
            {
                mComboTimer = 0f;
                mComboTableIndex = 0;
				cdManager.SetComboCount( 0 );
            }
        }
    }

	void LateUpdate()
	{
        var sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		var cdManager = ST_Singleton<ClimbDownManager>.GetInstance();

		// 現在シーンの遷移状態であれば更新してはダメ
		if ( sceneManager.IsChangeScene() ) return;

        // ポーズ中は処理を中断
		if ( cdManager.isPause )
			return;

		// The guide is shown only in the JUMP state, when the player does not hide it, while no
		// gauge is running and no reset is in progress.
		SetVisible( cdManager.IsGameState( GameState.JUMP ) && !cdManager.player.IsHideJumpArea() && !mIsBootGauge && !mIsInReset ); // ガイドの表示切替


		// 描画中じゃない
		if ( !mIsBootGauge )
			mRingGauge.Vanish();

        // 無効状態
        if ( !mIsEnabled )
            return;

        // ガイドの有効範囲描画
        if ( mGuideJumpArea != null )
        {
            // 行き先に壁がある場合は攻略ガイド更新
            var pointLatest = GetLatestLandingPoint();
            var wc = cdManager.LoadWallCondition( pointLatest );

			mGuideJumpArea.UpdatePosition( pointLatest );
			if ( wc != null ) {
				mGuideJumpArea.UpdateAreaSize( mAreaIndex, GetPowerDownRate( wc.GetWall() ) );
			}
        }
	}

	void OnDestroy()
	{
		// Destroys the gauge object created in Start.
		if ( mRingGauge )
			Destroy( mRingGauge.gameObject );
	}

	void Start()
	{
		var resources = ST_Singleton<ST_Resources>.GetInstance();
		var sceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		var uiManager = ST_Singleton<ST_UIManager>.GetInstance();

		// リングゲージ
		mRingGauge = uiManager.Create<UI_JumpGauge>( "UI_JumpGauge" );

        // ジャンプガイド
        var guideRes = resources.Get<Guide_JumpArea>( "Objects/Guide_JumpArea" );
        mGuideJumpArea = sceneManager.Instantiate<Guide_JumpArea>( guideRes, Vector3.zero, Quaternion.identity );
        guideRes = null;

        // ジャンプ結果エフェクトの表示
        mUIFeedback = uiManager.Create<Transform>( "UI_Production_JumpPerfect" );
        mUIFeedback.transform.parent = mRingGauge.EffectLocator;
        mUIFeedback.transform.localPosition = Vector3.zero;

        // The particles are stopped at creation, so they play only through FeedbackResult.
        // Dictionary.Add throws on a repeated key, so this setup can run only once per instance.
        var effects = mUIFeedback.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach ( var effect in effects )
            effect.Stop();
        mUIJumpResults.Add( RingGaugeArea.PERFECT, mUIFeedback );


        mUIFeedback = uiManager.Create<Transform>( "UI_Production_JumpGood" );
        mUIFeedback.transform.parent = mRingGauge.EffectLocator;
        mUIFeedback.transform.localPosition = Vector3.zero;

        effects = mUIFeedback.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach ( var effect in effects )
            effect.Stop();
        mUIJumpResults.Add( RingGaugeArea.GOOD, mUIFeedback );


        mUIFeedback = uiManager.Create<Transform>( "UI_Production_JumpBad" );
        mUIFeedback.transform.parent = mRingGauge.EffectLocator;
        mUIFeedback.transform.localPosition = Vector3.zero;

        effects = mUIFeedback.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach ( var effect in effects )
            effect.Stop();
		mUIJumpResults.Add( RingGaugeArea.BAD, mUIFeedback );


        mUIFeedback = uiManager.Create<Transform>( "UI_Production_JumpMiss" );
        mUIFeedback.transform.parent = mRingGauge.EffectLocator;
        mUIFeedback.transform.localPosition = Vector3.zero;

        effects = mUIFeedback.gameObject.GetComponentsInChildren<ParticleSystem>();
        foreach ( var effect in effects )
            effect.Stop();
		mUIJumpResults.Add( RingGaugeArea.MISS, mUIFeedback );

		// 起動中終了
		mIsInStart = false;
	}

	void Awake()
	{
		// Awake sets up the defaults: a 3-second combo window, a special maximum of 100 and a
		// drain of 1 per second. Processing stays disabled until SetEnabled(true).
		mIsInStart = true;
        mIsEnabled = false;
		mJumpQueues = new Queue<JumpQueue>();
		mLandingPointList = new List<Vector3>();
        mLandingMarkers = new List<Transform>();

		mComboEntryTime = 3f;
		mSpecialMax = 100f;

		mSpecialModeCount = 0;
		mIsDebugSpecialMode = false;
        mSpecialDownPerSocond = 1f;

		mIsSpecialMode = false;
		mTouchTime = 0f;
        mIsBootGauge = false;
		mComboTimer = 0f;
        mSpecialValue = 0f;

		mAreaIndex = 0;

		mUIJumpResults = new Dictionary<RingGaugeArea, Transform>();
	}
}


/// <summary>
/// 飛んだ情報
/// </summary>
public class JumpQueue
{
    /// <summary>
    /// Landing point after the miss spread and wall snapping, as computed in OnTouchEnded.
    /// </summary>
    Vector3 mTargetPoint;
	int mCombo;
	bool mIsSpecial;
	/// <summary>
	/// Starts false and changes only through SetDone.
	/// </summary>
	bool mIsDone;
	RingGaugeArea mJumpQuality;

    /// <summary>
    /// ジャンプ情報を生成する
    /// </summary>
    public JumpQueue( Vector3 iTargetPoint, int iCombo, bool iIsSpecial, RingGaugeArea iQuality )
    {
        mTargetPoint = iTargetPoint;
		mCombo = iCombo;
		mIsSpecial = iIsSpecial;
		mJumpQuality = iQuality;

		mIsDone = false;
    }

	/// <summary>
	/// ジャンプ予定地点を返す
	/// </summary>
	public Vector3 GetTargetPoint()
	{
		return mTargetPoint;
	}

	/// <summary>
	/// コンボ数を返す
	/// </summary>
	public int GetCombo()
	{
		return mCombo;
	}

	/// <summary>
	/// スペシャルモード時のジャンプかどうか
	/// </summary>
	public bool IsSpecial()
	{
		return mIsSpecial;
	}

	/// <summary>
	/// ジャンプ精度を返す
	/// </summary>
	public RingGaugeArea GetQuality()
	{
		return mJumpQuality;
	}

	/// <summary>
	/// 着地終了通知
	/// </summary>
	public void SetDone( bool iIsDone )
	{
		mIsDone = iIsDone;
	}

	/// <summary>
	/// 着地終了過程
	/// </summary>
    public bool IsDone()
    {
		return mIsDone;
    }
}



/// <summary>
/// A component type that declares no members.
/// </summary>
public class LandingMarkers : MonoBehaviour
{
}
