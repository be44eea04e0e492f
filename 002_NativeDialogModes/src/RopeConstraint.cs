/*
 * Names the axis pair a rope is constrained to, or NONE at zero.
 */
using UnityEngine;

public enum RopeConstraint
{
	NONE,
	X_Y,
	Y_Z,
	Z_X
}
