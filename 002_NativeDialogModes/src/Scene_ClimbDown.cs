/*
 * Runs the climb-down scene around a ClimbDownManager. Initialization turns the camera on,
 * instantiates the manager from a loaded resource and waits for its Prepare. Interrupts then call
 * Begin on boot and Resume after shutdown, and enable dialog opening through Products on boot and
 * disable it before shutdown. Termination waits for the manager's Terminate and may then show a
 * full-screen ad, holding the transition until the ad closes.
 */
using System.Collections;
using UnityEngine;

public class Scene_ClimbDown : ST_Scene {

#region Inherited Method
	protected override IEnumerator SceneInitialize() {
		// 各種ネイティブ参照
		ST_SceneManager aSceneManager = ST_Singleton<ST_SceneManager>.GetInstance();
		ST_Resources aResources = ST_Singleton<ST_Resources>.GetInstance();

		// カメラを有効化
		ST_Singleton<CameraController>.GetInstance().GetCamera().gameObject.SetActive(true);

		// マネージャ読み込み
		ClimbDownManager aManager_Resource = aResources.Get<ClimbDownManager>("Objects/ClimbDownManager");
		yield return null;
		ClimbDownManager aManager = aSceneManager.Instantiate<ClimbDownManager>(aManager_Resource);
		yield return null;
		aManager_Resource = null;
		yield return aManager.Prepare();
		yield break;
	}

	protected override IEnumerator SceneTerminate() {
		ClimbDownManager aManager = ST_Singleton<ClimbDownManager>.GetInstance();
		if (aManager != null) {
			yield return aManager.Terminate();
		}
		yield return null;

		// 同シーンへの再遷移でなく、チュートリアル終了している場合
		if (!ST_Singleton<ST_SceneManager>.GetInstance().IsRequestScene(Scene.CLIMB_DOWN) && ST_Singleton<TutorialManager>.GetInstance().IsFinish(TutorialPhase.FINISH)) {
			// 現在のステージが4以降の場合
			if ((ST_Singleton<Stages>.GetInstance() != null) && (ST_Singleton<Stages>.GetInstance().GetCurrent().ID >= 4)) {
				// フルスクリーン広告開始
				ST_Singleton<Native>.GetInstance().ShowFullScreenAds();
				// The ad runs only when the next requested scene is not this one, the tutorial is
				// finished and the current stage ID is at least 4, so stage 3 shows no ad and
				// stage 4 does. The coroutine then yields one frame at a time until
				// IsFullScreenAds returns false.
				while(ST_Singleton<Native>.GetInstance().IsFullScreenAds()) {
					yield return null;
				}
			}
		}

		yield break;
	}

	public override int Interrupt(int iParameter) {
		ClimbDownManager aManager = ST_Singleton<ClimbDownManager>.GetInstance();
		// シーン起動: 処理開始
		if (iParameter == (int)Interrupts.BOOTED) {
			// Webview分析開始処理追加
			ST_Singleton<Native>.GetInstance().ScreenTracking(GetID());
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(true);

			aManager.Begin();
		// メニュー起動後
		} else if (iParameter == (int)Interrupts.POST_BOOT_MENU) {
		// シーンシャットダウン直前
		} else if (iParameter == (int)Interrupts.PRE_SHUTDOWN) {
			// ダイアログ表示不可に設定
			ST_Singleton<Products>.GetInstance().SetOpenableDialog(false);
		// シーンシャットダウン直後
		} else if (iParameter == (int)Interrupts.POST_SHUTDOWN) {
			// 音楽を停止し、マネージャを再開
			ST_Singleton<ST_SoundManager>.GetInstance().StopBGM(1.0f);
			aManager.Resume();
		}
		return base.Interrupt(iParameter);
	}
#endregion

}
