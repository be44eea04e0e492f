/*
 * The heads-up menu for the climb-down play screen. Callers push game values through the Update*
 * and alert methods, which forward them to gauge, text and effect widgets. Pausing comes from the
 * Pause button or OnBack. Both pause the manager only while it is playing, and both set
 * mIsPressedInFrame. That flag rejects further button presses until LateUpdate clears it at the
 * end of the frame. Awake and BringIn also reset it. The wind signal and the HP and rope warning
 * effects are created on first use through ST_UIManager and then reused. UpdateStatus, also run by
 * Boot, moves the top anchors down to make room for the ad banner.
 */
using UnityEngine;

public class Menu_ClimbDown : STEZ_Menu
{
	//-----------------------------------------------------
	// Members
	//-----------------------------------------------------
	public Transform[]			AnchorTops;
	public UI_DamageGauge		Damage;
	public UI_DamageGauge		RopeDamage;
	public UI_RingGauge			TimeGauge;
	public UI_RingGauge			SpecialMode;
	public STEZ_String			Timer;
	public STEZ_String			CoinCounts;
	public STEZ_String			Distance;
	public UI_DistanceGauge		DistanceGauge;
	public UI_Combo				ComboCount;
	public UI_SpecialCountLimit	SpecialCountLimit;
	public Transform			WindDirection;
	public UI_JumpLogs			JumpLogsUI;
	public Transform			AnchorTC;
	public Transform			AnchorCC;
	public UI_DamageAlert		DamageAlertLeft;
	public UI_DamageAlert		DamageAlertRight;
	public UI_Damage			RopeDamageUI;
	public UI_Damage			HealthDamageUI;
	public UI_WindArrow			WindArrow;
	public Transform			CoinEffectLocator;
	public Transform			SpecialModeLocator;
	public Transform			Pause;
	/// <summary>
	/// Shown in place of Timer when time is disabled.
	/// </summary>
	public GameObject			TimeDsable;
	public Transform			WarningHPLocator;//!< UI : 警告エフェクトの再生位置
	public Transform			WarningRopeLocator;//!< UI : 警告エフェクトの再生位置
	public Transform			WindAlertLocator;
	/// <summary>
	/// The last remaining time shown, so UpdateTimer skips redrawing when the value is unchanged.
	/// </summary>
	private float				mCurrentTime;

	/// <summary>
	/// True once a pause press has been handled this frame. LateUpdate resets it.
	/// </summary>
	private bool						mIsPressedInFrame		= false;
	private Transform					mUIJumpTimer;
	/// <summary>
	/// Smoothed special-mode gauge value, eased toward each new rate.
	/// </summary>
	private float						mPerfectGauge;
	private Transform					mUIWarningHP;//!< UI : ダメージの警告(再生するだけ)
	private Transform					mUIWarningRope;//!< UI : ロープの警告(再生するだけ)
	private UI_WindSignal				mUIWindSignal;



	//-----------------------------------------------------
	//! @brief	ポーズボタンを押せるかどうか
	//-----------------------------------------------------
	public void	SetPause( bool iIs )
	{
		TutorialManager.SetButtons( Pause, iIs );
	}

	//-----------------------------------------------------
	//! @brief	ロープのウィジェットの位置を取る
	//-----------------------------------------------------
	public Vector3	GetRopeGaugePosition()
	{
		return RopeDamage.transform.position;
	}

	//-----------------------------------------------------
	//! @brief	残り使用回数制限ウィジェットの位置を取る
	//-----------------------------------------------------
	public Vector3	GetSpecialCountLimitPosition()
	{
		return SpecialCountLimit.transform.position;
	}

	//-----------------------------------------------------
	//! @brief	風矢印の位置を取る
	//-----------------------------------------------------
	public Vector3	GetWindArrowPosition()
	{
		return WindArrow.transform.position;
	}


