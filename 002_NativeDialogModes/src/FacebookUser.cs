/*
 * Holds a user's id and name read from a JSON map. FromJSON clears both fields first and fills
 * them only when both keys exist, so Is() is true only after a complete parse.
 */
using UnityEngine;

[System.Serializable]
public class FacebookUser
{
    #region メンバ変数

    string mID;
    string mName;

    #endregion

    #region パブリック

    public FacebookUser()
    {
        Clear();
    }

    public bool Is()
    {
        return mID != null;
    }

    public string GetID()
    {
        return mID;
    }

    public string GetName()
    {
        return mName;
    }

    public void Clear()
    {
        mID   = null;
        mName = null;
    }

    public bool FromJSON(ST_JSONMap iJSON)
    {
        Clear();

        if (iJSON.Is() == false)
        {
            return false;
        }
        if (iJSON.Is("id") == false)
        {
            return false;
        }
        if (iJSON.Is("name") == false)
        {
            return false;
        }

        mID    = iJSON.GetString("id");
        mName  = iJSON.GetString("name");

        return true;
    }
    #endregion
}
