/*
 * Singleton list of player characters that saves and loads their progress through the game data
 * store. Initialize builds an ID lookup over List, registers itself under KEY and initializes each
 * player. Load and Save walk every player, reading or writing its unlock flag, four status points,
 * skin unlocks, current skin and skill levels under player-ID-prefixed keys. They also handle the
 * current player ID. Load falls back to the first listed player when the stored ID is unknown.
 */
using UnityEngine;
using System.Collections.Generic;

/*
 * プレイヤー群シングルトン
 * <説明>
 * ・ルーム画面とかで使うアレです
 */

public class Players : ST_XMLSingleton <Players> , ST_ISaveLoad {
    
    //セーブデータのパスに使われる名前を決める為に使われている処理です。
	private const string 	KEY = "PLAYER"; 





	// -----

	private const string FORMAT_PLAYER_PREFIX = "Player_{0:000}";
	/// <summary>
	/// Skin keys use gender and skin ID rather than player ID; for example, gender 1 and skin 5
	/// give PlayerSkin_01_005.
	/// </summary>
	private const string FORMAT_SKIN_PREFIX = "PlayerSkin_{0:00}_{1:000}";
	private const string FORMAT_SKILL_PREFIX = "PlayerSkill_{0:000}";


	private const string KEY_CURRENT = "CurrentID";
	private const string KEY_CURRENT_SKIN = "CurrentSkinID";
	

	private const string KEY_UNLOCKED = "Unlocked";
	
	// ステータス：ジャンプ飛距離
	private const string	KEY_JUMP_DISTANCE	= "JumpDistance";
	// ステータス：耐久力
	private const string	KEY_ROPE_TOUGHNESS		= "RopeToughness";
	// ステータス：かかる負荷
	private const string	KEY_JUMP_EASILY		= "JumpEasily";
	// ステータス：スタミナ回復スピード
	private const string	KEY_GAUGE_SPEED		= "GaugeSpeedRate";
	// ステータス：ヘルス
	private const string	KEY_HEALTH			= "Health";
	// ステータス：足場の抵抗を軽減
	private const string	KEY_FOOT_GRIP		= "FootGrip";
	
	// スキル：レベル
	private const string	KEY_LEVEL			= "Level";



	public Player[] List;


	private PlayerDictionary	mPlayerMap;

	private Player				mCurrent;





	//-- 固有メソッド --

	// セーブ対応処理
	void ST_ISaveLoad.Load(ST_GameData iGameData)
	{	
		foreach (Player player in GetPlayers()) {
			string prefix = string.Format (FORMAT_PLAYER_PREFIX, player.ID);
			
			// Missing keys default to locked and zero points.
			player.SetUnlocked (iGameData.GetBool(prefix, KEY_UNLOCKED, false));
			
			player.GetStatus(StatusType.JUMP_DISTANCE).SetPoint(iGameData.GetInt(prefix, KEY_JUMP_DISTANCE, 0));
			player.GetStatus(StatusType.ROPE_TOUGHNESS).SetPoint(iGameData.GetInt(prefix, KEY_ROPE_TOUGHNESS, 0));
			player.GetStatus(StatusType.HEALTH).SetPoint(iGameData.GetInt(prefix, KEY_HEALTH, 0));
			player.GetStatus(StatusType.FOOT_GRIP).SetPoint(iGameData.GetInt(prefix, KEY_FOOT_GRIP, 0));
			
			// The skin flagged Default supplies the fallback current-skin ID. If several are
			// flagged, the last one wins; if none is flagged, the ID stays 0.
			int defaultId = 0;
			foreach (Player.Skin skin in player.Skins ) {
				string skinPrefix = string.Format (FORMAT_SKIN_PREFIX, (int)player.Gender, skin.ID);
				skin.SetUnlocked (iGameData.GetBool(skinPrefix, KEY_UNLOCKED, false));
				
				if (skin.Default) {
					defaultId = skin.GetID();
				}
			}
			player.SetCurrentSkin( player.GetSkin(iGameData.GetInt(prefix, KEY_CURRENT_SKIN , defaultId)) );
			
			foreach (Skill skill in ST_Singleton <Skills>.GetInstance ().GetSkills()) {
				string skillPrefix = string.Format(FORMAT_SKILL_PREFIX , skill.GetID() );
				
				// Skill levels sit under the player prefix with a per-skill key such as
				// PlayerSkill_003Level, for every skill the Skills singleton lists.
				int level = iGameData.GetInt(prefix , skillPrefix + KEY_LEVEL , 0);
				
				player.SetSkillLevel(skill.GetID() , level);
			}
		}
		
		// Defaults to ID 1; GetPlayer returns null for IDs not in the map, and the next check
		// replaces that with List[0].
		SetCurrent (GetPlayer (iGameData.GetInt(KEY_CURRENT , 1) )); //最初の一人目の処理
		if (mCurrent == null) {
			mCurrent = List[0]; //最初の一人目の処理
		}
	}

