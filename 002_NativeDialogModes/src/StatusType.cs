/*
 * Status kinds; NONE is set to -1, so HEALTH is 0 and FOOT_GRIP is 3.
 */
using UnityEngine;

public enum StatusType
{
	NONE = -1,
	HEALTH,
	JUMP_DISTANCE,
	ROPE_TOUGHNESS,
	FOOT_GRIP
}
