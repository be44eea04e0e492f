/// <summary>
/// NONE is 0, the default before a monster is placed.
/// </summary>
public enum MonsterState
{
    NONE,
    IDLE,       // 配置されたまま動いてない
    CLOSE,      // プレイヤーが近づいた（動く状態じゃない）
    ATTACK,     // 攻撃開始
    PATROL,     // 巡回している（現在は無し）
    MOVE,       // 移動行動
    PAUSE       // モンスター一時停止
}
