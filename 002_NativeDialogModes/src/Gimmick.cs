using UnityEngine;

/// <summary>
/// One gimmick placement. Its identity is LayoutID, not GimmickID, so two placements of the same
/// gimmick stay distinct.
/// </summary>
[System.Serializable]
public class Gimmick : ST_IIdentifiable<int>
{
#region パブリック

    /// <summary>
    /// Up to four typed parameters are read through these kinds. NONE marks an unused slot.
    /// </summary>
    public enum ParameterType
    {
        // :注意: タイプを追加したら、 GameData.Server.Master_Dungeon_Gimmick を修正すること
        NONE,

        AD,                     // 攻撃力
        AD_PER_SECOND,          // 攻撃力（秒間）
        STAN,                   // 気絶
        HEALTH_RECOVERY,        // HP 回復
        PROBABILITY,            // 発生率
        COOLTIME,               // クールタイム
        DURATION,               // 持続時間
        SPEED,                  // 移動速度
        MOVE_RANGE,             // 移動距離
        ATTACK_RANGE,           // 攻撃範囲
        RANGE,                  // 範囲
    }


    public int               LayoutID;              // Stage 上の配置 ID
    public int               GimmickID;             // ギミック ID

    public ParameterType     ParameterType1;        // パラメータ種別1
    public float             Parameter1;            // パラメータ値1
    public ParameterType     ParameterType2;        // パラメータ種別2
    public float             Parameter2;            // パラメータ値2
    public ParameterType     ParameterType3;        // パラメータ種別3
    public float             Parameter3;            // パラメータ値3
    public ParameterType     ParameterType4;        // パラメータ種別4
    public float             Parameter4;            // パラメータ値4
        
    public int               HitEffectID;            // Hit Effect ID
    public int               MonsterID;             // Monster ID
    public Accident          AccidentType;          // 事故種別
    public float             EntryTime;             // Entry開始時間
    public float             TargetValue;           // Target開始値

#endregion

#region ST_IIdentifiable<int>

    /// <summary>
    /// Identifies the placement on the stage, so duplicate GimmickIDs are allowed.
    /// </summary>
    public int GetID()
    {
        return LayoutID;
    }

#endregion

#region メソッド

    public int GetGimmickID()
    {
        return GimmickID;
    }

    #endregion
}
