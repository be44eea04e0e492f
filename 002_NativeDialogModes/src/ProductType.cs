/*
 * Product kinds; COIN is zero, so an unset product type reads as COIN.
 */
using UnityEngine;

public enum ProductType
{
	COIN,
	STAR
}
