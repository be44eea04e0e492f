/*
 * Lists game scenes; TITLE is zero, so an unset scene field reads as TITLE.
 */
using UnityEngine;

public enum Scene
{
	TITLE,
	CREDIT,
	HOME,
	STAGE,
	CLIMB_DOWN,
}
