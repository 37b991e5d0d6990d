/*
 * Holds one tag with its ID, name and whether crafts may use it, read from and written to JSON
 * dictionaries, with helpers for lists. Parsing overwrites only the fields whose key is present,
 * so an absent key keeps -1, an empty string or true.
 */
using System.Collections.Generic;

public class TagData
{
	private int m_TagID = -1;
	private string m_TagName = string.Empty;
	private bool m_UsableForCraft = true;

	public int TagID
	{
		get
		{
			return this.m_TagID;
		}
	}
	public string TagName
	{
		get
		{
			return this.m_TagName;
		}
	}
	public bool UsableForCraft
	{
		get
		{
			return this.m_UsableForCraft;
		}
	}

	public void ParseFromJSON(Dictionary<string, object> _json)
	{
		if (_json.ContainsKey("tag_id"))
		{
			// Unboxes as long and then narrows to int; the value must be boxed as long.
			this.m_TagID = (int)((long)_json["tag_id"]);
		}
		if (_json.ContainsKey("tag_name"))
		{
			this.m_TagName = (string)_json["tag_name"];
		}
		if (_json.ContainsKey("usable_for_create"))
		{
			// The JSON key is "usable_for_create", and ToJSON writes the same key back.
			this.m_UsableForCraft = (bool)_json["usable_for_create"];
		}
	}

	public void ToJSON(Dictionary<string, object> _json)
	{
		// Dictionary.Add throws if a key already exists, so the caller must pass a dictionary
		// without these keys.
		_json.Add("tag_id", this.m_TagID);
		_json.Add("tag_name", this.m_TagName);
		_json.Add("usable_for_create", this.m_UsableForCraft);
	}

	public static List<TagData> ParseFromJsonArray(List<object> _jsonArray)
	{
		List<TagData> ret = new List<TagData>();

		foreach (object item in _jsonArray)
		{
			TagData tagData = new TagData();
			// Each element must be a Dictionary<string, object>; any other element type throws
			// InvalidCastException.
			tagData.ParseFromJSON((Dictionary<string, object>)item);
			ret.Add(tagData);
		}

		return ret;
	}

	public static List<Dictionary<string, object>> ToJsonArray(List<TagData> _src)
	{
		List<Dictionary<string, object>> ret = new List<Dictionary<string, object>>();

		foreach (TagData tagData in _src)
		{
			Dictionary<string, object> dic = new Dictionary<string, object>();
			tagData.ToJSON(dic);
			ret.Add(dic);
		}

		return ret;
	}
}
