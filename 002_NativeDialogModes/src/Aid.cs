/*
 * Holds how much health a collected aid item restores; the value is set only in the constructor.
 */
using UnityEngine;

//	便利アイテム
public class Aid
{
	private float mHealthRecovery;		//	回復値

	//	コンストラクタ
	public Aid(float iHealthRecovery)
	{
		mHealthRecovery = iHealthRecovery;
	}

	//	回復値を取得
	public float GetHealthRecovery()
	{
		return mHealthRecovery;
	}
}
