/*
 * Selects the quake pattern, random or sine; RANDOM is the zero default.
 */
using UnityEngine;

public enum QuakeType
{
	RANDOM,
	SINE
}
