using UnityEngine;

/// <summary>
/// A state with no behaviour of its own.
/// </summary>
public class GameState_Idle : GameStateBase
{
#region 継承メソッド

    /*
     *  @brief  更新
     *  @param  なし
     *  @retval なし
     */
    public override void Update()
    {
    }
#endregion
}
