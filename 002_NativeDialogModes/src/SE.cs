using UnityEngine;

/// <summary>
/// Explicit values resume counting from the last one set, so inserting a member only shifts values
/// up to the next explicit assignment.
/// </summary>
public enum SE
{
	NONE,
	
	TAP_BUTTON,
	APPROVE,
	CANCEL,
	PAGE_SWIPE,
	TITLE_START,
	SKILL_UNLOCK,			// スキルが解放された時の音
	STATUS_ADD,				// ステータスが加算された時の音
	STATUS_SUB,				// ステータスが減算された時の音
	STATUS_RESET,			// ステータスがリセットされた時の音
	COSTUME_CHANGE,			// コスチュームを変更する時の音
	TO_STAGESELECT,			// スワイプ時に演出で鳴る音
	
	/// <summary>
	/// This shares value 1 with TAP_BUTTON, so the two compare equal and play the same cue.
	/// </summary>
	_OPTION_SE_VOLUME_CHECK = 1,
	
	/// <summary>
	/// START_PLAY is pinned at 14, leaving 12 and 13 unnamed after TO_STAGESELECT at 11.
	/// </summary>
	START_PLAY = 14,
	
	/// <summary>
	/// Pinned at 18, so RING_PARFECT through COIN run 19 to 26.
	/// </summary>
	RING_MISS = 18,			// MISS時
	RING_PARFECT,			// パーフェクト時
	RING_GOOD,				// グッド時
	RING_BAD,				// バッド時
	JUMP,                   // 次のハンドに動く時
	LANDED,                 // ハンドにキャッチまチトッタ時

	ACCIDENT_SUCCESS,          // 支援の成功
	ACCIDENT_MISS,              // 支援の失敗

	COIN,                   // コインゲット
	/// <summary>
	/// Pinned at 28, leaving 27 unnamed after COIN.
	/// </summary>
	TREASURE_BOX = 28,		// お宝獲得

	RANK = 30,				// ゲーム終了してランクが出た時

	TITLE_LOGO = 35,		// タイトルロゴが出た時

	BEGIN_PERFECT,			// 始めにPERFECTが表示された時

	CLEAR_MISSION,			// ミッションコンプリート
	WARP,					// ワープ
	HIT_ROCKFALL,			// 落石に当たった時
	HIT_RUBBLE,				// 瓦礫に当たった時 (天井からロープの部分)
	THUNDER,				// 落雷 (地面の部分)
	/// <summary>
	/// THUNDER is 41, so 42 and 43 have no name here.
	/// </summary>
	THUNDER2 = 44,			// 落雷2 (天井の部分)
	TINGLY,					// ビリビリ電撃
	PUSH_1,					// 岩が落ちてくる時

	/// <summary>
	/// PUSH_1 ends at 46; BLADE restarts at 49, making BLADE_HIT 50, ABJECTION 51, DYING_HP 52.
	/// </summary>
	BLADE = 49,				// 刃物
	BLADE_HIT,				// 刃物に当たった時
	
	ABJECTION,				// 無念になり落ちる時

	DYING_HP,				// 体力が危ない時

	/// <summary>
	/// Pinned at 54; TIME_COUNT through ATTACK_BIRD run 55 to 59.
	/// </summary>
	TIME_COUNT_START = 54,	// タイム表示された時
	TIME_COUNT,				// カウント中
	
	SPRAY,					// スプレー
	
	RECOVERY,				// ロープ回復
	
	ATTACK_LIZARD,			// ヤモリが攻撃しに来た時
	ATTACK_BIRD,			// チョウ鳥が攻撃しに来た時

	/// <summary>
	/// Pinned at 61, so STAGE_UNLOCK through DEAD are 62 to 66.
	/// </summary>
	GUST = 61,				// 突風の予兆

	STAGE_UNLOCK,			// ステージが解放された時
	
	SHOOT_ARROW,			// 矢を放った時
	
	FREEZE,					// 凍結
	
	INSECTS,				// 虫
	
	DEAD, 					// Frees! PLAYER DEAD!
}
