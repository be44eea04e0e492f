using System;
using UnityEngine;

/// <summary>
/// ジャンプのリングゲージの設定. リングの大きさ（ring scale）で判定の領域が決まる.
/// </summary>
[Serializable]
public class RingGauge : ST_IIdentifiable<int>
{
	/// <summary>
	/// 判定の領域. A ring scale in ScaleMin..ScaleMax falls in this area.
	/// </summary>
	[Serializable]
	public class Area
	{
		public RingGaugeArea	Type;			// 判定
		public float			ScaleMin;		// リングの大きさの下限
		public float			ScaleMax;		// リングの大きさの上限
		public float			MissWidth;		// 着地点の横のずれ幅
		public float			MissHeight;		// 着地点の下へのずれ幅
	}

	public int		ID;
	public float	Speed;				// リングの大きさが1秒に変わる量
	public Area[]	Areas;				// 判定の領域

	#region ST_IIdentifiable<int> の実装

	/// <summary>識別子を返す.</summary>
	public int GetID()
	{
		return this.ID;
	}

	#endregion

	#region Public メソッド

	/// <summary>
	/// リングの大きさから判定の領域を取得. The first area holding the scale wins; a scale outside
	/// every area is a MISS.
	/// </summary>
	public Area GetArea(float iScale)
	{
		foreach (Area aArea in this.Areas)
		{
			if (aArea.ScaleMin <= iScale && iScale <= aArea.ScaleMax)
			{
				return aArea;
			}
		}
		return this.GetArea(RingGaugeArea.MISS);
	}

	/// <summary>判定から領域を取得. Null when the gauge has no such area.</summary>
	public Area GetArea(RingGaugeArea iType)
	{
		foreach (Area aArea in this.Areas)
		{
			if (aArea.Type == iType)
			{
				return aArea;
			}
		}
		return null;
	}

	#endregion
}
