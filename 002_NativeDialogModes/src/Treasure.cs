/*
 * Holds one treasure's ID, price and accumulated coin count, with the count kept between 0 and
 * 99999999 by the setter. AddAccumulatedCount goes through that setter and returns only the change
 * that was actually applied.
 */
using System;
using UnityEngine;

[System.Serializable]
public class Treasure : ST_IIdentifiable<int>
{
    public int ID;

    public int Price;

    /// <summary>累積コイン数.</summary>
    private int mAccumulatedCount;

    #region ST_IIdentifiable<int> の実装

    /// <summary>識別子を返す.</summary>
    public int GetID()
    {
        return this.ID;
    }
    #endregion

   #region Public メソッド

    /// <summary>累積コイン数を設定.</summary>
    public void SetAccumulatedCount(int iCoin)
    {
        // Clamping means a value from saved data or from an addition can never leave the range 0
        // to 99999999.
        this.mAccumulatedCount = Mathf.Clamp(iCoin, 0, 99999999);
    }

    /// <summary>累積コイン数取得.</summary>
    public int GetAccumulatedCount()
    {
        return this.mAccumulatedCount;
    }

    /// <summary>現在のコイン数に加算・取得する.</summary>
    public int AddAccumulatedCount(int iCoin)
    {
        bool lIsPositive = (iCoin > 0);

        int lBefore = this.GetAccumulatedCount();

        this.SetAccumulatedCount(lBefore + iCoin);

        // This is the real change after clamping, which can differ from iCoin. For example,
        // 99999990 plus 20 is stored as 99999999, so this gives 9.
        int lAdditinoalQuantity = this.GetAccumulatedCount() - lBefore;

        if (lIsPositive)
        {
            // A positive add that overflows int wraps to a negative sum, which clamps to 0 and
            // makes the difference negative. For example, 99999999 plus int.MaxValue wraps this
            // way, so the count is pinned back at the maximum instead.
            if (lAdditinoalQuantity < 0)
            {
                this.SetAccumulatedCount(99999999);
            }
        }
        else
        {
            // A zero or negative iCoin must never raise the count, so any rise is undone to 0.
            if (lAdditinoalQuantity > 0)
            {
                this.SetAccumulatedCount(0);
            }
        }
        return this.GetAccumulatedCount() - lBefore;
    }
    #endregion
}
