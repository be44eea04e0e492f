using System.Collections;
using System.Collections.Generic;

/*! \class	ST_JSONMap
*	\brief	MiniJSONУРХИ DictionaryИІ ЦэЧЯАд ЛчПыЧЯБт РЇЧи КЃРЬНКАЁ ЕЧДТ Json ИС.
*/
public class ST_JSONMap
{
    #region Member variable

    /// <summary>
    /// Null whenever the object handed in was not a Dictionary&lt;string, object&gt;. Only Is(),
    /// GetDirect() and SetDirect() work without a map; every other accessor dereferences it.
    /// </summary>
    private Dictionary<string, object> mMap;		//!< Json ИЪ.

    #endregion

    #region Public method

    //! Json ИЪРЛ ГбАмСжИч УЪБтШ­ЧбДй.
    public ST_JSONMap(object iMap)
    {
        // SetMap converts with "as", so a list, number or string leaves the map null instead of
        // throwing.
        SetMap(iMap);
    }

    //! Json ИЪРЬ ЗЮЕхЕЧОњДТСі ЙнШЏЧбДй.
    /*!
    *	\return ЙЋСЖАЧ true. IS() УМХЉИІ ЛчПыЧв Мі РжДЙ.
    */
    public bool Is()
    {
        // False when the wrapped object was not a Dictionary<string, object>.
        return mMap != null;
    }

    //! Dictionary ХИРдРИЗЮ ЙнШЏЧбДй.
    /*!
    *	\return IDictionary РЮХЭЦфРЬНК.
    */
    public Dictionary<string, object> GetDirect()
    {
        return mMap;
    }


    //! Ы­ЙпАЁДЩ ЛѓХТРЮСі ЙнШЏЧбДй.
    /*!
    *	\return Key АЊ.
    */
    public bool Is(string iKey)
    {
        return mMap.ContainsKey(iKey);
    }

    //! ИЪПЁМ­ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ КэЗТ АЊ.
    */
    public object Get(string iKey)
    {
        // The indexer throws KeyNotFoundException for a missing key, so check Is(iKey) first when
        // a key is optional.
        return mMap[iKey];
    }

    //! ИЪПЁМ­ int ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ int ХИРд АЊ.
    */
    public int GetInt(string iKey)
    {
        // Integers are stored boxed as long by SetInt and AddInt, so the value is unboxed to long
        // first and then narrowed. Unboxing a boxed long straight to int throws
        // InvalidCastException. The narrowing is unchecked by default, so 4294967297 becomes 1.
        return (int)((long)Get(iKey));
    }

    //! ИЪПЁМ­ long ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ long ХИРд АЊ.
    */
    public long GetLong(string iKey)
    {
        return (long)Get(iKey);
    }

    //! ИЪПЁМ­ bool ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ bool ХИРд АЊ.
    */
    public bool GetBool(string iKey)
    {
        return (bool)Get(iKey);
    }

    //! ИЪПЁМ­ string ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ string ХИРд АЊ.
    */
    public string GetString(string iKey)
    {
        return (string)Get(iKey);
    }

    //! ИЪПЁМ­ List ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ List ХИРд АЊ.
    */
    public ST_JSONList GetList(string iKey)
    {
        return new ST_JSONList(Get(iKey));
    }

    //! ИЪПЁМ­ Map ХИРдРЧ АЊРЛ ЙоОЦПТДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\return Map РЧ Map ХИРд АЊ.
    */
    public ST_JSONMap GetMap(string iKey)
    {
        // The new wrapper holds the same dictionary instance, so writes through it change this map
        // too. A value that is not an object gives a wrapper whose Is() is false.
        return new ST_JSONMap(Get(iKey));
    }


    //! IDictionary РЮХЭЦфРЬНКЗЮ МГСЄЧбДй.
    /*!
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetDirect(Dictionary<string, object> iValue)
    {
        mMap = iValue;
    }

    //! ИЪПЁ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void Set(string iKey, object iValue)
    {
        // Set overwrites an existing key. Add below throws ArgumentException on a duplicate key.
        mMap[iKey] = iValue;
    }

    //! ИЪПЁ int ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetInt(string iKey, int iValue)
    {
        // Widened to long so that GetInt and GetLong can both read the value back.
        Set(iKey, (long)iValue);
    }

    //! ИЪПЁ long ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetLong(string iKey, long iValue)
    {
        Set(iKey, iValue);
    }

    //! ИЪПЁ bool ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetBool(string iKey, bool iValue)
    {
        Set(iKey, iValue);
    }

    //! ИЪПЁ string ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetString(string iKey, string iValue)
    {
        Set(iKey, iValue);
    }

    //! ИЪПЁ List ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetList(string iKey, ST_JSONList iValue)
    {
        Set(iKey, iValue.GetDirect());
    }

    //! ИЪПЁ Map ХИРдРЧ АЊРЛ МГСЄЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	МГСЄЧв АЊ.
    */
    public void SetMap(string iKey, ST_JSONMap iValue)
    {
        // Stores the inner dictionary rather than the wrapper, so the map holds only plain
        // collections and values.
        Set(iKey, iValue.GetDirect());
    }


    //! ИЪПЁ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void Add(string iKey, object iValue)
    {
        mMap.Add(iKey, iValue);
    }

    //! ИЪПЁ int ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddInt(string iKey, int iValue)
    {
        Add(iKey, (long)iValue);
    }

    //! ИЪПЁ long ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddLong(string iKey, long iValue)
    {
        Add(iKey, iValue);
    }

    //! ИЪПЁ bool ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddBool(string iKey, bool iValue)
    {
        Add(iKey, iValue);
    }

    //! ИЪПЁ string ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddString(string iKey, string iValue)
    {
        Add(iKey, iValue);
    }

    //! ИЪПЁ List ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddList(string iKey, ST_JSONList iValue)
    {
        Add(iKey, iValue.GetDirect());
    }

    //! ИЪПЁ Map ХИРдРЧ АЊРЛ УпАЁЧбДй.
    /*!
    *	\param	iKey	Key АЊ.
    *	\param	iValue	УпАЁЧв АЊ.
    */
    public void AddMap(string iKey, ST_JSONMap iValue)
    {
        Add(iKey, iValue.GetDirect());
    }

    #endregion

    #region Protected method

    //! IDictionary РЮХЭЦфРЬНКЗЮ ИЪРЛ МГСЄЧбДй.
    /*!
    *	\param	iMap	IDictionary РЮХЭЦфРЬНК.
    */
    protected void SetMap(object iMap)
    {
        // "as" yields null on a type mismatch rather than throwing.
        SetDirect(iMap as Dictionary<string, object>);
    }

    #endregion
}
