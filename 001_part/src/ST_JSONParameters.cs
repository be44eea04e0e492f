using System.Collections.Generic;

/*! \class	ST_JSONParameters
*	\brief	MiniJSONРЧ DictionaryАЁ ЕЧДТ ИЪ.
*
*	ME:SIQ ЕюПЁМ­ ЛчПыЕЧДТ ЦФЖѓЙЬХЭ ХЌЗЁНКРЬДй.
*/
public class ST_JSONParameters : ST_JSONMap
{
    #region Public method

    //! Json ИЪРЛ УЪБтШ­ЧбДй.
    public ST_JSONParameters() :
        base(null)
    {
    }

    //! Json ИЪРЛ УЪБтШ­ЧЯИщМ­ Parse ЧбДй.
    /*!
    *	\param iJSON Parse ЧвJSON.
    */
    public ST_JSONParameters(string iJSON) :
        this()
    {
        SetParameters(iJSON);
    }

    //! ЧиДч JSON ЙЎРкП­РЛ ЦФНЬЧбДй.
    /*!
    *	\param iJSON Parse ЧвJSON.
    */
    public void SetParameters(string iJSON)
    {
        // If the deserialized result is not a Dictionary<string, object>, the map becomes null and
        // Is() returns false.
        SetMap(MiniJSON.Json.Deserialize(iJSON));
    }

    //! ЧиДч ИЪРЛ JSON ЙЎРкП­ЗЮ КЏШЏЧбДй.
    /*!
    *	\return JSON ЙЎРкП­.
    */
    public string GetParameters()
    {
        return MiniJSON.Json.Serialize(GetDirect());
    }

    //! JSON ИЪРЧ ГЛПыРЛ ИЎМТЧбДй.
    public void Clear()
    {
        System.Collections.Generic.Dictionary<string, object> cur_map =
            GetDirect();

        // The default constructor leaves the map null. Clear gives it an empty dictionary so that
        // Set and Add work afterwards.
        if (cur_map == null)
        {
            cur_map = new System.Collections.Generic.Dictionary<string, object>();
        }

        cur_map.Clear();
        SetDirect(cur_map);
    }

    #endregion
}
