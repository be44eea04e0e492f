/*
 * A stage selection card that shows a stage's title, lock state, stars, best time and rank, and on
 * request loads server statistics. SetUp stores the stage and calls UpdateStatus, which picks the
 * locked or unlocked layout. SetUpdateStageInfo raises a flag that the next Update turns into the
 * StartGetStageInfo coroutine. The coroutine waits half a second, sends the request, animates a
 * connecting label while it waits, then fills the three value texts. OnDisable stops the coroutine
 * and cancels a request that is still running.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class UI_Stage : STEZ_ButtonGroupButton
{
	public Transform	TitleLocator		= null;		//ステージタイトル
	public Transform	RankLocator			= null;		//ランクアップ時に出すランク表示
	public STEZ_String	BestTime			= null;		//ベストタイム
	public STEZ_String	CurrentStars		= null;		//現在の合計スター
	public STEZ_String	MaxStars			= null;		//攻略可能なステージmissionの数
	public STEZ_String	UnlockCondition		= null;		//解放までに必要なスターの数
	public SpriteText	Message				= null;		//メッセージ
	public GameObject	LockedGroup			= null;		//ロック未解除グループ
	public GameObject	UnlockedGroup		= null;		//ロック解除時のグループ

	public SpriteText	Value_001;
	public SpriteText	Value_002;
	public SpriteText	Value_003;

	public Transform	Challenger;
	public Vector3		Challenger_LockPosition;
	public Vector3		Challenger_UnlockedPosition;

	private	GameObject			mTitle					= null;			//ステージタイトル
	private	ServerAPIs.GetStageInfo			mGetStageInfo		= null;
	/// <summary>
	/// Set by SetUpdateStageInfo and consumed by Update, so the coroutine only starts from the
	/// frame loop while the object is active.
	/// </summary>
	private	bool						mIsUpdateStageInfo	= false;

	public void SetUp( Stage iStage )
	{
		SetUp();
		SetParameter(iStage);
		UpdateStatus();
	}

	void OnDisable()
	{
		mIsUpdateStageInfo = false;

		// Update starts the coroutine by name, so it can be stopped by name here.
		StopCoroutine("StartGetStageInfo");

		if( mGetStageInfo != null && mGetStageInfo.IsDone() == false )
		{
			mGetStageInfo.Cancel();
			mGetStageInfo = null;
		}
	}

	public void SetUpdateStageInfo( bool iIs )
	{
		// Ignores the call while a request object exists.
		if( mGetStageInfo != null ) { return; }

		mIsUpdateStageInfo = true;
	}

	IEnumerator StartGetStageInfo()
	{
		Value_001.Text = "-----";
		Value_002.Text = "-----";
		Value_003.Text = "-----";

		Game aGame = ST_Singleton<Game>.GetInstance();
		// With an empty or "0" UUID no request is made, and the dashes stay.
		if( aGame.GetUUID() == "0" || string.IsNullOrEmpty( aGame.GetUUID() ) ) { yield break; }
		if( mGetStageInfo != null )
		{
			if( mGetStageInfo.IsCancel() || mGetStageInfo.IsError() ) { yield break; }
		}

		// If the card is disabled during this delay, OnDisable stops the coroutine before any
		// request is sent.
		yield return new WaitForSeconds(0.5f);

		Stage aStage = GetParameter<Stage>();
		if( aStage != null )
		{
			mGetStageInfo = new ServerAPIs.GetStageInfo( aGame.GetUUID(), aGame.GetAccessToken(), aStage.ID );
			ServerManager aServerManager = ST_Singleton<ServerManager>.GetInstance();
			aServerManager.Request( mGetStageInfo );

			//通信中
			{
				float time = ST_Singleton<ST_Time>.GetInstance().GetTime();

				// Counts 1, 2, 3, 0 once per second, giving "Connecting" followed by 1, 2, 3, then
				// 0 dots.
				int aCount = 0;
				while( mGetStageInfo.IsDone() == false )
				{
					if( mGetStageInfo.IsCancel() || mGetStageInfo.IsError() ) { yield break; }

					float	aDeltaTime	= ST_Singleton<ST_Time>.GetInstance().GetTime() - time;
					if( aDeltaTime >= 1.0f )
					{
						time = ST_Singleton<ST_Time>.GetInstance().GetTime();

						++aCount;
						if( aCount > 3 ) { aCount = 0; }

						string aString = "Connecting";
						int aIndex = 0;
						while( aIndex < aCount )
						{
							aString += ".";
							++aIndex;
						}

						Value_001.Text = aString;
						Value_002.Text = aString;
						Value_003.Text = aString;
					}

					yield return null;
				}
			}

			StageInfo aInfo = mGetStageInfo.GetInfo();
			if( aInfo != null )
			{
				// Attempts are world successes plus world failures; for example 30 and 10 give 40
				// attempts and a rate of 75.0%.
				int aChallengeCount	= aInfo.WorldSucceedCount + aInfo.WorldFailureCount;
				int aSucceedCount	= aInfo.WorldSucceedCount;
				// The #,0 format adds group separators; for example 12345 becomes 12,345 in a
				// culture that uses commas.
				Value_001.Text = string.Format("{0:#,0}", aChallengeCount);
				Value_002.Text = string.Format("{0:#,0}", aSucceedCount);
				float aSurvivalRate = 0.0f;
				if( aChallengeCount > 0 || aSucceedCount > 0 )
				{
					aSurvivalRate = (float)aSucceedCount / (float)aChallengeCount;
					aSurvivalRate *= 100.0f;
				}
				Value_003.Text = string.Format("{0:0.0}%", aSurvivalRate);
			}
		}

		// Only normal completion reaches this line; the yield break exits leave mGetStageInfo set.
		mGetStageInfo = null;
	}

	public void UpdateStatus()
	{
		Stage aStage = GetParameter<Stage>();
		// With no stage, the texts and both groups are cleared and nothing else is drawn.
		if( aStage == null ) {
			BestTime.SetString( string.Empty );
			Message.Text = string.Empty;
			LockedGroup.SetActive( false );
			UnlockedGroup.SetActive( false );
			UnlockCondition.SetString( string.Empty );
			return;
		}

		LockedGroup.SetActive( aStage.IsUnlocked() == false );
		UnlockedGroup.SetActive( aStage.IsUnlocked() == true );
		// Shows ~ followed by the two-digit mission count; for example 5 missions gives ~05.
		MaxStars.SetString( "~" + string.Format("{0:00}", aStage.Missions.Length) );
		// Uses a different number resource once at least one mission is cleared.
		CurrentStars.ResourcePath = aStage.GetClearMissionCount() > 0 ? "Number002" : "Number004";
		CurrentStars.SetString( string.Format("{0:00}", aStage.GetClearMissionCount()) );

		//ステージタイトル
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		// The title is created only while mTitle is null, so later calls keep the first title.
		if( mTitle == null )
		{
			// For example, stage ID 3 loads StageTitles/StageTitle_003.
			string aPath = string.Format("StageTitles/StageTitle_{0:000}", aStage.GetID() );
			Transform aTitle = aUIManager.Create<Transform>( aPath, TitleLocator );
			if( aTitle != null ) { mTitle = aTitle.gameObject; }
		}

		//ステージ解除している時
		if( aStage.IsUnlocked() ) {
			string	aRank = ST_Singleton<Stages>.GetInstance().GetRankString( aStage.GetBestScoreRank() );
			if( aRank != string.Empty ) {
				// The effect name is UI_Production_Rank plus the rank string; an empty string
				// creates no effect.
				aUIManager.Create<Transform>( "UI_Production_Rank" + aRank, RankLocator );
			}

			BestTime.SetString( aStage.IsUnlocked() ? Game.FormatTimeUnderbar( aStage.GetBestTime() ) : string.Empty );
			Message.Text = string.Empty;
		}
		else {
			//ロック
			string aLockMessage = ST_Singleton<ST_GameStrings>.GetInstance().GetString( "Stage_Unlock_Condition", new System.Object[]{aStage.StarCount} );
			Message.Text = aLockMessage;
			UnlockCondition.SetString( aStage.StarCount.ToString() );
		}

		Challenger.localPosition = aStage != null && aStage.IsUnlocked() ? Challenger_UnlockedPosition : Challenger_LockPosition;
	}

	protected override void Update()
	{
		base.Update();

		if( mIsUpdateStageInfo ) {
			// Cleared before starting, so one raised flag starts one coroutine.
			mIsUpdateStageInfo = false;
			StartCoroutine( "StartGetStageInfo" );
		}
	}

	protected override void Awake()
	{
		base.Awake();

		// Dashes stand in until statistics arrive.
		Value_001.Text = "-----";
		Value_002.Text = "-----";
		Value_003.Text = "-----";
	}
}
