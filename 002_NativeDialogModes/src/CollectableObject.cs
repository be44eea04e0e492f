using UnityEngine;

/// <summary>
/// A pick-up the player's get area can touch; it is collected at most once.
/// </summary>
public class CollectableObject : MonoBehaviour
{
    #region 変数
    /// <summary>取得済みか.</summary>
    private bool mIsCollected = false;
    #endregion

    #region Public メソッド
    /// <summary>取得済みかどうか.</summary>
    public bool IsCollected()
    {
        return this.mIsCollected;
    }

    /// <summary>
    /// プレイヤーに取得された.
    /// Marks the pick-up collected and then lets it vanish.
    /// </summary>
    public virtual void Collect(PlayerController iTarget)
    {
        this.mIsCollected = true;
        this.Vanish();
    }

    /// <summary>消滅.</summary>
    public virtual void Vanish()
    {
        UnityEngine.Object.Destroy(this.gameObject);
    }
    #endregion
}
