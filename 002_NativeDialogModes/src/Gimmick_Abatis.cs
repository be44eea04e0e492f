/*
 * Trap that deals HP damage once when the player's collider enters its trigger, and only while the
 * ClimbDownManager is playing and not paused. The damage amount comes from GetAttackDamage, and
 * the hit effect ID comes from the gimmick parameters.
 */
using UnityEngine;

public class Gimmick_Abatis : Gimmick_Base
{
    public string EffectPath;

    #region メンバ変数

    bool         mIsAttacked;  // この判定の中で一度だけ当たったかを CP 制御するフラグ

    PlayerController mTarget;

    #endregion

    #region イベントハンドラ

    /*
     *  @brief  トリガー判定で侵入した時
     *  @param  [in] 触れたコライダー
     *  @retval なし
     */
    void OnTriggerEnter(Collider iCollider)
    {
        // 多段ヒットしない
        if (mIsAttacked == true)
        {
            // The flag is set after the first hit and never cleared here, so each instance damages
            // the player at most once.
            return;
        }

        // プレイヤー以外は除外
        if (iCollider.gameObject.layer != (int)Layer.PLAYER)
        {
            // Compares the collider's layer with the player layer, ignoring every other object.
            return;
        }

        ClimbDownManager anManager = ST_Singleton<ClimbDownManager>.GetInstance();

        // モード以外は除外
        if (anManager.isPlaying == false)
        {
            return;
        }

        // 停止中は除外
        if (anManager.isPause == true)
        {
            return;
        }

        // ダメージを適用
        mTarget = ST_Singleton<ClimbDownManager>.GetInstance().player;

        PlayerController.Damage aDamage = new PlayerController.Damage(GetAttackDamage(), DamageType.HP);
        aDamage.SetEffectID(GetParameter().HitEffectID);
        // The damage is queued as a condition on the player rather than applied to health
        // directly.
        mTarget.AddCondition(aDamage);

        // 一度ヒット
        mIsAttacked = true;
    }

    #endregion

    #region メソッド

    /*
     *  @brief  更新後処理
     *  @param  なし
     *  @retval なし
     */
    void LateUpdate()
    {
    }
#endregion
}
