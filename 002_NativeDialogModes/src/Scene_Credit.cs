/*
 * Shows the credits screen over background map 999. Initialization loads the map, plays the Credit
 * animation on the object tagged MenuAnimation, creates the credit menu, unloads unused assets and
 * waits out any full-screen ad. Termination ends the menu, releases the map and destroys unused
 * menus. Interrupts boot the menu and the tutorial, toggle dialog opening through Products, and
 * start or stop the title BGM depending on which scene came before or is requested next.
 */
using System.Collections;
using UnityEngine;

public class Scene_Credit : ST_Scene {

#region 定数
	private const string MENU_NAME_CREDIT				= "Menu_Credit";
#endregion

#region Inherited Method
	protected override IEnumerator SceneInitialize() {
		// 各種ネイティブ参照
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// カメラはオフ
		ST_Singleton<CameraController>.GetInstance().GetCamera().gameObject.SetActive(false);

		// 背景面
		yield return MapManager.Load(999);

		// 背景カメラの取得とアニメーションの再生
		GameObject aMenuCamera = GameObject.FindWithTag("MenuAnimation");
		Animator aAnimator = aMenuCamera.GetComponent<Animator>();
		aAnimator.Play("Credit");
		yield return null;

		// メニュー作成
		aUIManager.GetMenu<STEZ_Menu>(MENU_NAME_CREDIT, true);
		yield return null;

		// 情報取得待ち時間待機
		yield return new WaitForSeconds(0.1f);

		// 未使用アセットのアンロード
		yield return Resources.UnloadUnusedAssets();
		System.GC.Collect();
		yield return null; // Collect直後に待たないとAndroidが落ちるケースがある
		yield return new WaitForSeconds(0.1f);

		// タイトルからの遷移でない場合、BGMを再生
		if (!aSceneManager.IsPreviousScene(Scene.TITLE)) {
			// Coming from any scene but the title, the title BGM is started and at once stopped
			// with StopBGM(). Interrupt starts it again on BOOTED under the same condition, so a
			// transition from the title makes no BGM call here.
			ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();
			aSoundManager.PlayBGM(BGM.TITLE);
			aSoundManager.StopBGM();
			yield return null;
		}

		// フルスクリーン広告表示後に完了
		while (ST_Singleton<Native>.GetInstance().IsFullScreenAds()) {
			// Initialization stays unfinished, yielding a frame at a time, for as long as a
			// full-screen ad reports itself showing.
			yield return null;
		}
		yield break;
	}

	protected override IEnumerator SceneTerminate() {
		// 各種ネイティブ参照
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();

		// メニュー無効化
		yield return aUIManager.TerminateAndWaitMenu(MENU_NAME_CREDIT);

		// 背景面
		yield return MapManager.Release();

		// 未使用メニューの削除
		aUIManager.DestroyUnusedMenus();
		yield return null;

		yield break;
	}

	public override int Interrupt(int iParameter) {
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_UIManager aUIManager = ST_Singleton<ST_UIManager>.GetInstance();
		ST_SoundManager aSoundManager = ST_Singleton<ST_SoundManager>.GetInstance();

		// シーン起動: メニュー処理開始
		if (iParameter == (int)Interrupts.BOOTED) {
			// Webview分析開始処理追加
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);

			// タイトルからの遷移でない場合、BGM再生
			if (!aSceneManager.IsPreviousScene(Scene.TITLE)) {
				aSoundManager.PlayBGM(BGM.TITLE);
			}

			// メニュー表示開始
			aUIManager.BootMenu(MENU_NAME_CREDIT);

			// チュートリアルが起動成功時、チュートリアルを起動
			ST_Singleton<TutorialManager>.GetInstance().BootTutorial();
		// シーンシャットダウン直前
		} else if (iParameter == (int)Interrupts.PRE_SHUTDOWN) {
			// ダイアログ表示不可に設定
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);

			// 音楽を停止
			aSoundManager.StopBGM(1.0f);
		// シーンシャットダウン直後
		} else if (iParameter == (int)Interrupts.POST_SHUTDOWN) {
			// 次シーンがタイトルではない場合、音楽を停止
			if (!aSceneManager.IsRequestScene(Scene.TITLE)) {
				// StopBGM(1.0f) already ran on PRE_SHUTDOWN, and this second call is skipped when
				// the title is the requested next scene.
				aSoundManager.StopBGM(1.0f);
			}
		}
		return base.Interrupt(iParameter);
	}
#endregion

}
