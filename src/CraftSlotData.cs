/*
 * Holds one save slot and its craft, parsed from and written back to a JSON dictionary in which
 * numbers are boxed as long. ParseFromJSON overwrites only the fields whose key is present, so a
 * missing key keeps the default or the earlier value. ToJSON writes every field, and writes the
 * thumbnail only when one is set. The static array helpers convert lists in both directions,
 * making one new object or dictionary per element in the same order.
 */
using System;
using System.Collections.Generic;
using jp.co.lanvivia.physics.craft;

/// <summary>
/// One of the player's save slots with its craft, read from the server's JSON.
/// </summary>
public class CraftSlotData {
	/// <summary>
	/// Names the craft on the server. The connectors send this value as the craft ID in update and
	/// release requests.
	/// </summary>
	public long CraftID = 0;
	public int SlotNo = 0;
	public int CategoryTagID = 0;
	/// <summary>
	/// Packed as in CraftDetailData: ReleaseState / 10000000 is the current state.
	/// </summary>
	public int ReleaseState = 0;
	/// <summary>
	/// String fields start empty rather than null, so an object parsed from JSON without these keys
	/// still has strings to show.
	/// </summary>
	public string AppVersion = String.Empty;
	public string CreatedAt = String.Empty;
	public string Title = String.Empty;
	public string Description = String.Empty;
	public bool ClearFlag = false;
	public bool PublicFlag = false;
	public ThumbnailData Thumbnail = null;

	public CraftSlotData() { }

	public void ParseFromJSON(Dictionary<string, object> _json) {
		if(_json.ContainsKey("craft_id")) {
			// The boxed value must be a long; an int or double in the dictionary makes this
			// unboxing cast throw InvalidCastException.
			this.CraftID = (long)_json["craft_id"];
		}
		if(_json.ContainsKey("slot_no")) {
			// Unboxes as long and then narrows to int. In the default unchecked context a value
			// beyond the int range wraps, so 4294967297 becomes 1.
			this.SlotNo = (int)(long)_json["slot_no"];
		}
		if(_json.ContainsKey("category_tag_id")) {
			this.CategoryTagID = (int)(long)_json["category_tag_id"];
		}
		if(_json.ContainsKey("release_state")) {
			this.ReleaseState = (int)(long)_json["release_state"];
		}
		if(_json.ContainsKey("app_version")) {
			this.AppVersion = (string)_json["app_version"];
		}
		if(_json.ContainsKey("created_at")) {
			this.CreatedAt = (string)_json["created_at"];
		}
		if(_json.ContainsKey("title")) {
			this.Title = (string)_json["title"];
		}
		if(_json.ContainsKey("description")) {
			this.Description = (string)_json["description"];
		}
		if(_json.ContainsKey("clear_flag")) {
			// The value must be a boxed bool for this cast to succeed.
			this.ClearFlag = (bool)_json["clear_flag"];
		}
		if(_json.ContainsKey("public_flag")) {
			this.PublicFlag = (bool)_json["public_flag"];
		}
		if(_json.ContainsKey("thumbnail")) {
			// A new ThumbnailData replaces any earlier one, and the nested value must be a
			// Dictionary<string, object>.
			this.Thumbnail = new ThumbnailData();
			this.Thumbnail.ParseFromJSON((Dictionary<string, object>)_json["thumbnail"]);
		}
	}

	public void ToJSON(Dictionary<string, object> _json) {
		// Dictionary.Add throws ArgumentException if a key is already there, so the caller must
		// pass a dictionary without these keys.
		_json.Add("craft_id", this.CraftID);
		// Numbers are written as long, the type ParseFromJSON unboxes.
		_json.Add("slot_no", (long)this.SlotNo);
		_json.Add("category_tag_id", (long)this.CategoryTagID);
		_json.Add("release_state", (long)this.ReleaseState);
		_json.Add("app_version", this.AppVersion);
		_json.Add("created_at", this.CreatedAt);
		_json.Add("title", this.Title);
		_json.Add("description", this.Description);
		_json.Add("clear_flag", this.ClearFlag);
		_json.Add("public_flag", this.PublicFlag);
		if(this.Thumbnail != null) {
			_json.Add("thumbnail", this.Thumbnail.Save());
		}
	}

	public static List<Dictionary<string, object>> ToJsonArray( List<CraftSlotData> _src ) {
		List<Dictionary<string, object>> _returnValue = new List<Dictionary<string, object>>();
		// _src and each of its elements must be non-null, because each element is asked to write
		// itself.
		foreach( CraftSlotData _data in _src ) {
			Dictionary<string, object> _json = new Dictionary<string, object>();
			_data.ToJSON( _json );
			_returnValue.Add( _json );
		}
		return _returnValue;
	}

	public static List<CraftSlotData> ParseFromJsonArray( List<object> _jsonArray ) {
		List<CraftSlotData> _returnValue = new List<CraftSlotData>();
		// The foreach casts every element to Dictionary<string, object> and throws
		// InvalidCastException on any other element type.
		foreach( Dictionary<string, object> _json in _jsonArray ) {
			CraftSlotData _data = new CraftSlotData();
			_data.ParseFromJSON( _json );
			_returnValue.Add( _data );
		}
		return _returnValue;
	}
}
