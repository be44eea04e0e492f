/*
 * Score ranks; NONE is zero, then S is 1 and so on down to E at 6.
 */
using UnityEngine;

public enum ScoreRank
{
	NONE,
	S,
	A,
	B,
	C,
	D,
	E
}
