/*
 * The kinds of accident a hazard can cause, with NONE as zero.
 */
using UnityEngine;

public enum Accident
{
	NONE			= 0,
	ROCKFALL		= 1,
	SNAKE_ATTACK	= 2,
	FIREJET			= 3,
	AVALANCHE		= 4,
	SCORPION		= 5,
	SCORPION_CRYSTAL= 6,
	GUSTING			= 7,
}
