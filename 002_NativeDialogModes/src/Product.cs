using System;
using UnityEngine;

/// <summary>
/// ストアの商品.
/// </summary>
[Serializable]
public class Product : ST_IIdentifiable<string>
{
	public string		ID;				// ストアの商品 ID
	public ProductType	Type;			// 種類
	public int			Count;			// コインまたは星の数

	/// <summary>名前キー.</summary>
	private const string NAME_PREFIX = "Product_Name_";

	/// <summary>おまけ表記キー.</summary>
	private const string MESSAGE_PREFIX = "Product_Message_";

	#region ST_IIdentifiable<string> の実装

	/// <summary>識別子を返す.</summary>
	public string GetID()
	{
		return this.ID;
	}

	#endregion

	#region Public メソッド

	/// <summary>商品名取得.</summary>
	public string GetName()
	{
		return ST_Singleton<ST_GameStrings>.GetInstance().GetString(NAME_PREFIX + this.ID);
	}

	/// <summary>おまけ表記取得. A product without a bonus text gives string.Empty.</summary>
	public string GetMessage()
	{
		ST_GameString aString = ST_Singleton<ST_GameStrings>.GetInstance().GetGameString(MESSAGE_PREFIX + this.ID);
		return (aString != null) ? (string)aString : string.Empty;
	}

	#endregion
}
