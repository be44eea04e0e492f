/*
 * Empty game state that adds no behavior to GameStateBase.
 */
using UnityEngine;

public class GameState_None : GameStateBase
{
}
