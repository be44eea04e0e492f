using UnityEngine;

/// <summary>
/// NONE is 0, so a parameter that was never set reads as NONE rather than a real bonus.
/// </summary>
public enum ParameterType
{
	NONE,
	WIND_RESIST,			//耐風性能アップ
	TREASURE_SENSOR,		//宝物センサー
	COIN_AREA,				//コイン取得可能領域アップ
	SHORT_STAN,				//短時間スタン確率軽減
    MONSTER_RESIST,	        //モンスター撃退確率
    ROPE_RECOVERY,	        // ロープ回復確率
    AID_APPEARANCE_UP,      // 支援出現率増加
	HEALTH_RECOVERY_UP,
}
