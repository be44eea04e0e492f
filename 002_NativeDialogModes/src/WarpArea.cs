/*
 * Warp target areas A and B, or RANDOM; A is the zero default.
 */
using UnityEngine;

public enum WarpArea
{
	A,
	B,
	RANDOM,
}
