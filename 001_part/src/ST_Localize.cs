/*
 * Holds the game's current language, choosing a default from the device's system language and
 * storing it in save data as the enum name. Initialize sets that default and then hands this
 * object to ST_GameData under KEY as its ST_ISaveLoad, so a later Load can replace the default
 * with the stored value. SetLanguage refreshes every UI element after the change.
 * GetLocalizeResourcePath turns the current language into a suffix on resource paths.
 */
using UnityEngine;

/*! \class ST_Localize
 * \brief ST_Framework에서 제공하는 지역화(localization) 싱글톤.
 *
 *  언어를 저장한다.
 */
public class ST_Localize : ST_Singleton<ST_Localize>, ST_ISaveLoad
{
    #region Member variable

    private const string KEY = "LCZ";
    private const string KEY_LANGUAGE = "Language";

    private ST_Language mLanguage;     //!< 언어.

    #endregion

    #region ST_ISaveLoad implementation

    ///! 데이터를 로드한다.
    void ST_ISaveLoad.Load(ST_GameData iGameData)
    {
        // An empty default means no language was stored, and in that case the value chosen in
        // Initialize stays.
        string language = iGameData.GetString(KEY_LANGUAGE, string.Empty);
        if (language != string.Empty)
        {
            // Enum.Parse throws when the stored text does not name an ST_Language member.
            mLanguage = (ST_Language)System.Enum.Parse(typeof(ST_Language), language);
        }
    }

    ///! 데이터를 저장한다.
    void ST_ISaveLoad.Save(ST_GameData iGameData)
    {
        // Writes the member name, for example "KOREAN", which Load parses back.
        iGameData.SetString(KEY_LANGUAGE, mLanguage.ToString());
    }

    ///! 데이터를 초기화를 시작한다.
    void ST_ISaveLoad.ResetBegin(ST_GameData iGameData)
    {
    }

    ///! 데이터를 초기화를 끝낸다.
    void ST_ISaveLoad.ResetEnd(ST_GameData iGameData)
    {
    }

    #endregion

    #region Public method

    //! 언어를 반환한다.
    /*!
    *	\return 언어.
    */
    public ST_Language GetLanguage()
    {
        return mLanguage;
    }

    //! 언어를 설정한다.
    /*!
    *	\param	iLanguage	언어.
    */
    public void SetLanguage(string iLanguage)
    {
        // Throws in the same way as Load when the text is not a member name.
        SetLanguage((ST_Language)System.Enum.Parse(typeof(ST_Language), iLanguage));
    }

    //! 언어를 설정한다.
    /*!
    *	\param	iLanguage	언어.
    */
    public void SetLanguage(ST_Language iLanguage)
    {
        mLanguage = iLanguage;
        // All UI refreshes at once, so localized text follows the new language.
        ST_UIManager.GetInstance().UpdateStatusAll();
    }

    //! 지역화 리소스 경로를 반환한다.
    /*!
    *	\param	iResourcePath	리소스 경로.
    *	\return 지역화 리소스 경로.
    */
    public string GetLocalizeResourcePath(string iResourcePath)
    {
        string path = iResourcePath;

        // Example: "Title" with KOREAN gives "Title_KOR". Any other member falls back to "_ENG".
        switch (mLanguage)
        {
            case ST_Language.ENGLISH:
                path += "_ENG";
                break;
            case ST_Language.JAPANESE:
                path += "_JPN";
                break;
            case ST_Language.KOREAN:
                path += "_KOR";
                break;
            default:
                path += "_ENG";
                break;
        }

        return path;
    }

    #endregion

    #region Override methods

    protected override void Initialize()
    {
        // Device languages other than these three map to ENGLISH.
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                mLanguage = ST_Language.ENGLISH;
                break;
            case SystemLanguage.Japanese:
                mLanguage = ST_Language.JAPANESE;
                break;
            case SystemLanguage.Korean:
                mLanguage = ST_Language.KOREAN;
                break;
            default:
                mLanguage = ST_Language.ENGLISH;
                break;
        }

        // Registration comes after the default is set, so stored data loaded under KEY overrides
        // it.
        ST_GameData.GetInstance().Register(KEY, this);
    }

    #endregion
}
