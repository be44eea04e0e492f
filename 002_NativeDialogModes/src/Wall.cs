/*
 * Serializable wall settings keyed by ID. They name the effect and ring gauge to use, mark dead or
 * slip areas, and carry slip drag and power-down rates.
 */
using UnityEngine;

[System.Serializable]
public class Wall : ST_IIdentifiable<int>
{
	public int	ID;
    public int  EffectID;
    public int  RingGaugeID;
	public bool IsDeadArea		= false;
	public bool IsSlipArea		= false;	//滑域
	public float SlipDragRate	= 0.0f;
	public float PowerDownRate;

	public int GetID() { return ID; }
}
