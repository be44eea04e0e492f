// Stand-in for the MiniJSON plug-in (Json.Deserialize / Json.Serialize), on System.Text.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace MiniJSON
{
	public static class Json
	{
		/// <summary>
		/// Objects become Dictionary&lt;string, object&gt;, arrays List&lt;object&gt;, integral numbers long,
		/// other numbers double. Returns null for null or malformed input.
		/// </summary>
		public static object Deserialize(string json)
		{
			if(json == null)
			{
				return null;
			}
			try
			{
				using(JsonDocument aDocument = JsonDocument.Parse(json))
				{
					return ToObject(aDocument.RootElement);
				}
			}
			catch(JsonException)
			{
				return null;
			}
		}

		public static string Serialize(object obj)
		{
			using(MemoryStream aStream = new MemoryStream())
			{
				using(Utf8JsonWriter aWriter = new Utf8JsonWriter(aStream))
				{
					Write(aWriter, obj);
				}
				return System.Text.Encoding.UTF8.GetString(aStream.ToArray());
			}
		}

		private static object ToObject(JsonElement iElement)
		{
			switch(iElement.ValueKind)
			{
				case JsonValueKind.Object:
					Dictionary<string, object> aTable = new Dictionary<string, object>();
					foreach(JsonProperty aProperty in iElement.EnumerateObject())
					{
						aTable[aProperty.Name] = ToObject(aProperty.Value);
					}
					return aTable;
				case JsonValueKind.Array:
					List<object> aList = new List<object>();
					foreach(JsonElement aItem in iElement.EnumerateArray())
					{
						aList.Add(ToObject(aItem));
					}
					return aList;
				case JsonValueKind.String:
					return iElement.GetString();
				case JsonValueKind.Number:
					long aLong;
					if(iElement.TryGetInt64(out aLong))
					{
						return aLong;
					}
					return iElement.GetDouble();
				case JsonValueKind.True:
					return true;
				case JsonValueKind.False:
					return false;
				default:
					return null;
			}
		}

		private static void Write(Utf8JsonWriter iWriter, object iValue)
		{
			if(iValue == null)
			{
				iWriter.WriteNullValue();
			}
			else if(iValue is string || iValue is char)
			{
				iWriter.WriteStringValue(iValue.ToString());
			}
			else if(iValue is bool)
			{
				iWriter.WriteBooleanValue((bool)iValue);
			}
			else if(iValue is IDictionary)
			{
				iWriter.WriteStartObject();
				foreach(DictionaryEntry aEntry in (IDictionary)iValue)
				{
					iWriter.WritePropertyName(aEntry.Key.ToString());
					Write(iWriter, aEntry.Value);
				}
				iWriter.WriteEndObject();
			}
			else if(iValue is IList)
			{
				iWriter.WriteStartArray();
				foreach(object aItem in (IList)iValue)
				{
					Write(iWriter, aItem);
				}
				iWriter.WriteEndArray();
			}
			else if(iValue is float)
			{
				iWriter.WriteNumberValue((float)iValue);
			}
			else if(iValue is double || iValue is decimal)
			{
				iWriter.WriteNumberValue(Convert.ToDouble(iValue));
			}
			else if(iValue is sbyte || iValue is byte || iValue is short || iValue is ushort || iValue is int || iValue is uint || iValue is long)
			{
				iWriter.WriteNumberValue(Convert.ToInt64(iValue));
			}
			else if(iValue is ulong)
			{
				iWriter.WriteNumberValue((ulong)iValue);
			}
			else
			{
				iWriter.WriteStringValue(iValue.ToString());
			}
		}
	}
}
