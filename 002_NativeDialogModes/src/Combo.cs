using System;
using UnityEngine;

/// <summary>
/// コンボ数ごとのスペシャルゲージの増え方.
/// </summary>
[Serializable]
public class Combo
{
	public int		Count;				// このコンボ数から適用
	public float	SpecialValue;		// パーフェクト1回で増えるスペシャルゲージ
}
