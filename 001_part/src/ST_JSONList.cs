/*
 * Wraps a List<object> of JSON values and gives typed access to it. Integers are kept as long, so
 * GetInt unboxes a long and then narrows it, and the int setters widen before storing. Nested
 * lists and maps are stored and wrapped by reference, so a change made through a wrapper shows in
 * the parent.
 */
using System.Collections.Generic;

// JSON形式のリストをラップするクラス。
// ===================================================
public class ST_JSONList
{
	public ST_JSONList(object iList)
	{
		// An argument that is not a List<object> leaves mList null, and calls that use the list
		// then throw NullReferenceException.
		this.SetList(iList);
	}

	public List<object> GetDirect()
	{
		return this.mList;
	}

	public int GetCount()
	{
		return this.mList.Count;
	}

	public object Get(int iIndex)
	{
		return this.mList[iIndex];
	}

	public int GetInt(int iIndex)
	{
		// Unboxing needs the exact type, so a boxed int here throws. The narrowing is unchecked by
		// default, so for example 4294967297 becomes 1.
		return (int)(long)this.Get(iIndex);
	}

	public long GetLong(int iIndex)
	{
		return (long)this.Get(iIndex);
	}

	public bool GetBool(int iIndex)
	{
		return (bool)this.Get(iIndex);
	}

	public string GetString(int iIndex)
	{
		return (string)this.Get(iIndex);
	}

	public ST_JSONList GetList(int iIndex)
	{
		// Wraps the same nested object, not a copy.
		return new ST_JSONList(this.Get(iIndex));
	}

	public ST_JSONMap GetMap(int iIndex)
	{
		return new ST_JSONMap(this.Get(iIndex));
	}

	public void SetDirect(List<object> iValue)
	{
		this.mList = iValue;
	}

	public void Set(int iIndex, object iValue)
	{
		this.mList[iIndex] = iValue;
	}

	public void SetInt(int iIndex, int iValue)
	{
		// Widened to long to match how GetInt reads integers back.
		this.Set(iIndex, (long)iValue);
	}

	public void SetLong(int iIndex, long iValue)
	{
		this.Set(iIndex, iValue);
	}

	public void SetBool(int iIndex, bool iValue)
	{
		this.Set(iIndex, iValue);
	}

	public void SetString(int iIndex, string iValue)
	{
		this.Set(iIndex, iValue);
	}

	public void SetList(int iIndex, ST_JSONList iValue)
	{
		// Stores the wrapper's underlying object, so later edits made through iValue also change
		// this list.
		this.Set(iIndex, iValue.GetDirect());
	}

	public void SetMap(int iIndex, ST_JSONMap iValue)
	{
		this.Set(iIndex, iValue.GetDirect());
	}

	public void Insert(int iIndex, object iValue)
	{
		this.mList.Insert(iIndex, iValue);
	}

	public void InsertInt(int iIndex, int iValue)
	{
		this.Insert(iIndex, (long)iValue);
	}

	public void InsertLong(int iIndex, long iValue)
	{
		this.Insert(iIndex, iValue);
	}

	public void InsertBool(int iIndex, bool iValue)
	{
		this.Insert(iIndex, iValue);
	}

	public void InsertString(int iIndex, string iValue)
	{
		this.Insert(iIndex, iValue);
	}

	public void InsertList(int iIndex, ST_JSONList iValue)
	{
		this.Insert(iIndex, iValue.GetDirect());
	}

	public void InsertMap(int iIndex, ST_JSONMap iValue)
	{
		this.Insert(iIndex, iValue.GetDirect());
	}

	public void Add(object iValue)
	{
		this.mList.Add(iValue);
	}

	public void AddInt(int iValue)
	{
		this.Add((long)iValue);
	}

	public void AddLong(long iValue)
	{
		this.Add(iValue);
	}

	public void AddBool(bool iValue)
	{
		this.Add(iValue);
	}

	public void AddString(string iValue)
	{
		this.Add(iValue);
	}

	public void AddList(ST_JSONList iValue)
	{
		this.Add(iValue.GetDirect());
	}
	
	public void AddMap(ST_JSONMap iValue)
	{
		this.Add(iValue.GetDirect());
	}
	
	protected void SetList(object iList)
	{
		SetDirect(iList as List<object>);
	}
	
	private List<object> mList;
}
