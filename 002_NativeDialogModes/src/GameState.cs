/*
 * Lists coarse game states; NONE, value zero, is the default for an unset field.
 */
using UnityEngine;

public enum GameState
{
	NONE,
	START,
	IDLE,
	JUMP,
	ACCIDENT
}
