using UnityEngine;

/// <summary>
/// Waits for the start production to end and for the player to reach IDLE, then moves to JUMP.
/// </summary>
public class GameState_Start : GameStateBase
{
#region 継承メソッド

    /*
     *  @brief  状態移行
     *  @param  なし
     *  @retval なし
     */
    public override void Enter()
    {
        // カメラのズームアウト
        GetThis().cameraController.GetComponent<CameraMotor>().SetZoom(0.0f, 10.0f);

    }

    /*
     *  @brief  更新
     *  @param  なし
     *  @retval なし
     */
    public override void Update()
    {
        if (GetThis().IsStartProduction() == true)
        {
            return;
        }

        // 準備状態になるまで待機
        if (GetPlayer().GetCurrentState() != PlayerState.IDLE)
        {
            return;
        }

        // 着地
        GetThis().ChangeState(GameState.JUMP);
    }
#endregion
}
