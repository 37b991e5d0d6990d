/*
 * Holds one craft's server record: identity, author, text, thumbnail, star ratings, play
 * statistics and a packed release-state number. ParseFromJSON fills it from a dictionary. The
 * static array helpers map list items one to one through ParseFromJSON and ToJSON. The remaining
 * methods derive display values, namely clear rate, creation time and a release-state label.
 */
using System;
using System.Collections.Generic;
using jp.co.lanvivia;
using jp.co.lanvivia.physics;
using jp.co.lanvivia.physics.craft;
using jp.co.lanvivia.physics.craft.define;

public class CraftDetailData {
	public long CraftID = 0;
	public string Title = String.Empty;
	public int CraftUserID = 0;
	public string CraftUserName = String.Empty;
	public int CategoryTagID = 0;
	public string Description = String.Empty;
	public string CreatedAt = String.Empty;
	public string AppVersion = String.Empty;
	public ThumbnailData Thumbnail = null;
	public float StarAggregated = 0;
	/// <summary>
	/// Index n holds the number of n+1 star votes, sized by the length of the incoming list.
	/// </summary>
	public int[] StarCountList = null;
	public int PlayedCount = 0;
	public int ClearedCount = 0;
	public int ThumbsupCount = 0;
	public int MylistCount = 0;
	/// <summary>
	/// Packs four fields as decimal digits. Take 12345678: Current gives 12345678/10000000 = 1.
	/// Worker gives (12345678/100000)%100 = 23. Prev gives (12345678/1000)%100 = 45. Param gives
	/// 12345678%1000 = 678.
	/// </summary>
	public int ReleaseState = 0;
	public int ReleaseStateCurrent {
		get { return this.ReleaseState / 10000000; }
	}
	public int ReleaseStateWorker {
		get { return (this.ReleaseState / 100000) % 100; }
	}
	public int ReleaseStatePrev {
		get { return (this.ReleaseState / 1000) % 100; }
	}
	public int ReleaseStateParam {
		get { return this.ReleaseState % 1000; }
	}

	public CraftDetailData() { }

	/// <summary>
	/// Only keys that are present overwrite their field, so missing keys keep their earlier or
	/// default values. Integers are unboxed as long and decimals as double before narrowing,
	/// because unboxing to any other type throws.
	/// </summary>
	public void ParseFromJSON(Dictionary<string, object> _json) {
		if(_json.ContainsKey("craft_id")) {
			this.CraftID = (long)_json["craft_id"];
		}
		if(_json.ContainsKey("title")) {
			this.Title = (string)_json["title"];
		}
		if(_json.ContainsKey("craft_user_id")) {
			this.CraftUserID = (int)(long)_json["craft_user_id"];
		}
		if(_json.ContainsKey("craft_user_name")) {
			this.CraftUserName = (string)_json["craft_user_name"];
		}
		if(_json.ContainsKey("category_tag_id")) {
			this.CategoryTagID = (int)(long)_json["category_tag_id"];
		}
		if(_json.ContainsKey("description")) {
			this.Description = (string)_json["description"];
		}
		if(_json.ContainsKey("app_version")) {
			this.AppVersion = (string)_json["app_version"];
		}
		if(_json.ContainsKey("created_at")) {
			this.CreatedAt = (string)_json["created_at"];
		}

		// This key is read after app_version, so when both are present craft_app_version wins.
		if(_json.ContainsKey("craft_app_version")) {
			this.AppVersion = (string)_json["craft_app_version"];
		}
		if(_json.ContainsKey("star_aggregated")) {
			this.StarAggregated = (float)(double)_json["star_aggregated"];
		}
		if(_json.ContainsKey("played_count")) {
			this.PlayedCount = (int)(long)_json["played_count"];
		}
		if(_json.ContainsKey("cleared_count")) {
			this.ClearedCount = (int)(long)_json["cleared_count"];
		}
		if(_json.ContainsKey("thumbsup_count")) {
			this.ThumbsupCount = (int)(long)_json["thumbsup_count"];
		}
		if(_json.ContainsKey("mylist_count")) {
			this.MylistCount = (int)(long)_json["mylist_count"];
		}
		if(_json.ContainsKey("release_state")) {
			this.ReleaseState = (int)(long)_json["release_state"];
		}
		if(_json.ContainsKey("thumbnail")) {
			// A fresh ThumbnailData replaces any earlier one, even if the nested parse finds
			// nothing.
			this.Thumbnail = new ThumbnailData();
			this.Thumbnail.ParseFromJSON((Dictionary<string, object>)_json["thumbnail"]);
		}
		if(_json.ContainsKey("star_count_list")) {
			List<object> starCountList = (List<object>)_json["star_count_list"];
			this.StarCountList = new int[starCountList.Count];
			starCountList.ForEach((starCountJsonObject) => {
				Dictionary<string, object> _starCountJson = (Dictionary<string, object>)starCountJsonObject;
				if(!(_starCountJson.ContainsKey("star_num") && _starCountJson.ContainsKey("count"))) { return; }
				// star_num counts from one, so star_num 1 lands in index 0. Entries that lack
				// either key are skipped and leave their slot at 0.
				this.StarCountList[(int)(long)_starCountJson["star_num"] - 1] = (int)(long)_starCountJson["count"];
			});
		}
	}

	public void ToJSON(Dictionary<string, object> _json) {
	}

	/// <summary>
	/// Keeps input order, making one dictionary per item through ToJSON.
	/// </summary>
	public static List<Dictionary<string, object>> ToJsonArray( List<CraftDetailData> _src ) {
		List<Dictionary<string, object>> _returnValue = new List<Dictionary<string, object>>();
		foreach( CraftDetailData _data in _src ) {
			Dictionary<string, object> _json = new Dictionary<string, object>();
			_data.ToJSON( _json );
			_returnValue.Add( _json );
		}
		return _returnValue;
	}

	/// <summary>
	/// Each element must be a Dictionary&lt;string, object&gt;; the foreach casts it and throws on
	/// any other type.
	/// </summary>
	public static List<CraftDetailData> ParseFromJsonArray( List<object> _jsonArray ) {
		List<CraftDetailData> _returnValue = new List<CraftDetailData>();
		foreach( Dictionary<string, object> _json in _jsonArray ) {
			CraftDetailData _data = new CraftDetailData();
			_data.ParseFromJSON( _json );
			_returnValue.Add( _data );
		}
		return _returnValue;
	}

	/// <summary>
	/// Returns a percentage, not a fraction. For example, 3 clears out of 8 plays gives 37.5. With
	/// zero plays it returns 0, so no division by zero occurs.
	/// </summary>
	public float GetClearRate() {
		if(this.PlayedCount == 0) {
			return 0f;
		}
		return (this.ClearedCount * 100f) / this.PlayedCount;
	}

	public DateTime GetCreatedAtDateTime() {
		return DateTime.Parse(this.CreatedAt);
	}

	/// <summary>
	/// Labels only the top digit group from ReleaseStateCurrent. Values 0 to 3 map to fixed
	/// strings, and anything else gives an empty string.
	/// </summary>
	public string GetReleaseStateCurrent() {
		switch(ReleaseStateCurrent) {
			case 0:
				return "未公開";
			case 1:
				return "公開中";
			case 2:
				return "非公開";
			case 3:
				return "申請中";
			default:
				return String.Empty;
		}
	}
}
