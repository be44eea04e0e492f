/*
 * Runs the stage-select scene: SceneInitialize loads the map, creates the stage, mission and store
 * menus without showing them, and decides whether a stage-clear production or a daily bonus must
 * appear first. Interrupt reacts to the scene's events, and SceneTerminate tears down the menus
 * and the controller. The flags mIsCompleteProduction and mIsDailyBonus are the shared state that
 * decides who boots Menu_Stage. Interrupt boots it directly only when both flags are false;
 * otherwise CompleteProduction or OnDismiss boots it once the production or the bonus menu is
 * finished.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ステージシーン.
/// </summary>
public class Scene_Stage : ST_Scene
{
	/// <summary>
	/// メニュー名：ステージ.
	/// </summary>
	private const string MENU_NAME_STAGE = "Menu_Stage";

	/// <summary>
	/// メニュー名：ステージミッション.
	/// </summary>
	private const string MENU_NAME_STAGE_MISSION = "Menu_Stage_Mission";

	/// <summary>
	/// メニュー名：ストア.
	/// </summary>
	private const string MENU_NAME_STORE = "Menu_Store";

	/// <summary>
	/// 生産完了.
	/// </summary>
	bool mIsCompleteProduction;

	/// <summary>
	/// デイリーボーナス.
	/// </summary>
	bool mIsDailyBonus;


	// **************************************************
	// ST_Sceneの実装
	// **************************************************

	/// <summary>
	/// 初期化.
	/// </summary>
	protected override IEnumerator SceneInitialize()
	{
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// カメラを無効化する.
		ST_Singleton<CameraController>.GetInstance().GetCamera().gameObject.SetActive(false);
		yield return null;

		// コントローラー.
		StageSelectController aController = ST_Singleton<StageSelectController>.GetInstance();
		// The controller is set up before the map loads, and SceneTerminate calls its Terminate
		// only after the menus are torn down.
		aController.SetUp();

		// マップをロードする.
		yield return MapManager.Load( 101 );
		yield return null;

		// メニューを初期化のみ実行させる.

		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_STAGE, true );
		yield return null;

		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_STAGE_MISSION, true );
		yield return null;

		aUIManager.GetMenu<STEZ_Menu>( MENU_NAME_STORE, true );
		yield return null;

		// SDロードに向けて待つ.
		yield return new WaitForSeconds( 0.1f );
		// Unused assets are unloaded first and GC.Collect runs after that, so objects released by
		// the map load can be reclaimed before the BGM starts.
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();	// 強制メモリ解放.
		yield return null;

		yield return new WaitForSeconds( 0.1f );

		// BGMを再生する.
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		aSoundManager.PlayBGM( BGM.BRIEFING );

		// フェードインがないので一旦止めて後で再開できるようにしておく.
		aSoundManager.StopBGM();

		yield return null;

		// 生産完了.
		mIsCompleteProduction = false;

		// デイリーボーナス.
		mIsDailyBonus = false;

		// 初回ステージクリア後より有効.
		if ( ST_Singleton< TutorialManager >.GetInstance().IsFinish( TutorialPhase.FINISH ) )
		{
			// 生産完了確認.
			Game aGame = ST_Singleton< Game >.GetInstance();
			// A production is due once a stage is cleared and its production has not yet been
			// marked shown. For example, IsClear true with IsClearProduction false gives true.
			// After CompleteProduction calls SetClearProduction(true), later boots give false.
			mIsCompleteProduction = ( aGame.IsClear() && ( ! aGame.IsClearProduction() ) );
			// The daily bonus is tried here only when no production is pending; otherwise
			// CompleteProduction tries it after the production ends.
			if ( ! mIsCompleteProduction )
			{
				// デイリーボーナス表示.
				mIsDailyBonus = ST_Singleton< DailyBonuses >.GetInstance().BootDailyBonusMenu( gameObject );
				yield return null;
	        }
		}

		// 全画面広告の起動を待つ.
		while ( ST_Singleton< Native >.GetInstance().IsFullScreenAds() ) yield return null;
	}

	/// <summary>
	/// 終了処理.
	/// </summary>
	/// <returns>The terminate.</returns>
	protected override IEnumerator SceneTerminate()
	{
		// UIマネージャ
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// 描画破棄.
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_STAGE );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_STAGE_MISSION );
		yield return aUIManager.TerminateAndWaitMenu( MENU_NAME_STORE );

		// コントローラー.
		StageSelectController aController = ST_Singleton< StageSelectController > .GetInstance();
		aController.Terminate();
		yield return null;

		// 不要なメニュー破棄.
		aUIManager.DestroyUnusedMenus();
		yield return null;
	}

	/// <summary>
	/// シーンの割り込み事象.
	/// </summary>
	/// <param name="iParameter">Parameter.</param>
	public override int Interrupt( int iParameter )
	{
		// UIマネージャ
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// サウンドマネージャ.
		ST_SoundManager aSoundManager = ST_Singleton< ST_SoundManager >.GetInstance();

		// シーンマネージャ.
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// 起動.
		if ( iParameter == 5 )
		{
			// スクリーントラッキング
			ST_Singleton<Native>.GetInstance().ScreenTracking( this.GetID() );

	        ST_Singleton< Products >.GetInstance().SetOpenableDialog( true );

			// 直前がクレジットの場合はBGMを再生しない.
			if ( ! aSceneManager.IsPreviousScene( Scene.CREDIT ) )
			{
				// BGM再生.
				aSoundManager.PlayBGM( BGM.BRIEFING );
			}

			// Menu_Stage and the tutorial start here only when nothing has to come first. A
			// pending production is started on event 6, and a daily bonus that was shown boots the
			// menu later from OnDismiss.
			if ( ! mIsCompleteProduction && ! mIsDailyBonus )
			{
				aUIManager.BootMenu( MENU_NAME_STAGE );
	
				// チュートリアル開始.
				ST_Singleton< TutorialManager >.GetInstance().BootTutorial();
			}
		}
		// 生産完了.
		else if ( iParameter == 6 )
		{
			// Starts the production coroutine only if SceneInitialize found a production due.
			if ( mIsCompleteProduction )
			{
				StartCoroutine( CompleteProduction() );
			}
		}
		// 復帰.
		else if ( iParameter == 1 )
		{
	        // Turns dialogs off again, undoing the true set on event 5.
	        ST_Singleton< Products >.GetInstance().SetOpenableDialog( false );
		}
		// 退避.
		else if ( iParameter == 2 )
		{
			// BGM停止.
			aSoundManager.StopBGM( 1.0f );
		}

		return base.Interrupt( iParameter );
	}

	/// <summary>
	/// 生産完了.
	/// </summary>
	IEnumerator CompleteProduction()
	{
		// UI生成.
		Transform aComplete = ST_Singleton<ST_UIManager>.GetInstance().Create< Transform >( "UI_Production_StageComplete" );

		// ワンショット破棄予約.
		Destroy( aComplete.gameObject, aComplete.GetComponent<Animation>()["UI_Production_StageComplete"].length );

		// 破棄待ち.
		while ( aComplete != null ) yield return null;

		// 間隔時間秒.
		yield return new WaitForSeconds( 1.0f );

		// ステージクリア生産完了.
		ST_Singleton< Game >.GetInstance().SetClearProduction( true );

		// 保存.
		ST_Singleton< ST_GameData >.GetInstance().Save();

		// By this point the loop above has waited until the destroyed UI compares equal to null,
		// which happens one animation length after it was created, and then one more second.
		// Clearing the flag after the save means another event 6 does not start the production
		// again.
		mIsCompleteProduction = false;

		// デイリーボーナス表示.
		mIsDailyBonus = ST_Singleton< DailyBonuses >.GetInstance().BootDailyBonusMenu( gameObject );

		// デイリーボーナスがなかったら表示.
		if ( ! mIsDailyBonus )
		{
			// With no daily bonus the stage menu is booted here; with one, OnDismiss boots it when
			// the bonus menu closes.
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu( MENU_NAME_STAGE );
		}
	}

	/// <summary>
	/// メニューを破棄する.
	/// </summary>
	/// <param name="iMenu">破棄済みのメニュー.</param>
	private void OnDismiss( STEZ_Menu iMenu )
	{
		// デイリー.
		if ( mIsDailyBonus && iMenu.name == "Menu_DailyBonus" )
		{
			// 表示.
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu( MENU_NAME_STAGE );
			// Clearing the flag makes later dismissals skip this branch, so Menu_Stage is booted
			// once for each bonus shown.
			mIsDailyBonus = false;
		}
	}
}
