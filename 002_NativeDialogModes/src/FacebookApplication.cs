using UnityEngine;

/// <summary>
/// The application a request was sent from. Is() is true only after a parse that found both "id"
/// and "name".
/// </summary>
[System.Serializable]
public class FacebookApplication
{
    #region メンバ変数

    string mID;
    string mName;

    #endregion

    #region パブリック

    public FacebookApplication()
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

    /// <summary>
    /// Clear runs first, so a map missing either key leaves the application empty and returns
    /// false.
    /// </summary>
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
