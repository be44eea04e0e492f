/*
 * Classifies damage sources; NONE, value zero, is the default value of the enum.
 */
using UnityEngine;

public enum DamageType
{
	NONE,
	HP,
	NG,
	ACCIDENT,
	ROPE,
	TIME
}
