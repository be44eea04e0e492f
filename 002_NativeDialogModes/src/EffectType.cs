using UnityEngine;

/// <summary>
/// NONE is 0, and the rest count up in order, so new kinds belong after STAN to keep existing
/// values.
/// </summary>
public enum EffectType
{
    NONE,
    HIT,										// 敵や罠による当たり判定 わかりやすいエフェクト
    SCALD,										// 火傷 (オレンジの湯気が周りに出てるエフェクト)
    FREEZE,										// 凍結 (青
    SHOCK,										// 感電 (黄 乱雑な線)
    POISON,                                     // 毒	(緑の煙
    SAP,                                        // 吸血 (赤
    TREASURE,									// お宝
	KNOCKBACK,
	HEAL,
	STAN
}
