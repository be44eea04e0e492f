/*
 * Game-wide singleton holding persistent flags and progress: survey answers, ad state, clear
 * status, best combo, a purchase count, and a server identity of UUID plus access token.
 * Initialize registers it with ST_GameData under the key "GAME", which then calls Load and Save
 * through ST_ISaveLoad. Load applies each value through its setter, so restoring the disable-ads
 * flag also refreshes the banner. Load then starts a coroutine that obtains a server UUID when
 * none is stored. The class also holds gameplay limits and static minute-second formatters.
 */
using UnityEngine;
using System.Collections;

public class Game : ST_Singleton<Game>, ST_ISaveLoad
{
    #region 定数

    public const float  MAP_CHIP_HEIGHT = 100.0f;
    public const int    MAP_CHIP_MAX = 10;

    public const int    COIN_MAX = 99999999;
    public const int    TREASURE_MAX = 99999;
    /// <summary>
    /// 99 minutes plus 99 seconds, that is 5940 + 99 = 6039 seconds.
    /// </summary>
    public const float  TIME_MAX = 99 * 60.0f + 99.0f;

    public const int    MISSION_ACTIVE_MAX = 3;

    public const int    PRICE_PER_STATUS_POINT = 2000;   // ステータスの消費コイン計算用
    public const float  HEALTH_MAX = 70.0f;
    public const float  JUMP_DISTANCE_MAX = 6.0f;
    public const float  ROPE_TOUGHNESS_MAX = 20.0f;
    public const float  FOOT_GRIP_MAX = 0.23f;
    public const int    FOOT_GATHERED_MAX = 999;

    public const int    COIN_COUNT = 100;

    /// <summary>
    /// Banner size as width by height.
    /// </summary>
    public static readonly Vector2 AD_SIZE = new Vector2(480, 72);

    // セーブ用キー
    const string KEY = "GAME";
    const string KEY_LANGUAGE_QUESTION = "LanguageQuestion";
    const string KEY_REVIEW_QUESTION   = "ReviewQuestion";
    const string KEY_DISABLE_ADS       = "DisableAds";
    const string KEY_CLEAR             = "Clear";
    const string KEY_CLEAR_PRODUCTION  = "ClearProduction";
    const string KEY_GENDER_PICKED     = "GenderPicked";
    const string KEY_NO_DAMAGE         = "NoDamage";
    const string KEY_GREATEST_COMBO    = "GreatestCombo";
    const string KEY_STAR              = "Star";
    const string KEY_UUID              = "UUID";
    const string KEY_ACCESS_TOKEN      = "AccessToken";
    const string KEY_ENABLE_EVERYPLAY  = "EnableEveryplay";

    #endregion

    #region メンバ変数

    bool   mIsLanguageQuestion;     // 言語アンケートの回答済みか
    bool   mIsReviewQuestion;       // レビュー用アンケートの回答済みか
    bool   mIsDisableAds;           // 広告無効か
    /// <summary>
    /// Kept only in memory: Load and Save do not include it, so hiding ads lasts only for the
    /// session.
    /// </summary>
    bool   mIsHideAds;              // 広告を隠すか
    bool   mIsClear;                // クリアしたか
    bool   mIsClearProduction;      // クリア演出を見たか
    bool   mIsGenderPicked;         // 性別を選択したか
    bool   mIsNoDamageClear;        // ダメージ無しクリアしたか
    int    mGreatestCombo;          // 最大コンボ数
    string mUUID;
    string mAccessToken;            // 鍵束
    int    mPurchasedStar;          // 不具合対応用（課金済みロープ回収数）
    bool   mIsEnableEveryplay;      // Everyplayを有効化するか
    
    #endregion

#region パブリック

    /*
     *  @brief  ロード
     *  @param  [in] 取り出した GameData
     *  @retval なし
    */
    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        // Every missing key falls back to the default given here, so a fresh save loads as all
        // false, zero counts, UUID "0" and an empty token.
        SetLanguageQuestion(iGameData.GetBool(KEY_LANGUAGE_QUESTION, false));
        SetReviewQuestion(iGameData.GetBool(KEY_REVIEW_QUESTION,     false));
        SetDisableAds(iGameData.GetBool(KEY_DISABLE_ADS,             false));
        SetClear(iGameData.GetBool(KEY_CLEAR,                        false));
        SetClearProduction(iGameData.GetBool(KEY_CLEAR_PRODUCTION,   false));
        SetGenderPicked(iGameData.GetBool(KEY_GENDER_PICKED,         false));
        SetNoDamageClear(iGameData.GetBool(KEY_NO_DAMAGE,            false));
        SetGreatestCombo(iGameData.GetInt(KEY_GREATEST_COMBO,        0));
        SetPurchasedStar(iGameData.GetInt(KEY_STAR,                  0));
        SetUUID(iGameData.GetString(KEY_UUID,                        "0"));
        SetAccessToken(iGameData.GetString(KEY_ACCESS_TOKEN,         string.Empty));
        SetEnableEveryplay(iGameData.GetBool(KEY_ENABLE_EVERYPLAY,   false));

