/*
 * Names gimmick effects; values are implicit, so inserting a member renumbers every later one.
 */
using UnityEngine;

public enum GimmickEffect
{
	NONE,
	WARP_G,
	WARP_Y,
	FLASH,
	DAM_BREAK,
	PUSH_1,
	PUSH_2,
	PUSH_3,
	PUSH_4,
	PUSH_5,
	PUSH_6,
	PUSH_7,
	PUSH_9,
	PUSH_10,
	PUSH_11,
	TIMEBOMB,
	TIMER,
	PUSH_DAM
}
