/*
 * Converts between JSON text and nested string-keyed dictionaries through MiniJSON: GetLine
 * serializes, and GetDict parses and then, by default, passes the result through ToStringValue so
 * every leaf becomes a string or null.
 */
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// マスターデータの文字列(JSON)と Dictionary を相互に変換する.
/// </summary>
public class ConvertDictionary
{
	/// <summary>
	/// JSON 文字列を Dictionary にする.
	/// _stringValue が true なら数値や真偽値も文字列にそろえる.
	/// </summary>
	public static Dictionary<string, object> GetDict(string _line, bool _stringValue = true)
	{
		// The cast throws InvalidCastException when the JSON's top level is not an object.
		Dictionary<string, object> dic = (Dictionary<string, object>)Json.Deserialize(_line);
		if (_stringValue) {
			return (Dictionary<string, object>)ToStringValue(dic);
		}
		return dic;
	}

	/// <summary>
	/// Dictionary を保存用の JSON 文字列にする.
	/// </summary>
	public static string GetLine(Dictionary<string, object> _values)
	{
		return Json.Serialize(_values);
	}

	/// <summary>
	/// Builds a new tree instead of editing the input: dictionaries and lists are rebuilt with
	/// converted children, and strings and null pass through unchanged.
	/// </summary>
	private static object ToStringValue(object _value)
	{
		if (_value is Dictionary<string, object>) {
			Dictionary<string, object> src = (Dictionary<string, object>)_value;
			Dictionary<string, object> dic = new Dictionary<string, object>();
			foreach (KeyValuePair<string, object> pair in src) {
				dic.Add(pair.Key, ToStringValue(pair.Value));
			}
			return dic;
		}
		if (_value is List<object>) {
			List<object> list = new List<object>();
			foreach (object o in (List<object>)_value) {
				list.Add(ToStringValue(o));
			}
			return list;
		}
		if (_value == null || _value is string) {
			return _value;
		}
		if (_value is double) {
			return ((double)_value).ToString(System.Globalization.CultureInfo.InvariantCulture);
		}
		if (_value is bool) {
			// Booleans become "1" or "0", so a flag can later be read with int.Parse.
			return ((bool)_value) ? "1" : "0";
		}
		return System.Convert.ToString(_value, System.Globalization.CultureInfo.InvariantCulture);
	}
}
