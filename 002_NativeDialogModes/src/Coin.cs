using UnityEngine;

/// <summary>
/// A coin pick-up; the coin itself is the item handed to the player, with its count.
/// </summary>
public class Coin : CollectableItem<Coin>
{
    #region 変数
    /// <summary>コイン数.</summary>
    public int Count = 1;
    #endregion

    #region Public メソッド
    /// <summary>コイン数を返す.</summary>
    public int GetCount()
    {
        return this.Count;
    }
    #endregion

    #region Unity メソッド
    private void Awake()
    {
        // コイン格納.
        this.SetItem(this);
    }
    #endregion
}
