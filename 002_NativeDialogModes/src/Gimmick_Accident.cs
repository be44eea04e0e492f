/*
 * Switch gimmick that registers an accident with the AccidentController when triggered. After base
 * setup, SetUp sizes its BoxCollider or SphereCollider from the gimmick range. Activate sets the
 * switch state to the result of RegisterAccident. Registration is attempted at most once per
 * instance, and only while play is running and the player is alive and holding the wall.
 */
using UnityEngine;

public class Gimmick_Accident : Gimmick_Switch
{
    public Transform DebugGuid;

    #region メンバ変数

    bool mWasRegister;

    #endregion

    #region メソッド

    public float GetEntryTime()
    {
        return GetParameter().EntryTime;
    }

    public float GetTargetValue()
    {
        return GetParameter().TargetValue;
    }

    /*
     *  @brief  セットアップ
     *  @param  [in] ギミック情報
     *  @retval なし
     */
    public override void SetUp(Gimmick iGimmick)
    {
        base.SetUp(iGimmick);

        if (GetComponent<BoxCollider>() != null)
        {
            BoxCollider aCollider = GetComponent<BoxCollider>();
            // The range sets the box width, with fixed height 6 and depth 1: a range of 4 gives a
            // 4 by 6 by 1 box.
            aCollider.size = new Vector3(GetRange(), 6.0f, 1.0f);

            if (DebugGuid != null)
            {
                // The debug guide is scaled to match the trigger box.
                DebugGuid.localScale = aCollider.size;
            }
        }
        else if (GetComponent<SphereCollider>() != null)
        {
            SphereCollider aCollider = GetComponent<SphereCollider>();
            // The box is checked first; the sphere radius is used only when no BoxCollider is
            // present.
            aCollider.radius = GetRange();
        }
    }

    /*
     *  @brief  イベント要素を発動
     *  @param  衝突したプレイヤー
     *  @retval なし
     */
    protected override void Activate(Collider iCollider)
    {
        // 成功時にスイッチが反応する
        SetActive(RegisterAccident());
    }

    #endregion

    #region つなぎ

    /*
     *  @brief  この Accident を登録
     *  @param  なし
     *  @retval 登録したかどうか
     */
    bool RegisterAccident()
    {
        // プレイ中でなければならない
        if (ST_Singleton<ClimbDownManager>.GetInstance().isPlaying == false)
        {
            return false;
        }

        // 倒れている場合は登録できない
        if (ST_Singleton<ClimbDownManager>.GetInstance().player.IsDead() == true)
        {
            return false;
        }

        // 壁に掴まっていなければならない
        if (ST_Singleton<ClimbDownManager>.GetInstance().player.IsOnWall() == false)
        {
            return false;
        }

        // 既に登録済み
        if (mWasRegister == true)
        {
            return false;
        }
        // The flag is set before TryRegister, so a refused registration is still never retried by
        // this instance.
        mWasRegister = true;

        // 事故起動
        AccidentController anAccidentController = ST_Singleton<ClimbDownManager>.GetInstance().accidentController;
        // The switch becomes active only when the controller accepts the accident of this type.
        return anAccidentController.TryRegister(this, GetParameter().AccidentType);
    }
    #endregion

    #region イベントハンドラ

    /*
     *  @brief  破棄
     *  @param  なし
     *  @retval なし
     */
    void OnDestroy()
    {

    }
#endregion
}