	//-----------------------------------------------------
	// Events
	//-----------------------------------------------------
	//-----------------------------------------------------
	public override bool	OnButtonPressed( STEZ_ButtonAction iButton )
	{
		//!< 遷移中は弾く
		ST_SceneManager					aSceneManager		= ST_Singleton<ST_SceneManager>.GetInstance();
		// A press is rejected during a scene change, after termination, while disabled, after a
		// pause press earlier this frame, or while already paused.
		if ( aSceneManager.IsChangeScene() )
		{
			return false;
		}

		if ( IsTerminate() )
		{
			return false;
		}

		if ( !IsEnable() )
		{
			return false;
		}

		if ( mIsPressedInFrame )
		{
			return false;
		}

		ClimbDownManager	aClimbDown		= ST_Singleton<ClimbDownManager>.GetInstance();
		if ( aClimbDown == null )
		{
			return false;
		}

		if ( aClimbDown.isPause )
		{
			return false;
		}

		// The Pause press is consumed and returns true even when not playing, so it never reaches
		// the base handler.
		if ( iButton.name == "Pause" )
		{
			if ( aClimbDown.isPlaying )
			{
				aClimbDown.Pause();
			}

			mIsPressedInFrame	= true;

			return true;
		}

		return base.OnButtonPressed( iButton );
	}

	//-----------------------------------------------------
	public void	UpdateDamage( float iDamageRate, bool iIsForce )
	{
		Damage.SetValue( iDamageRate, iIsForce );
	}

	//-----------------------------------------------------
	public void	UpdateRopeDamage( float iDamageRate, bool iIsForce )
	{
		// The gauge shows what remains: a damage rate of 0.25 displays 0.75.
		RopeDamage.SetValue( 1.0f - iDamageRate, iIsForce );
	}

	//-----------------------------------------------------
	public void	UpdateTimer( float iRemainingTime, float iTimeLimit )
	{
		// Exact float comparison: any change in the remaining time redraws. With 30 of 60 seconds
		// left, the ring shows 0.5.
		if ( mCurrentTime != iRemainingTime )
		{
			TimeGauge.SetValue( 1.0f - (iRemainingTime / iTimeLimit) );

			Timer.SetString( Game.FormatTimeUnderbar( iRemainingTime ) );

			mCurrentTime = iRemainingTime;
		}
	}

	//-----------------------------------------------------
	public void	SetTimeDisable( bool iDisable )
	{
		Timer.Clear();
		Timer.gameObject.SetActive( !iDisable );
		TimeDsable.SetActive( iDisable );
	}

	//-----------------------------------------------------
	public void UpdateCoinCounts(int iCount)
	{
		// 12345 is shown as "12,345", using the current culture's group separator.
		CoinCounts.SetString( string.Format( "{0:#,0}", iCount ) );
	}

	//-----------------------------------------------------
	public void	UpdateClearCount( int iCount )
	{
	}

	//-----------------------------------------------------
	public void	UpdateSpecialModeGauge( float iRate )
	{
		// Each call covers half of the remaining gap. Moving from 0 toward 1 gives 0.5, 0.75 and
		// then 0.875, so the speed depends on how often this is called.
		mPerfectGauge = Mathf.Lerp ( mPerfectGauge, iRate, 0.5f );
		SpecialMode.SetValue( mPerfectGauge );
	}

	//-----------------------------------------------------
	public void	UpdateSpecialCountLimit( int iCount )
	{
		SpecialCountLimit.UpdateCount( iCount );
	}

	//-----------------------------------------------------
	public void	UpdateRemainingDistance( float iDistance, float iMaxDistance )
	{
		// The distance text is truncated toward zero, so 12.9 shows "12". The gauge shows the
		// remaining fraction.
		Distance.SetString( ( (int)(iDistance) ).ToString() );
		DistanceGauge.SetValue( iDistance / iMaxDistance );
	}

