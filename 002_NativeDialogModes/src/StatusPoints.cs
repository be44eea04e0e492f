/*
 * Keeps one shared pool of status points: a total owned and a count already spent, each held
 * between 0 and a cap. The difference is what can still be spent. Initialize leaves the cap at 0,
 * so SetPointMax has to run before values are loaded or added; otherwise every clamp squeezes them
 * to 0. Both additions go through AddClamped, which also pins a wrapped int sum to the nearer
 * bound.
 */
using UnityEngine;

/// <summary>
/// ステータスポイントのプール. 全プレイヤー共通で、所持総数と使用済み数を保存する.
/// </summary>
public class StatusPoints : ST_Singleton<StatusPoints>, ST_ISaveLoad
{
	#region プロパティとフィールド

	/// <summary>データ保存用キー.</summary>
	private const string KEY = "STATUSPOINT";

	/// <summary>所持総数キー.</summary>
	private const string KEY_TOTAL = "TotalPoint";

	/// <summary>使用済み数キー.</summary>
	private const string KEY_USED = "UsedPoint";

	/// <summary>所持できる上限.</summary>
	private int mPointMax;

	/// <summary>所持総数.</summary>
	private int mTotalPoint;

	/// <summary>使用済み数（各プレイヤーのステータスに振ったポイントの合計）.</summary>
	private int mUsedPoint;

	#endregion

	#region ST_ISaveLoad 実装メソッド

	void ST_ISaveLoad.Load(ST_GameData iGameData)
	{
		// The cap is set by GameInitializer before the load, so both values pass the clamp.
		this.mTotalPoint = Mathf.Clamp(iGameData.GetInt(KEY_TOTAL, 0), 0, this.mPointMax);
		this.mUsedPoint = Mathf.Clamp(iGameData.GetInt(KEY_USED, 0), 0, this.mPointMax);
	}

	void ST_ISaveLoad.Save(ST_GameData iGameData)
	{
		iGameData.SetInt(KEY_TOTAL, this.mTotalPoint);
		iGameData.SetInt(KEY_USED, this.mUsedPoint);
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

	/// <summary>所持上限を設定.</summary>
	public void SetPointMax(int iPoint)
	{
		// A negative cap becomes 0.
		this.mPointMax = Mathf.Max(iPoint, 0);
	}

	/// <summary>所持上限を取得.</summary>
	public int GetPointMax()
	{
		return this.mPointMax;
	}

	/// <summary>所持総数を取得.</summary>
	public int GetTotalPoint()
	{
		return this.mTotalPoint;
	}

	/// <summary>所持総数に加算（マイナスは減算）. 0..上限に収める.</summary>
	public void AddTotalPoint(int iPoint)
	{
		// With a cap of 100, a total of 90 plus 20 gives 100, and 90 minus 120 gives 0.
		this.mTotalPoint = AddClamped(this.mTotalPoint, iPoint);
	}

	/// <summary>まだ振っていないポイント数を取得.</summary>
	public int GetUsablePoint()
	{
		// For example, a total of 10 with 4 used gives 6.
		return this.mTotalPoint - this.mUsedPoint;
	}

	/// <summary>使用済み数に加算（マイナスは返却）.</summary>
	public void AddUsedPoint(int iPoint)
	{
		this.mUsedPoint = AddClamped(this.mUsedPoint, iPoint);
	}

	#endregion

	#region 内部メソッド

	/// <summary>0..上限に収めて加算する. int の桁あふれは上限・下限に寄せる.</summary>
	private int AddClamped(int iBefore, int iPoint)
	{
		int lAfter = Mathf.Clamp(iBefore + iPoint, 0, this.mPointMax);
		// If a positive add wraps past int.MaxValue, the sum turns negative and the clamp gives 0.
		// Since that is below the old value, the result is set to the cap. For example,
		// 2,000,000,000 plus 500,000,000 with a cap of 100 ends at 100, not 0.
		if (iPoint > 0 && lAfter < iBefore)
		{
			lAfter = this.mPointMax;
		}
		else if (iPoint < 0 && lAfter > iBefore)
		{
			lAfter = 0;
		}
		return lAfter;
	}

	#endregion

	#region 初期化

	protected override void Initialize()
	{
		// The cap stays 0 until SetPointMax is called.
		this.mPointMax = 0;
		this.mTotalPoint = 0;
		this.mUsedPoint = 0;

		// Registering hands this pool to ST_GameData under KEY, and Load and Save then read and
		// write it there.
		ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
	}

	#endregion
}
