/*
 * Lists bonus kinds; COIN is the only member, so it is also the zero default.
 */
using UnityEngine;

public enum BonusType {
	COIN,
}
