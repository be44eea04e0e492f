using System;
using UnityEngine;

/// <summary>
/// コイン管理シングルトン. 所持数、累積取得数、1回のプレイでの最大取得数を保存する.
/// </summary>
public class Coins : ST_Singleton<Coins>, ST_ISaveLoad
{
	#region プロパティとフィールド

	/// <summary>データ保存用キー.</summary>
	private const string KEY = "COIN";

	/// <summary>所持コイン数キー.</summary>
	private const string KEY_POSSESS = "PossessCount";

	/// <summary>累積コイン数キー.</summary>
	private const string KEY_ACCUMULATED = "AccumulatedCount";

	/// <summary>最大取得コイン数キー.</summary>
	private const string KEY_GREATEST = "GreatestCount";

	/// <summary>所持コイン数.</summary>
	private int mPossessCount;

	/// <summary>累積コイン数.</summary>
	private int mAccumulatedCount;

	/// <summary>1回のプレイでの最大取得コイン数.</summary>
	private int mGreatestCount;

	#endregion

	#region ST_ISaveLoad 実装メソッド

	void ST_ISaveLoad.Load(ST_GameData iGameData)
	{
		// Every count loads through its setter, so a saved value passes the same clamp.
		this.SetPossessCount(iGameData.GetInt(KEY_POSSESS, 0));
		this.mAccumulatedCount = Mathf.Clamp(iGameData.GetInt(KEY_ACCUMULATED, 0), 0, Game.COIN_MAX);
		this.mGreatestCount = Mathf.Clamp(iGameData.GetInt(KEY_GREATEST, 0), 0, Game.COIN_MAX);
	}

	void ST_ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetInt(KEY_POSSESS, this.mPossessCount);
		iGameData.SetInt(KEY_ACCUMULATED, this.mAccumulatedCount);
		iGameData.SetInt(KEY_GREATEST, this.mGreatestCount);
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

	/// <summary>所持コイン数を設定.</summary>
	public void SetPossessCount(int iCount)
	{
		// Counts always stay within 0..99999999.
		this.mPossessCount = Mathf.Clamp(iCount, 0, Game.COIN_MAX);
	}

	/// <summary>所持コイン数取得.</summary>
	public int GetPossessCount()
	{
		return this.mPossessCount;
	}

	/// <summary>所持コイン数に加算する（マイナスは消費）.</summary>
	public void AddPossessCount(int iCount)
	{
		this.mPossessCount = AddClamped(this.mPossessCount, iCount);

		// Coins gained also count toward the accumulated total; spending leaves it as it is.
		if (iCount > 0)
		{
			this.mAccumulatedCount = AddClamped(this.mAccumulatedCount, iCount);
		}
	}

	/// <summary>累積コイン数取得.</summary>
	public int GetAccumulatedCount()
	{
		return this.mAccumulatedCount;
	}

	/// <summary>1回のプレイでの取得コイン数を通知. 最大値だけを残す.</summary>
	public void SetGreatestCount(int iCount)
	{
		// Called with every run's count, so only a higher one replaces the record.
		this.mGreatestCount = Mathf.Max(this.mGreatestCount, Mathf.Clamp(iCount, 0, Game.COIN_MAX));
	}

	/// <summary>1回のプレイでの最大取得コイン数取得.</summary>
	public int GetGreatestCount()
	{
		return this.mGreatestCount;
	}

	#endregion

	#region 内部メソッド

	/// <summary>0..COIN_MAX に収めて加算する. int の桁あふれは上限・下限に寄せる.</summary>
	private static int AddClamped(int iBefore, int iCount)
	{
		int lAfter = Mathf.Clamp(iBefore + iCount, 0, Game.COIN_MAX);

		// A positive add that produced a drop can only come from wrap-around, so it is pinned to
		// the maximum; a negative add that produced a rise is pinned to 0.
		if (iCount > 0 && lAfter < iBefore)
		{
			lAfter = Game.COIN_MAX;
		}
		else if (iCount < 0 && lAfter > iBefore)
		{
			lAfter = 0;
		}
		return lAfter;
	}

	#endregion

	#region 初期化

	protected override void Initialize()
	{
		this.mPossessCount = 0;
		this.mAccumulatedCount = 0;
		this.mGreatestCount = 0;

		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}

	#endregion
}
