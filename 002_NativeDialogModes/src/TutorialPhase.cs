/*
 * Tutorial phases valued from START_QUESTION at 0 through FINISH at 10.
 */
using UnityEngine;

public enum TutorialPhase
{
	START_QUESTION,
	TITLE,
	BRIEFING1,
	STAGE,
	MAIN1,
	BRIEFING2,
	ACCIDENT,
	FEVER,
	WIND,
	SLIP,
	FINISH,
}
