/*
 * Jump phase of the climb-down state machine. On entry, the jump controller is enabled, reset
 * unless returning from ACCIDENT, and a camera locator is placed at the player. Each update starts
 * the next queued jump when the player is ready, or switches to ACCIDENT when one is pending. When
 * no touch is held, or the controller is resetting, the camera follows the midpoint between the
 * player and the latest landing point, zooming by their distance. On exit, the controller is
 * disabled, reset unless going to ACCIDENT, and the camera zooms back.
 */
using UnityEngine;

public class GameState_Jump : GameStateBase
{
    #region 定数

    public const int INTERRUPT_PLAYER_TO_LANDED = 1;

    #endregion

    #region メンバ変数

    Transform mCameraLocator;

    #endregion

#region 継承メソッド

    /*
     *  @brief  状態移行
     *  @param  なし
     *  @retval なし
     */
    public override void Enter()
    {
        // ステージ上を移動（高さ合わせ）
        GetThis().followObj.SetUp(GetThis().player.transform, 5.0f, false);

        // カメラのズームイン
        GetThis().cameraController.GetComponent<CameraMotor>().SetZoom(0.0f, 2);

        // ジャンプ管理初期化
        JumpController anController = GetThis().jumpController;
        // Skipping the reset after an accident keeps the jump progress that was in place before
        // the accident.
        if (GetFSM().GetPreviousState() != GameState.ACCIDENT)
        {
            anController.Reset();
        }

        // ジャンプ有効化
        anController.SetEnabled(true);

        // カメラロケータを生成
        if (mCameraLocator == null)
        {
            // Created only once per state instance and reused on later entries.
            mCameraLocator = new GameObject("JumpCameraLocator").transform;
        }
        // Reparented to the current scene root on every entry, then moved onto the player.
        mCameraLocator.parent   = ST_Singleton<ST_SceneManager>.GetInstance().GetSceneRoot();
        mCameraLocator.position = GetThis().player.transform.position;
    }

    /*
     *  @brief  更新
     *  @param  なし
     *  @retval なし
     */
    public override void Update()
    {
        JumpController anController = GetThis().jumpController;
        if (GetPlayer().IsReadyJump())
        {
            // 気絶、昏倒
            if (GetThis().accidentController.HasAccident())
            {
                // A pending accident is checked only while the player is ready to jump, so it
                // interrupts between jumps, never mid-jump.
                GetThis().ChangeState(GameState.ACCIDENT);
                return;
            }
            
            // 次のジャンプをリクエスト
            JumpQueue anQueue;
            // No jump is started when the queue is empty.
            if (anController.GetNextJumpQueue(out anQueue))
            {
                GetThis().player.Jump(anQueue);
            }
        }

        ST_InputManager anInputManager = ST_Singleton<ST_InputManager>.GetInstance();
        ST_InputManager.Touch additionalTouch = new ST_InputManager.Touch();//タッチ中はカメラパンしないで固定
        // A held touch freezes the camera target, except during a controller reset.
        if (!anInputManager.GetTouch(out additionalTouch)||anController.IsInReset()) 
        {
            // 着地最前線をターゲットに少し進行方向に足す
            Vector3 aTargetPosition = anController.GetLatestLandingPoint();
            //プレイヤーが最も高い位置にいる場合の話。
            if (GetThis().player.transform.position.y >= aTargetPosition.y) //JumpDistanceより遠い場合、着地点をプレイヤーからカメラの目標に定める。
            {
                 // When the player is at or above the landing point, the player's own position
                 // becomes the target.
                 aTargetPosition = GetThis().player.transform.position;
            }
            // プレイヤーと着地予定場所から場所を求める
            Vector3 aLerpPosition = Vector3.Lerp(GetThis().player.transform.position, aTargetPosition, 0.5f);
            // Midpoint example: player at y 0 and landing at y -4 puts the locator at y -2.
            mCameraLocator.position = aLerpPosition;

            // ステージ上を移動（高さ合わせ）
            GetThis().followObj.SetUp(mCameraLocator, 5.0f, false);

            // カメラの遠近感
            float aDistance = Vector3.Distance(GetThis().player.transform.position, aTargetPosition);
            // ある程度の距離で固定する
            if (aDistance >= Game.JUMP_DISTANCE_MAX)
            {
                // Capped distance: 4 gives zoom -4, while 8 is cut to 5 and gives zoom -5.
                aDistance = Game.JUMP_DISTANCE_MAX - 1.0f;
            }
            GetThis().cameraController.GetComponent<CameraMotor>().SetZoom(-aDistance, 5.0f);
        }
        // コンボ数更新
        GetThis().menu.UpdateComboCount(GetThis().GetComboCount());
    }

    /*
     *  @brief  状態脱出
     *  @param  なし
     *  @retval なし
     */
    public override void Exit()
    {
        JumpController anController = GetThis().jumpController;

        // ジャンプ無効化
        if (GetFSM().GetRequestState() != GameState.ACCIDENT)
        {
            // Mirrors Enter: leaving for ACCIDENT keeps the controller's state so the jump can
            // resume.
            anController.Reset();
        }
        anController.SetEnabled(false);
        // カメラのズームアウト
        GetThis().cameraController.GetComponent<CameraMotor>().SetZoom(0.0f, 1);
    }
#endregion
}
