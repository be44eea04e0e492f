/*
 * Looks up localized game strings by ID: ST_GameStrings builds an ID map from its serialized List
 * in Initialize, and the GetString overloads turn the entry found into text, optionally through
 * string.Format.
 */
using System;

[Serializable]
public class ST_GameString : ST_LocalizeString, ST_IIdentifiable<string>
{
	public string ID;

	public string GetID()
	{
		return this.ID;
	}
}

public class ST_GameStrings : ST_XMLSingleton<ST_GameStrings>
{
	[Serializable]
	private class StringDictionary : ST_IdentifiableMap<string, ST_GameString>
	{
		public StringDictionary(ST_GameString[] iList, string iInvalidID) : base(iList, iInvalidID) {}
	}

	public string GetString(string iID)
	{
		return (string)this.GetGameString(iID);
	}
	
	public string GetString(string iID, params object[] iParams)
	{
		return string.Format(this.GetString(iID), iParams);
	}

	public ST_GameString[] GetGameStrings()
	{
		return this.List;
	}

	public ST_GameString GetGameString(string iID)
	{
		// Returns null for an unknown ID, and IDs that are null or repeated never enter the map.
		return this.mStringMap.ContainsKey(iID) ? this.mStringMap[iID] : null;
	}

	protected override void Initialize ()
	{
		this.mStringMap = new StringDictionary(this.List, null);
	}

	public ST_GameString[] List;

	private StringDictionary mStringMap;
}
