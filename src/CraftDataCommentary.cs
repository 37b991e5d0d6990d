/*
 * Holds a craft's title, category tag and description, filled from a parsed JSON dictionary and
 * written back out under the same three keys.
 */
using System;
using System.Collections.Generic;
using jp.co.lanvivia.physics;

public class CraftDataCommentary {
	public string Title = String.Empty;
	public int CategoryTagID = 0;
	public string Description = String.Empty;

	public CraftDataCommentary() { }
	public void ParseFromJSON(Dictionary<string, object> _json) {
		if(_json.ContainsKey("title")) {
			this.Title = (string)_json["title"];
		}
		if(_json.ContainsKey("category_tag_id")) {
			// Integers arrive boxed as long, so the value is unboxed as long before narrowing.
			// Unboxing straight to int would throw.
			this.CategoryTagID = (int)(long)_json["category_tag_id"];
		}

		if(_json.ContainsKey("description")) {
			this.Description = (string)_json["description"];
		}

	}

	public void ToJSON(Dictionary<string, object> _json) {
		_json.Add("title", Title);
		_json.Add("category_tag_id", CategoryTagID);
		_json.Add("description", Description);
	}
}
