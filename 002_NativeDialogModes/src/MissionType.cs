/// <summary>
/// Every value is implicit, so adding a member before the end shifts all later ones by one.
/// </summary>
public enum MissionType
{
	/// <summary>
	/// Many goals come in pairs, a base condition followed by the same condition with the time
	/// limit added.
	/// </summary>
	EQUAL_LESS_TIME,						// 制限時間以内に登り切る

	MAX_HP,									// 体力満タン
	MAX_HP_LESS_TIME,						// 体力満タン かつ 制限時間以内にクリア

	EQUAL_GREATER_HP,						// 残り体力以内にクリア
	EQUAL_GREATER_HP_EQUAL_LESS_TIME,		// 残り体力以内にクリア かつ 制限時間以内にクリア

	EQUAL_GREATER_TREASURE,					// お宝収集数
	EQUAL_GREATER_TOTAL_TREASURE,			// お宝総収集数

	EQUAL_GREATER_COIN,						// コイン収集数
	EQUAL_GREATER_TOTAL_COIN,				// コイン総収集数

	EQUAL_GREATER_PERFECT,					// パーフェクト回数
	EQUAL_GREATER_PERFECT_EQUAL_LESS_TIME,	// パーフェクト回数 かつ 制限時間以内にクリア

	EQUAL_GREATER_COMBO,					// コンボ数
	EQUAL_GREATER_COMBO_EQUAL_LESS_TIME,	// コンボ数 かつ 制限時間以内にクリア

	EQUAL_GREATER_SPECIAL,					// SPECIALパーフェクト回数
	EQUAL_GREATER_SPECIAL_EQUAL_LESS_TIME,	// SPECIALパーフェクト回数 かつ 制限時間以内にクリア

	EQUAL_GREATER_RANK,						// 最低ランク以内でクリア
	EQUAL_GREATER_RANK_EQUAL_LESS_TIME,		// 最低ランク以内でクリア かつ 制限時間以内にクリア

	EQUAL_LESS_ROPE,						// ロープキャパシティ以下でクリア
	EQUAL_LESS_ROPE_EQUAL_LESS_TIME,		// ロープキャパシティ以下でクリア かつ 制限時間以内にクリア

	NEVER_MISS,								// ミス無し
	NEVER_MISS_EQUAL_LESS_TIME,				// ミス無し かつ 制限時間以内にクリア

	NEVER_SLIP,								// 滑落なし
	NEVER_SLIP_EQUAL_LESS_TIME,				// 滑落なし かつ 制限時間以内にクリア

	NEVER_AID,								// 支援なし
	NEVER_AID_EQUAL_LESS_TIME,				// 支援なし かつ 制限時間以内にクリア

	/// <summary>
	/// This one has no time-limited partner, so the variant following it is the miss-count goal.
	/// </summary>
	EQUAL_GREATER_SPECIAL_JUMP_COUNT,			// ジャンプ回数以下で SPECIAL出現回数

	EQUAL_LESS_MISS,						// ミス回数以下でクリア
	EQUAL_LESS_MISS_EQUAL_LESS_TIME,		// ミス回数以下でクリア かつ 制限時間以内にクリア

	EQUAL_LESS_JUMP,						// ジャンプ回数以下でクリア

	/// <summary>
	/// The four gender goals close the list, the two plain ones before their time-limited versions.
	/// </summary>
	CLEAR_MAN,								// 敵を避けながら男でクリア
	CLEAR_WOMAN,							// 敵を避けながら女でクリア
	CLEAR_MAN_EQUAL_LESS_TIME,				// 制限時間以内に敵を避けながら男でクリア
	CLEAR_WOMAN_EQUAL_LESS_TIME,			// 制限時間以内に敵を避けながら女でクリア
}