	void ST_ISaveLoad.Save(ST_GameData iGameData)
	{
		foreach (Player player in GetPlayers()) //事前にプレイヤーをセットしていてデフォ値設定に過ぎない
		{
			string prefix	= string.Format ( FORMAT_PLAYER_PREFIX , player.ID );
			
			iGameData.SetBool		(prefix	, KEY_UNLOCKED , player.IsUnlocked () );
			
			iGameData.SetInt		(prefix	, KEY_JUMP_DISTANCE	, player.GetStatus(StatusType.JUMP_DISTANCE).GetPoint () );
			iGameData.SetInt		(prefix	, KEY_ROPE_TOUGHNESS , player.GetStatus(StatusType.ROPE_TOUGHNESS).GetPoint () );
			iGameData.SetInt		(prefix	, KEY_HEALTH , player.GetStatus(StatusType.HEALTH).GetPoint () );
			iGameData.SetInt		(prefix	, KEY_FOOT_GRIP , player.GetStatus(StatusType.FOOT_GRIP).GetPoint () );
			
			foreach (Player.Skin skin in player.Skins ) {
				string skinPrefix	= string.Format ( FORMAT_SKIN_PREFIX , (int)player.Gender , skin.ID );
				
				iGameData.SetBool		(skinPrefix	, KEY_UNLOCKED , skin.IsUnlocked () );
			}

			// A player with no current skin is saved as skin 0.
			int id = player.GetCurrentSkin() != null ? player.GetCurrentSkin().GetID() : 0;
			iGameData.SetInt		(prefix	, KEY_CURRENT_SKIN , id);

			// スキルレベル
			foreach( int skillId in player.GetSkillLevels().Keys ){
				string skillPrefix	= string.Format ( FORMAT_SKILL_PREFIX , skillId );
				
				iGameData.SetInt		(prefix	, skillPrefix + KEY_LEVEL , player.GetSkillLevels()[skillId] );
			}
		}
		
		// Needs mCurrent set, which Load ensures whenever List is non-empty.
		iGameData.SetInt		(KEY_CURRENT , mCurrent.ID );
	}

	void ST_ISaveLoad.ResetBegin(ST_GameData iGameData) {
	}

	void ST_ISaveLoad.ResetEnd(ST_GameData iGameData) {
	}

	public Player[] GetPlayers()
	{
		return List;
	}

	// プレイヤー取得
	public Player GetPlayer(int iID) {
		// Returns null rather than throwing when the ID is unknown.
		return mPlayerMap.ContainsKey ( iID ) ? mPlayerMap [ iID ] : null;
	}

	// プレイヤー取得
	public Player GetPlayer(Gender iGender) {
		foreach (var player in List) {
			if (player.Gender == iGender) return player;
		}
		return null;
	}

    //複数キャラに違いすぎるスキンがあるから、他と被らないユニークIDにしている
	// プレイヤー取得
	public Player GetPlayer(Player.Skin iSkin) {
		 foreach (var player in List) {
			foreach (var skin in player.Skins) {
				// Compares the given skin's player ID with each player and its skin ID with that
				// player's skins; the player check repeats for every skin.
				if( player.GetID() == iSkin.GetPlayerID() && 
				    skin.GetID() == iSkin.GetID() ){
					return player;
				}
			}
		}
		return null;
	}

	// スキンをすべて解除しているか
	public bool IsCompleteSkin () {
		// スキン解除しているかチェック
		foreach (var player in List) {
			// True only if every player has all skins unlocked; an empty List gives true.
			if (player.IsUnlockedSkinAll () == false) {
				// 解除していない
				return false;
			}
		}
		return true;
	}


	// 設定
	public void SetCurrent ( Player iPlayer ) {
		mCurrent = iPlayer;
	}

	// 取得
	public Player GetCurrent () {
		return mCurrent;
	}
	
	// ステータス最大値取得
	public static float GetMaxValue ( StatusType iType ) {
		float value = 0f;
		// Types not listed return 0.
		switch (iType) {
			// ヘルス
		case StatusType.HEALTH:
			value = 70;
			break;
			// ジャンプ飛距離
		case StatusType.JUMP_DISTANCE:
			value = 6;
			break;
			// ロープの耐久力UP
		case StatusType.ROPE_TOUGHNESS:
			value = 20;
			break;
			// 足場の抵抗軽減アップ
		case StatusType.FOOT_GRIP:
			value = 0.23f;
			break;
		}
		return value;
	}

	//-- ST_Singleton 実装 --

	protected override void Initialize() {
		// Builds the ID map from List, with 0 as the invalid ID.
		mPlayerMap	= new PlayerDictionary (List , 0);
		mCurrent = null;
		// Registers with the game data store under KEY as an ST_ISaveLoad handler.
		ST_Singleton <ST_GameData>.GetInstance().Register ( KEY , this );

		foreach(var p in GetPlayers()){
			p.Initialize();
		}
	}

	//---- コレクション ----

	[System.Serializable]
	private class PlayerDictionary : ST_IdentifiableMap <int, Player> {
		public PlayerDictionary( Player[] iList , int iInvalidID ) : base (iList , iInvalidID) {

		}
	}

}
