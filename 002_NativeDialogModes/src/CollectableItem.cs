using UnityEngine;

/// <summary>
/// A pick-up that carries an item; the item goes to PlayerController.OnCollect once, on the first
/// collect.
/// </summary>
public class CollectableItem<T> : CollectableObject
{
    #region 変数
    /// <summary>格納アイテム.</summary>
    private T mItem;
    #endregion

    #region Public メソッド
    /// <summary>
    /// プレイヤーに取得された.
    /// </summary>
    public override void Collect(PlayerController iTarget)
    {
        // A second collect is ignored, so the item is handed over only once.
        if (this.IsCollected())
        {
            return;
        }

        if (iTarget != null)
        {
            iTarget.OnCollect<T>(this.mItem);
        }
        base.Collect(iTarget);
    }
    #endregion

    #region Protected メソッド
    /// <summary>アイテム格納.</summary>
    protected void SetItem(T iItem)
    {
        this.mItem = iItem;
    }
    #endregion
}
