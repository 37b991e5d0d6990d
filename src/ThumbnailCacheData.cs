/*
 * Holds the craft ID, slot number, app version and creation time of a saved thumbnail; it is
 * filled from a CraftSlotData or from a JSON dictionary and written back to one, with slot_no
 * stored as a long.
 */
using System.Collections.Generic;

public class ThumbnailCacheData
{
	public long CraftID;
	public int SlotNo;
	public string AppVersion = string.Empty;
	public string CreatedAt = string.Empty;

	public ThumbnailCacheData()
	{
	}

	public ThumbnailCacheData(CraftSlotData _slotData)
	{
		this.CraftID = _slotData.CraftID;
		this.SlotNo = _slotData.SlotNo;
		this.AppVersion = _slotData.AppVersion;
		this.CreatedAt = _slotData.CreatedAt;
	}

	public void ParseFromJSON(Dictionary<string, object> _json)
	{
		if (_json.ContainsKey("craft_id"))
		{
			this.CraftID = (long)_json["craft_id"];
		}
		if (_json.ContainsKey("slot_no"))
		{
			// The value must be a boxed long: it is unboxed as long first, then narrowed to int.
			this.SlotNo = (int)((long)_json["slot_no"]);
		}
		if (_json.ContainsKey("app_version"))
		{
			this.AppVersion = (string)_json["app_version"];
		}
		if (_json.ContainsKey("created_at"))
		{
			this.CreatedAt = (string)_json["created_at"];
		}
	}

	public void ToJSON(Dictionary<string, object> _json)
	{
		_json.Add("craft_id", this.CraftID);
		_json.Add("slot_no", (long)this.SlotNo);
		_json.Add("app_version", this.AppVersion);
		_json.Add("created_at", this.CreatedAt);
	}
}
