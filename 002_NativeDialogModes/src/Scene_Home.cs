/*
 * Runs the home screen. Initialization loads background map 999, plays the Menu animation, creates
 * eight menus one per frame, unloads unused assets, starts and stops the briefing BGM and, once
 * the tutorial is finished, asks DailyBonuses to open its menu. The result kept in mIsDailyBonus
 * decides what BOOTED does: with no bonus, the main menu and tutorial boot at once; with a bonus,
 * the main menu waits until OnDismiss sees the daily bonus menu close. Termination ends twelve
 * menus, including four help menus, and then releases the map.
 */
using System.Collections;
using UnityEngine;

public class Scene_Home : ST_Scene {
#region 定数
	private const string MENU_NAME_MAIN					= "Menu_Main";
	private const string MENU_NAME_STATUS				= "Menu_Status";
	private const string MENU_NAME_COSTUME				= "Menu_Costume";
	private const string MENU_NAME_SKILL				= "Menu_Skill";
	private const string MENU_NAME_STAGE				= "Menu_Stage";
	private const string MENU_NAME_STAGE_MISSION		= "Menu_Stage_Mission";
	private const string MENU_NAME_STORE				= "Menu_Store";
	private const string MENU_NAME_OPTION				= "Menu_Option";
	private const string MENU_NAME_HELP_TOP				= "Menu_Help_Top";
	private const string MENU_NAME_HELP_001				= "Menu_Help_001";
	private const string MENU_NAME_HELP_002				= "Menu_Help_002";
	private const string MENU_NAME_HELP_003				= "Menu_Help_003";
#endregion

#region メンバ変数
	/// <summary>
	/// True while a daily bonus menu opened during SceneInitialize is pending. It must be set
	/// before BOOTED is handled, and OnDismiss clears it once the main menu boots.
	/// </summary>
	private bool mIsDailyBonus;
#endregion

#region Inherited Method
	protected override IEnumerator SceneInitialize() {
		// 各種ネイティブ参照
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// カメラはオフ
		ST_Singleton<CameraController>.GetInstance().GetCamera().gameObject.SetActive(false);

		// 背景面
		yield return MapManager.Load(999);
		yield return null;

		// 背景カメラの取得とアニメーションの再生
		GameObject aMenuCamera = GameObject.FindWithTag("MenuAnimation");
		Animator aAnimator = aMenuCamera.GetComponent<Animator>();
		aAnimator.Play("Menu");

		// 各メニュー作成
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_MAIN, true);
		// Each GetMenu call is followed by a one-frame yield, so the eight menu creations are
		// spread across eight frames.
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_STATUS, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_COSTUME, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_SKILL, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_STAGE, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_STAGE_MISSION, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_STORE, true);
		yield return null;
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_OPTION, true);
		yield return null;

		// 情報取得待ち時間待機
		yield return new WaitForSeconds(0.1f);

		// 未使用アセットのアンロード
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		yield return null; // Collect直後に待たないとAndroidが落ちるケースがある
		yield return new WaitForSeconds(0.1f);

		// BGM再生
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		// The briefing BGM is started and at once stopped with StopBGM(). Interrupt plays it again
		// on BOOTED unless the previous scene was the credits screen.
		aSoundManager.PlayBGM(BGM.BRIEFING);
		aSoundManager.StopBGM();
		yield return null;

		// The flag is reset on every initialization so that a value from an earlier visit cannot
		// skip booting the main menu. It stays false while the tutorial is unfinished, so no bonus
		// is attempted then.
		mIsDailyBonus = false;

		// デイリーボーナス起動処理
		if (ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.FINISH)) {
			mIsDailyBonus = ST_Singleton<DailyBonuses>.GetInstance().BootDailyBonusMenu(gameObject);
			yield return null;
		}

		// フルスクリーン広告表示後に完了
		while (ST_Singleton<Native>.GetInstance().IsFullScreenAds()) {
			yield return null;
		}
		yield break;
	}

	protected override IEnumerator SceneTerminate() {
		// 各種ネイティブ参照
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// 各メニュー無効化
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HELP_001);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HELP_002);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HELP_003);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_HELP_TOP);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_OPTION);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_MAIN);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STATUS);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_COSTUME);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_SKILL);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STAGE);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STAGE_MISSION);
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_STORE);

		// 背景面
		yield return MapManager.Release();

		// 未使用メニューの削除
		aUIManager.DestroyUnusedMenus();
		yield return null;

		yield break;
	}

	public override int Interrupt(int iParameter) {
		// 各種ネイティブ参照
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();

		// シーン起動: メニュー処理開始
		if (iParameter == (int)Interrupts.BOOTED) {
			// Webview分析開始処理追加
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);

			// クレジット画面から遷移でなければBGMを再生
			if (!aSceneManager.IsPreviousScene(Scene.CREDIT)) {
				aSoundManager.PlayBGM(BGM.BRIEFING);
			}

			// デイリーボーナスが受け取れる場合、先にデイリーボーナスの画面を起動
			// デイリーボーナスが受け取れない場合、メインを起動
			if (!mIsDailyBonus) {
				// メニュー起動要求
				aUIManager.BootMenu(MENU_NAME_MAIN);

				// チュートリアルが起動成功時、チュートリアルを起動
				ST_Singleton<TutorialManager>.GetInstance().BootTutorial();
			}
		// メニュー起動後
		} else if (iParameter == (int)Interrupts.POST_BOOT_MENU) {
		// シーンシャットダウン直前
		} else if (iParameter == (int)Interrupts.PRE_SHUTDOWN) {
			// ダイアログ表示不可に設定
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);
		// シーンシャットダウン直後
		} else if (iParameter == (int)Interrupts.POST_SHUTDOWN) {
			// 音楽を停止
			aSoundManager.StopBGM(1.0f);
		}
		return base.Interrupt(iParameter);
	}

	private void OnDismiss(STEZ_Menu iMenu) {
		// デイリーボーナスメニューが閉じられた場合
		// メインを起動
		if (mIsDailyBonus && iMenu.name == "Menu_DailyBonus") {
			// Only the menu whose object name is Menu_DailyBonus triggers this, and only while the
			// flag is set. Clearing the flag afterwards means a second dismissal boots nothing.
			ST_Singleton<ST_UIManager>.GetInstance().BootMenu(MENU_NAME_MAIN);
			mIsDailyBonus = false;
		}
	}
#endregion

}