        // Started on every Load, but the coroutine contacts the server only while the UUID is
        // still "0" or empty.
        StartCoroutine(RegisterUserProccess());
    }

    /*
     *  @brief  セーブ
     *  @param  [in/out] GameData の保存先
     *  @retval なし
     */
    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        // Writes the same keys Load reads, so anything added here needs a matching line in Load.
        iGameData.SetBool(KEY_LANGUAGE_QUESTION, mIsLanguageQuestion);
        iGameData.SetBool(KEY_REVIEW_QUESTION,   mIsReviewQuestion);
        iGameData.SetBool(KEY_DISABLE_ADS,       mIsDisableAds);
        iGameData.SetBool(KEY_CLEAR,             mIsClear);
        iGameData.SetBool(KEY_CLEAR_PRODUCTION,  mIsClearProduction);
        iGameData.SetBool(KEY_GENDER_PICKED,     mIsGenderPicked);
        iGameData.SetBool(KEY_NO_DAMAGE,         mIsNoDamageClear);
        iGameData.SetInt(KEY_GREATEST_COMBO,     mGreatestCombo);
        iGameData.SetInt(KEY_STAR,               mPurchasedStar);
        iGameData.SetString(KEY_UUID,            mUUID);
        iGameData.SetString(KEY_ACCESS_TOKEN,    mAccessToken);
        iGameData.SetBool(KEY_ENABLE_EVERYPLAY,  mIsEnableEveryplay);
    }

    /*
     *  @brief  リセット（開始）
     *  @param  [in] GameData
     *  @retval なし
     */
    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {

    }

    /*
     *  @brief  リセット（終了）
     *  @param  [in] GameData
     *  @retval なし
     */
    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
        
    }

    public void SetLanguageQuestion(bool iIs)
    {
        mIsLanguageQuestion = iIs;
    }
    
    public bool IsLanguageQuestion()
    {
        return mIsLanguageQuestion;
    }

    public void SetReviewQuestion(bool iIs)
    {
        mIsReviewQuestion = iIs;
    }
    
    public bool IsReviewQuestion()
    {
        return mIsReviewQuestion;
    }

    public void SetDisableAds(bool iIs)
    {
        mIsDisableAds = iIs;
        // Any change to this flag immediately starts or removes the banner.
        UpdateAds();
    }

    public bool IsDisableAds()
    {
        return mIsDisableAds;
    }

    public void SetHideAds(bool iIs)
    {
        mIsHideAds = iIs;
        // Shares UpdateAds with the disable flag; the banner shows only when both flags are false.
        UpdateAds();
    }

    public bool IsHideAds()
    {
        return mIsHideAds;
    }

    public void SetClear(bool iIs)
    {
        mIsClear = iIs;
    }
    
    public bool IsClear()
    {
        return mIsClear;
    }

    public void SetClearProduction(bool iIs)
    {
        mIsClearProduction = iIs;
    }
    
    public bool IsClearProduction()
    {
        return mIsClearProduction;
    }

    public void SetGenderPicked(bool iIs)
    {
        mIsGenderPicked = iIs;
    }
    
    public bool IsGenderPicked()
    {
        return mIsGenderPicked;
    }

    public void SetNoDamageClear(bool iIs)
    {
        mIsNoDamageClear = iIs;
    }
    
    public bool IsNoDamageClear()
    {
        return mIsNoDamageClear;
    }

    public void SetGreatestCombo(int iCombo)
    {
        mGreatestCombo = iCombo;
    }
    
    public int GetGreatestCombo()
    {
        return mGreatestCombo;
    }
    
    public void SetUUID(string iUUID)
    {
        mUUID = iUUID;
    }

    public string GetUUID()
    {
        return mUUID;
    }

    public void SetAccessToken(string iToken)
    {
        mAccessToken = iToken;
    }

    public string GetAccessToken()
    {
        return mAccessToken;
    }

    public void SetPurchasedStar(int iValue)
    {
        mPurchasedStar = iValue;
    }

    public int GetPurchasedStar()
    {
        return mPurchasedStar;
    }

    /// <summary>
    /// Adds to the stored count rather than replacing it; the new total is written on the next
    /// Save.
    /// </summary>
    public void AddPurchasedStar(int iValue)
    {
        mPurchasedStar += iValue;
    }

    public void SetEnableEveryplay(bool iIs)
    {
        mIsEnableEveryplay = iIs;
    }

    public bool IsEnableEveryplay()
    {
        return mIsEnableEveryplay;
    }
    
    /*
     *  @brief  ゲーム内で使われる時間表記に整形
     *  @param  時間（秒）
     *  @retval  フォーマット後の文字列
     */
    public static string FormatTimeUnderbar(float iSeconds)
    {
        // The seconds are rounded up before splitting, so 61.2 becomes 62 and formats as "01_02".
        // Only the minutes and seconds parts of the TimeSpan are used.
        System.TimeSpan aTime = new System.TimeSpan(0, 0, Mathf.CeilToInt(iSeconds));
        string aMinute = string.Format("{0:00}", aTime.Minutes);
        string aSecond = string.Format("{0:00}", aTime.Seconds);

        return aMinute + "_" + aSecond;
    }

    /*
     *  @brief  ゲーム内で使われる時間表記に整形（コロンで結合）
     *  @param  時間（秒）
     *  @retval  フォーマット後の文字列
     */
    public static string FormatTime(float iSeconds)
    {
        // Same rounding as FormatTimeUnderbar, joined with a colon: 59.1 s gives "01:00".
        System.TimeSpan aTime = new System.TimeSpan(0, 0, Mathf.CeilToInt(iSeconds));
        string aMinute = string.Format("{0:00}", aTime.Minutes);
        string aSecond = string.Format("{0:00}", aTime.Seconds);

        return aMinute + ":" + aSecond;
    }

    public void UpdateAds()
    {
        // 初期化するんだけど、/オン・オフ状態を設定する

        Native aNative = ST_Singleton<Native>.GetInstance();
        // Returns without change when no Native singleton is available.
        if (aNative == null)
        {
            return;
        }

        // Either flag removes the banner; it is initialized only when both are false.
        if (mIsDisableAds || mIsHideAds)
        { 
            aNative.TerminateBanner();
        }
        else
        {
            aNative.InitializeBanner();
        }
    }
  
