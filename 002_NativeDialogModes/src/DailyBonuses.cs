using System;
using UnityEngine;

/// <summary>
/// デイリーボーナス一覧シングルトン. 1日に1回、リストの順にボーナスを受け取れる.
/// </summary>
public class DailyBonuses : ST_XMLSingleton<DailyBonuses>, ST_ISaveLoad
{
	#region プロパティとフィールド

	/// <summary>データ保存用キー.</summary>
	private const string KEY = "DAILYBONUS";

	/// <summary>受け取る日のインデックスキー.</summary>
	private const string KEY_PAYABLE_INDEX = "PayableIndex";

	/// <summary>受け取れる数キー.</summary>
	private const string KEY_PAYABLE_COUNT = "PayableCount";

	/// <summary>最後に受け取れるようになった日付キー.</summary>
	private const string KEY_DATE = "Date";

	/// <summary>日付の書式. Ordinal order of the text is the order of the dates.</summary>
	private const string DATE_FORMAT = "yyyyMMdd";

	/// <summary>メニュー名.</summary>
	private const string MENU_NAME = "Menu_DailyBonus";

	/// <summary>ボーナスリスト（1日目から順）.</summary>
	public DailyBonus[] List;

	/// <summary>今日のボーナスのインデックス.</summary>
	private int mPayableIndex;

	/// <summary>受け取れる数（0 か 1）.</summary>
	private int mPayableCount;

	/// <summary>最後に受け取れるようになった日付.</summary>
	private string mDate;

	#endregion

	#region ST_ISaveLoad 実装メソッド

	void ST_ISaveLoad.Load(ST_GameData iGameData)
	{
		this.mPayableIndex = iGameData.GetInt(KEY_PAYABLE_INDEX, 0);
		this.mPayableCount = iGameData.GetInt(KEY_PAYABLE_COUNT, 0);
		this.mDate = iGameData.GetString(KEY_DATE, string.Empty);
	}

	void ST_ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetInt(KEY_PAYABLE_INDEX, this.mPayableIndex);
		iGameData.SetInt(KEY_PAYABLE_COUNT, this.mPayableCount);
		iGameData.SetString(KEY_DATE, this.mDate);
	}

	void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
	{
		// Nothing...
	}

	void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
	{
		// Nothing...
	}

	#endregion

	#region Public メソッド

	/// <summary>
	/// 受け取れるボーナスがあればデイリーボーナス画面を起動する. 起動したら true.
	/// </summary>
	public bool BootDailyBonusMenu(GameObject iResumeObject)
	{
		this.UpdateDate();

		if (this.mPayableCount <= 0 || this.GetDailyBonus(this.mPayableIndex) == null)
		{
			return false;
		}
		return ST_Singleton<ST_UIManager>.GetInstance().BootMenu(MENU_NAME, iResumeObject);
	}

	/// <summary>
	/// 今日のボーナスを付与する. Null when nothing is payable; the index stays on today's bonus
	/// until the next day.
	/// </summary>
	public DailyBonus PayDailyBonus()
	{
		if (this.mPayableCount <= 0)
		{
			return null;
		}

		DailyBonus aBonus = this.GetDailyBonus(this.mPayableIndex);
		if (aBonus == null)
		{
			return null;
		}

		aBonus.Pay();
		this.mPayableCount = 0;

		// Saved at once, so a bonus is never paid twice.
		ST_Singleton<ST_GameData>.GetInstance().Save();
		return aBonus;
	}

	public DailyBonus[] GetDailyBonuses()
	{
		return this.List;
	}

	/// <summary>ボーナス取得. An index outside the list gives null.</summary>
	public DailyBonus GetDailyBonus(int iIndex)
	{
		return (0 <= iIndex && iIndex < this.List.Length) ? this.List[iIndex] : null;
	}

	public int GetPayableBonusIndex()
	{
		return this.mPayableIndex;
	}

	public void SetPayableBonusIndex(int iIndex)
	{
		this.mPayableIndex = iIndex;
	}

	public int GetPayableBonusCount()
	{
		return this.mPayableCount;
	}

	public void SetPayableBonusCount(int iCount)
	{
		this.mPayableCount = iCount;
	}

	#endregion

	#region 内部メソッド

	/// <summary>
	/// 日付が変わっていれば1つ受け取れるようにする. After a paid day the next bonus in the list
	/// comes, wrapping to the first after the last; an unpaid bonus stays. A clock set back pays
	/// nothing more.
	/// </summary>
	private void UpdateDate()
	{
		string aToday = DateTime.Now.ToString(DATE_FORMAT, System.Globalization.CultureInfo.InvariantCulture);
		if (string.CompareOrdinal(aToday, this.mDate) <= 0)
		{
			return;
		}

		if (this.mDate != string.Empty && this.mPayableCount <= 0 && this.List.Length > 0)
		{
			this.mPayableIndex = (this.mPayableIndex + 1) % this.List.Length;
		}
		this.mPayableCount = 1;
		this.mDate = aToday;
	}

	#endregion

	#region 初期化

	protected override void Initialize()
	{
		this.mPayableIndex = 0;
		this.mPayableCount = 0;
		this.mDate = string.Empty;

		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}

	#endregion
}