	//-----------------------------------------------------
	public void	UpdateComboCount( int iCount )
	{
		ComboCount.UpdateCombo( iCount );
	}

	//-----------------------------------------------------
	public void	UpdateWindDirection( Vector3 iDirection, bool iIsChange )
	{
		// The squared length is used as the speed. (3, 0, 4) passes 25 to the arrow.
		float	aSpeed		= iDirection.sqrMagnitude;
		if ( aSpeed > 0.0f )
		{
			if ( mUIWindSignal == null )
			{
				ST_UIManager	aUIManager	= ST_Singleton<ST_UIManager>.GetInstance();
				mUIWindSignal				= aUIManager.Create<UI_WindSignal>( "UI_WindSignal", WindAlertLocator );
			}

			Quaternion		aRotation		= Quaternion.LookRotation( iDirection );
			WindDirection.rotation			= aRotation;
			WindDirection.localScale		= Vector3.one;

			// The signal animation starts only when the caller reports a change of direction.
			if ( mUIWindSignal != null	&&	iIsChange )
			{
				mUIWindSignal.StartSignal();
			}
		}
		else
		{
			if ( mUIWindSignal != null )
			{
				if ( mUIWindSignal.IsPlaying() )
				{
					mUIWindSignal.StopSignal();
				}
			}

			// With no wind, the arrow is hidden by scaling it to zero rather than deactivating it.
			WindDirection.localScale		= Vector3.zero;
		}

		WindArrow.SetSpeed( aSpeed );
	}

	//--------------------	ただのUI  ------------------------
	//-----------------------------------------------------
	public void InsertJumpLog(RingGaugeArea iArea)
	{
		JumpLogsUI.Insert(iArea);
	}

	//-----------------------------------------------------
	public void DamageAlert_Once()
	{
		DamageAlertLeft.Once();
		DamageAlertRight.Once();
	}

	//-----------------------------------------------------
	public void DamageAlert_Loop()
	{
		DamageAlertLeft.Loop();
		DamageAlertRight.Loop();
	}

	//-----------------------------------------------------
	public void DamageAlert_Stop()
	{
		DamageAlertLeft.Stop();
		DamageAlertRight.Stop();
	}

	//-----------------------------------------------------
	public void RopeDamage_Idle()
	{
		RopeDamageUI.Idle();
	}

	//-----------------------------------------------------
	public void RopeDamage_Shake()
	{
		// Shaking is skipped while the rope widget is already in its alert state.
		if ( !RopeDamageUI.IsInAlert() )
		{
			RopeDamageUI.Shake();
		}
	}

	//-----------------------------------------------------
	public void HealthDamage_Idle()
	{
		HealthDamageUI.Idle();
	}

	//-----------------------------------------------------
	// ダメージの警告
	//-----------------------------------------------------
	public void	HealthDamage_Warning()
	{
		Damage.Warning ();

		// The effect is created once at its locator and replayed on every warning.
		if (mUIWarningHP == null)
		{
			ST_UIManager	aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			mUIWarningHP = aUIManager.Create<Transform>( "UI_Production_DamageEffectHP", WarningHPLocator );
		}

		mUIWarningHP.GetComponent<Animation>().Play();
	}

	//-----------------------------------------------------
	// ロープの警告
	//-----------------------------------------------------
	public void	RopeDamage_Warning()
	{
		RopeDamage.Warning();

		if (mUIWarningRope == null)
		{
			ST_UIManager	aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
			mUIWarningRope = aUIManager.Create<Transform>( "UI_Production_DamageEffectRope", WarningRopeLocator );
		}

		mUIWarningRope.GetComponent<Animation>().Play();
	}

