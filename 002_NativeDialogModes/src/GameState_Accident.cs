using UnityEngine;

/// <summary>
/// Runs the current accident and returns to JUMP once the controller reports it inactive.
/// </summary>
public class GameState_Accident : GameStateBase
{
    #region メンバ変数

    AccidentController mAccidentController;

    #endregion

#region 継承メソッド

    /*
     *  @brief  状態移行
     *  @param  なし
     *  @retval なし
     */
    public override void Enter()
    {
        // The controller is cached on entry; Update does nothing until Enter has run.
        mAccidentController = GetThis().accidentController;

        // 注釈 : tutorial22を表示するかどうかフラグを立てるだけ
        bool anIsTutorial = ST_Singleton<TutorialManager>.GetInstance().BootTutorial(TutorialPhase.ACCIDENT);
        // The tutorial flag must be set before DoAccident so the accident can act on it.
        mAccidentController.SetIsInTutorial(anIsTutorial);

        // 事故実行
        mAccidentController.DoAccident();
    }

    /*
     *  @brief  更新
     *  @param  なし
     *  @retval なし
     */
    public override void Update()
    {
        if (mAccidentController == null)
        {
            return;
        }

        // 事故終了を検出
        if (mAccidentController.IsActive() == false)
        {
            GetThis().ChangeState(GameState.JUMP);
        }
        else
        {
            // Keeps the jump display hidden on every frame while the accident is active.
            GetThis().jumpController.SetVisible(false);
        }
    }

    /*
     *  @brief  状態脱出
     *  @param  なし
     *  @retval なし
     */
    public override void Exit()
    {
    }
#endregion
}
