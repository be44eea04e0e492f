using UnityEngine;

/*! \class ST_LocalizeString
* \brief ST_Framework에서 제공하는 지역화(localization) 문자열.
*/
[System.Serializable]
public class ST_LocalizeString
{
    #region Member variable

    public string English;		//!< 영어
    public string Japanese;		//!< 일본어
    public string Korean;		//!< 한국어

    #endregion

    #region Public method

    //! 설정된 언어로 문자열을 반환한다.
    /*!
    *	\return 문자열.
    */
    public string Get()
    {
        // A language without a case below returns null.
        string local_string = null;

        switch (ST_Localize.GetInstance().GetLanguage())
        {
            case ST_Language.ENGLISH:
                local_string = English;
                break;

            case ST_Language.JAPANESE:
                local_string = Japanese;
                break;

            case ST_Language.KOREAN:
                local_string = Korean;
                break;
        }

        // The field is returned as is, so an unset translation comes back null or empty.
        return local_string;
    }

    #endregion

    #region Override methods

    //! 문자열로 반환한다.
    /*!
    *	\return 문자열.
    */
    public override string ToString()
    {
        return Get();
    }

    //! 문자열로 캐스팅한다.
    /*!
    *	\param	iValue	ST_LocalizeString 인스턴스.
    *	\return 문자열.
    */
    public static implicit operator string(ST_LocalizeString iValue)
    {
        // Converting a null instance throws NullReferenceException.
        return iValue.Get();
    }

    #endregion
}
