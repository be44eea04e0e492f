/*
 * Dictionary built from an array of identifiable items, keyed by each item's GetID.
 */
using System.Collections.Generic;

// IDから要素を引くディクショナリー。
// ===================================================
public class ST_IdentifiableMap<T_ID, T_VALUE> : Dictionary<T_ID, T_VALUE> where T_VALUE : ST_IIdentifiable<T_ID>
{
	public ST_IdentifiableMap(T_VALUE[] iArray, T_ID iInvalidID)
	{
		this.mInvalidID = iInvalidID;

		if(iArray == null) {
			return;
		}

		// 使用するIDが重複していないかチェック。
		for(int i = 0; i < iArray.Length; i++) {
			// A null array leaves the map empty. An ID equal to iInvalidID, or one already added,
			// is logged and skipped, so the first item with a given ID wins.
			T_ID id = iArray[i].GetID();

			if(IsEqual(id, this.mInvalidID)) {
				ST_Debug.LogError("ST_IdentifiableMap<{0}> : invalid id [{1}] = {2}", typeof(T_VALUE), i, id);
			} else if(this.ContainsKey(id)) {
				ST_Debug.LogError("ST_IdentifiableMap<{0}> : overlap id [{1}] = {2}", typeof(T_VALUE), i, id);
			} else {
				this.Add(id, iArray[i]);
			}
		}
	}

	public T_VALUE Get(T_ID iID)
	{
		T_VALUE value;
		if(!this.TryGetValue(iID, out value)) {
			// A missing ID gives default, which is null for reference types.
			value = default(T_VALUE);
		}

		return value;
	}
	
	public static bool IsEqual(T_ID iValue0, T_ID iValue1)
	{
		return EqualityComparer<T_ID>.Default.Equals(iValue0, iValue1);
	}

	private readonly T_ID mInvalidID;
}