	//-----------------------------------------------------
	//! @brief	上昇回数制限のタイマーを生成
	//-----------------------------------------------------
	public void	CreateJumpTimer()
	{
		// Any existing timer is removed first, so only one exists at a time. It sits at (100,
		// -130, -3) relative to AnchorTC.
		RemoveJumpTimer();
		ST_UIManager	aUIManager	= ST_Singleton<ST_UIManager>.GetInstance();
		mUIJumpTimer				= aUIManager.Create<Transform>( "UI_Production_TimeLimitJump", AnchorTC );
		mUIJumpTimer.localPosition	= new Vector3( 100, -130, -3 );
	}

	//-----------------------------------------------------
	//! @brief	上昇回数制限のタイマーを削除
	//-----------------------------------------------------
	public void	RemoveJumpTimer()
	{
		if ( mUIJumpTimer != null )
		{
			Destroy( mUIJumpTimer.gameObject );
		}
	}

	//-----------------------------------------------------
	//! @brief	上昇回数制限のタイマーを取得
	//-----------------------------------------------------
	public Transform GetJumpTimer()
	{
		return mUIJumpTimer;
	}

	//-----------------------------------------------------
	public override void	UpdateStatus()
	{
		ST_UIManager.Parameters	aUIParameter	= ST_Singleton<ST_Core>.GetInstance().UIManagerParameters;
		bool					aIsDisableAds	= ST_Singleton<Game>.GetInstance().IsDisableAds();

		// Example: with a base height of 960 and a 100-pixel ad view, the anchors sit at 380. With
		// ads disabled, they sit at 480.
		float					aOffset			= aUIParameter.BasedResolution.y * 0.5f;
								aOffset			-= aIsDisableAds ? 0.0f : aUIParameter.AdViewSize.y;
		foreach( Transform aAnchorTop in AnchorTops )
		{
			Vector3	aPosition	= aAnchorTop.localPosition;
			aPosition.y			= aOffset;
			aAnchorTop.localPosition= aPosition;
		}
	}

	//-----------------------------------------------------
	protected override void			BringIn( GameObject iResumeObject )
	{
		base.BringIn( iResumeObject );

		mIsPressedInFrame		= false;
	}

	//-----------------------------------------------------
	protected override void			OnBack()
	{
		ClimbDownManager			aClimbDown					= ST_Singleton<ClimbDownManager>.GetInstance();
		if ( aClimbDown == null )
		{
			return;
		}
		if ( aClimbDown.isPause )
		{
			return;
		}
		if ( aClimbDown.isPlaying )
		{
			aClimbDown.Pause();
		}

		// Setting the flag makes the rest of this frame's button presses be ignored, the same as a
		// Pause press.
		mIsPressedInFrame		= true;
	}

	//-----------------------------------------------------
	void							LateUpdate()
	{
		mIsPressedInFrame		= false;
	}

	//-----------------------------------------------------
	public override void			Boot( GameObject iResumeObject )
	{
		base.Boot( iResumeObject );
		// The anchors are positioned as soon as the menu boots.
		UpdateStatus();
	}

	//-----------------------------------------------------
	protected override void			Start()
	{
		base.Start();

		UIButton	aButtonScript;

		// The gauge's UIButton is replaced by its UV rectangle applied directly to the gauge. The
		// special gauge starts at 0 and the time gauge at 1.
		aButtonScript = SpecialMode.GetComponent<UIButton>();
		if ( aButtonScript != null )
        {
			Rect	aUVs				= aButtonScript.GetUVs();
			Destroy( aButtonScript );
			SpecialMode.SetUV( aUVs );
			SpecialMode.SetValue( 0.0f );
		}

		aButtonScript = TimeGauge.GetComponent<UIButton>();
		if ( aButtonScript != null )
		{
			Rect	aUVs				= aButtonScript.GetUVs();
			Destroy( aButtonScript );
			TimeGauge.SetUV( aUVs	);
			TimeGauge.SetValue( 1.0f );
		}
	}

	//-----------------------------------------------------
	protected override void	Awake()
	{
		base.Awake();

		mIsPressedInFrame			= false;
	}
}
