/*
 * Skill kinds, passive or active; PASSIVE is the zero default.
 */
using UnityEngine;

public enum SkillType
{
	PASSIVE,
	ACTIVE
}
