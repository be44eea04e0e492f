using System;
using UnityEngine;

/// <summary>
/// スキル. レベルごとの価格と効果を持つ.
/// </summary>
[Serializable]
public class Skill : ST_IIdentifiable<int>
{
	/// <summary>
	/// スキルのレベル. Levels[0] がレベル1.
	/// </summary>
	[Serializable]
	public class Level
	{
		public int				Coin;				// このレベルにする価格
		public int				Value;				// 0より大きければ効果あり
		public ParameterType	ParameterType;		// 効果の種類
		public float			Parameter;			// 効果の値
	}

	public int			ID;
	public int			IconID;
	public Level[]		Levels;

	#region ST_IIdentifiable<int> の実装

	/// <summary>識別子を返す.</summary>
	public int GetID()
	{
		return this.ID;
	}

	#endregion

	#region Public メソッド

	/// <summary>
	/// 指定レベルのデータを取得. Level 1 is Levels[0]; 0 or a level past the last gives null.
	/// </summary>
	public Level GetLevel(int iLevel)
	{
		if (this.Levels == null || iLevel <= 0 || iLevel > this.Levels.Length)
		{
			return null;
		}
		return this.Levels[iLevel - 1];
	}

	#endregion
}
