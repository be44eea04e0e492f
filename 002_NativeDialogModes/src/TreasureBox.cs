/*
 * Each box in the scene holds one Treasure and shows its model. The model is loaded by treasure
 * ID, created at the box's position and parented to the box.
 */
using System;
using UnityEngine;

public class TreasureBox : CollectableItem<Treasure>
{
    #region 変数
    private Transform mTreasureObject;
    #endregion

    #region Public メソッド
    /// <summary>
    /// 初期化.
    /// </summary>
    public void SetUp(Treasure iTreasure)
    {
        // コイン格納.
        this.SetItem(iTreasure);
        
        // コインオブジェクト生成.
        string lTreasureName = string.Format("Treasures/Treasure_{0:000}", iTreasure.GetID());
        Transform lTransform = ST_Singleton<ST_Resources>.GetInstance().Get<Transform>(lTreasureName);
        this.mTreasureObject = ST_Singleton<ST_SceneManager>.GetInstance().Instantiate<Transform>(lTransform, this.transform.position, Quaternion.identity);
        // Parenting makes the model move with the box and lets Vanish destroy it together with the
        // box.
        this.mTreasureObject.parent = this.transform;
    }
    public override void Vanish()
    {
        // 即死.
        UnityEngine.Object.Destroy(this.gameObject);
    }
    #endregion
}
