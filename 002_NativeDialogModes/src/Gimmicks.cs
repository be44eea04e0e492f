/*
 * Holds the XML-loaded list of Gimmick parameters. Initialize builds a lookup keyed by ID, with 0
 * as the invalid ID, and Get returns null for an ID not found in it.
 */
using UnityEngine;

public class Gimmicks : ST_XMLSingleton<Gimmicks>
{
	[System.Serializable]
	private class ParameterDictionary : ST_IdentifiableMap<int, Gimmick>
	{
		public ParameterDictionary(Gimmick[] iList, int iInvalidID)
			: base(iList, iInvalidID)
		{
		}
	}

	public Gimmick[] List;

	private ParameterDictionary mGimmickList;

	public Gimmick Get(int iID)
	{
		// Get relies on Initialize having already built mGimmickList.
		return (!mGimmickList.ContainsKey(iID)) ? null : mGimmickList[iID];
	}

	protected override void Initialize()
	{
		mGimmickList = new ParameterDictionary(List, 0);
	}
}
