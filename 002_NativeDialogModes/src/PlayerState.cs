/*
 * Lists player states from idle through jumping, falling, death and goal; NONE is zero.
 */
using UnityEngine;

public enum PlayerState
{
	NONE,
	IDLE,
	GAME_START,
	JUMP,
	LANDING,
	LANDED,
	SLIP,
	KNOCKBACK,
	KNOCKDOWN,
	STAN,
	DODGE,
    LINE_BREAK,
    FREEFALL,
	DEAD,
	GOAL
}
