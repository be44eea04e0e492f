/*
 * Holds one request record read from a JSON map: its id, message, creation time, data, and nested
 * application, sender and recipient objects. The nested objects are created once in the
 * constructor and then cleared and refilled in place, so a reference from GetTo, GetFrom or
 * GetApplication stays the same object across later parses. FromJSON empties the record first,
 * then fills it only when every required key is present. A successful parse ends by calling the
 * OnUpdate hook.
 */
using UnityEngine;

[System.Serializable]
public class FacebookRequest
{
    #region メンバ変数

    string mID;
    string mMessage;
    string mCreatedTime;
    FacebookApplication mApplication;
    FacebookUser mTo;
    FacebookUser mFrom;
    string mData;

    #endregion

    #region パブリック

    public FacebookRequest()
    {
        // The nested objects must exist before Clear runs, because Clear calls Clear on each of
        // them.
        mApplication = new FacebookApplication();
        mTo           = new FacebookUser();
        mFrom         = new FacebookUser();

        Clear();
    }

    /// <summary>
    /// True only after a successful FromJSON, since only that path sets mID.
    /// </summary>
    public bool Is()
    {
        return mID != null;
    }

    public string GetID()
    {
        return mID;
    }

    public string GetMessage()
    {
        return mMessage;
    }

    public string GetCreatedTime()
    {
        return mCreatedTime;
    }

    public FacebookApplication GetApplication()
    {
        return mApplication;
    }

    public FacebookUser GetTo()
    {
        return mTo;
    }

    public FacebookUser GetFrom()
    {
        return mFrom;
    }

    public string GetData()
    {
        return mData;
    }

    public void Clear()
    {
        mID          = null;
        mMessage     = null;
        mCreatedTime = null;
        mApplication.Clear();
        mTo.Clear();
        mFrom.Clear();
        mData        = null;
    }

    /// <summary>
    /// Overridable text built from the request; the base version returns the raw "data" string,
    /// which is null when the key was absent.
    /// </summary>
    public virtual string MakeData()
    {
        return mData;
    }

    public bool FromJSON(ST_JSONMap iJSON)
    {
        // Clearing first means any early false return leaves an empty record, and Is() reports
        // false.
        Clear();

        if (iJSON.Is() == false)
        {
            return false;
        }
        if (iJSON.Is("id") == false)
        {
            return false;
        }
        if (iJSON.Is("message") == false)
        {
            return false;
        }
        if (iJSON.Is("created_time") == false)
        {
            return false;
        }
        if (iJSON.Is("application") == false)
        {
            return false;
        }
        if (iJSON.Is("to") == false)
        {
            return false;
        }
        if (iJSON.Is("from") == false)
        {
            return false;
        }

        // The nested FromJSON results are ignored, so the request can be valid while a nested user
        // or application is left empty by missing keys.
        mID          = iJSON.GetString("id");
        mMessage     = iJSON.GetString("message");
        mCreatedTime = iJSON.GetString("created_time");
        mApplication.FromJSON(iJSON.GetMap("application"));
        mTo.FromJSON(iJSON.GetMap("to"));
        mFrom.FromJSON(iJSON.GetMap("from"));
        // "data" is the only optional key; when it is absent, mData stays null.
        mData        = iJSON.Is("data") ? iJSON.GetString("data") : null;

        // Subclasses see fully filled fields here, and this call is reached only on success.
        OnUpdate();

        return true;
    }

    #endregion

    #region 継承可能メソッド

    protected virtual void OnUpdate() {}

    #endregion
}
