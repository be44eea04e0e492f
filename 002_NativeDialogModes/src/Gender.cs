/*
 * Lists player genders, with NONE as the zero default before one is chosen.
 */
using UnityEngine;

public enum Gender
{
	NONE,
	MAN,
	WOMAN
}