#endregion

#region 内部関数

    /// <summary>
    /// Two-step server sign-up. It first requests an assigned UUID and access token. If that
    /// succeeds, it stores both and sends a user registration with them. Each request is awaited
    /// one frame at a time, first until it stops running and then until it reports done.
    /// </summary>
    IEnumerator RegisterUserProccess()
    {
        ServerManager aServerManager = ST_Singleton<ServerManager>.GetInstance();
        Game aGame = ST_Singleton<Game>.GetInstance();
        
        // UUIDが未設定の時のみ
        if (aGame.GetUUID() == "0" || string.IsNullOrEmpty(aGame.GetUUID()))
        {

            // 台帳登録
            ServerAPIs.AssignUser aAssignUser = new ServerAPIs.AssignUser();
            aServerManager.Request(aAssignUser);
            while (aAssignUser.IsRunning() == true)
            {
                yield return null;
            }
            while (aAssignUser.IsDone() == false)
            {
                yield return null;
            }

            // On failure, the UUID stays "0", so the next Load tries again.
            if (aAssignUser.IsSucess() == true)
            {
                aGame.SetUUID(aAssignUser.GetUUID());
                aGame.SetAccessToken(aAssignUser.GetAccessToken());

                // ユーザー登録
                ServerAPIs.RegisterUser aRegisterUser = new ServerAPIs.RegisterUser(aGame.GetUUID(), aGame.GetAccessToken());
                aServerManager.Request(aRegisterUser);
                while (aRegisterUser.IsRunning() == true)
                {
                    yield return null;
                }
                while (aRegisterUser.IsDone() == false)
                {
                    yield return null;
                }

                if (aRegisterUser.IsSucess() == true)
                {
                }
            }
        }
        
        ST_Debug.Log("uuid = " + GetUUID());
    }
#endregion

#region 継承メソッド

    /*
     *  @brief  初期化処理
     *  @param  なし
     *  @retval なし
     */
    protected override void Initialize()
    {
        // Only the flags and counters are reset here; UUID, access token and the Everyplay flag
        // are set by Load.
        mIsLanguageQuestion = false;
        mIsReviewQuestion   = false;
        mIsDisableAds       = false;
        mIsHideAds          = false;
        mIsClear            = false;
        mIsClearProduction  = false;
        mIsGenderPicked     = false;
        mIsNoDamageClear    = false;
        mGreatestCombo      = 0;
        mPurchasedStar      = 0;

        // Registration is what makes ST_GameData call Load and Save on this object under "GAME".
        ST_Singleton<ST_GameData>.GetInstance().Register(KEY, this);
    }

#endregion
}
