using System;
using UnityEngine;

/// <summary>
/// 1日分のデイリーボーナス.
/// </summary>
[Serializable]
public class DailyBonus
{
	public BonusType	Type;			// 種類
	public int			Count;			// 数

	/// <summary>メッセージキー.</summary>
	private const string MESSAGE_FORMAT = "DailyBonus_Message_{0}";

	/// <summary>獲得メッセージ取得. The text takes the count, e.g. "You got {0} coins!".</summary>
	public string GetMessage()
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(string.Format(MESSAGE_FORMAT, this.Type), this.Count);
	}

	/// <summary>ボーナスを付与する.</summary>
	public void Pay()
	{
		switch (this.Type)
		{
		case BonusType.COIN:
			ST_Singleton<Coins>.GetInstance().AddPossessCount(this.Count);
			break;
		}
	}
}
