/// <summary>
/// Values are implicit from 0 in declaration order, so adding a member anywhere but the end
/// renumbers every later one.
/// </summary>
public enum AchievementType
{
    TUTORIAL_CLEAR,					// チュートリアルクリア
    STAGE_CLEAR,					// ステージのクリア数
    CLEAR_ALL_RANK_S,				// ステージレベル制覇
    MISSION_COMPLETE_RATE,			// ミッション達成率
    CLEAR_NO_DAMAGE,				// 無傷クリア
    UNLOCK_ALL_SKILL,				// 全スキル解放
    COIN_TOTAL,						// ゲットしたコイン
    COIN_GREATEST,					// コイン獲得する1回プレイで
    COMBO,							// コンボ数
    UNLOCK_ALL_TREASURE,			// お宝収集
    UNLOCK_ALL_COSTUME,				// コスチューム収集
}
