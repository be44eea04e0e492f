using UnityEngine;

/// <summary>
/// Base for the game states, with ClimbDownManager as owner and a shortcut to its player.
/// </summary>
public class GameStateBase : ST_FSMState<GameState, ClimbDownManager>
{
#region プロテクト

    /*
     *  @brief  プレイヤーロジックの取得
     *  @param  なし
     *  @retval プレイヤーロジック
     */
    protected PlayerController GetPlayer()
    {
        return GetThis().player;
    }

#endregion
}
