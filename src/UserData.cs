/*
 * Holds a user's profile counters and converts them to and from dictionaries keyed by snake_case
 * names. The list helpers map each element through ToJSON or ParseFromJSON.
 */
using UnityEngine;
using System.Collections.Generic;

public class UserData
{
    public int UserID { get; set; }
    public string Name { get; set; }
    public int PlayCount { get; set; }
    public int ClearCount { get; set; }
    public int FavoriteCount { get; set; }
    public int ThumbsupCount { get; set; }
    public int UploadCount { get; set; }
    public int ReleaseCount { get; set; }
    public int MylistCount { get; set; }
    public int ReportCount { get; set; }

    public void ToJSON(Dictionary<string, object> target)
    {
        // Dictionary.Add throws if a key is already present, so the target must not already hold
        // any of these keys.
        target.Add("user_id", UserID);
        target.Add("name", Name);
        // The key names differ from the property names here and on the next line: played_count and
        // cleared_count.
        target.Add("played_count", PlayCount);
        target.Add("cleared_count", ClearCount);
        target.Add("favorite_count", FavoriteCount);
        target.Add("thumbsup_count", ThumbsupCount);
        target.Add("upload_count", UploadCount);
        target.Add("release_count", ReleaseCount);
        target.Add("mylist_count", MylistCount);
        target.Add("report_count", ReportCount);
    }

    public bool ParseFromJSON(Dictionary<string, object> json)
    {
        // A missing key leaves the current value in place; on a new instance that means 0, or null
        // for Name.
        if (json.ContainsKey("user_id"))
        {
            // Expects numbers boxed as long; the value is unboxed to long first because a boxed
            // long cannot be unboxed straight to int.
            UserID = (int)((long)json["user_id"]);
        }
        if (json.ContainsKey("name"))
        {
            Name = (string)json["name"];
        }
        if (json.ContainsKey("played_count"))
        {
            PlayCount = (int)((long)json["played_count"]);
        }
        if (json.ContainsKey("cleared_count"))
        {
            ClearCount = (int)((long)json["cleared_count"]);
        }
        if (json.ContainsKey("favorite_count"))
        {
            FavoriteCount = (int)((long)json["favorite_count"]);
        }
        if (json.ContainsKey("thumbsup_count"))
        {
            ThumbsupCount = (int)((long)json["thumbsup_count"]);
        }
        if (json.ContainsKey("upload_count"))
        {
            UploadCount = (int)((long)json["upload_count"]);
        }
        if (json.ContainsKey("release_count"))
        {
            ReleaseCount = (int)((long)json["release_count"]);
        }
        if (json.ContainsKey("mylist_count"))
        {
            MylistCount = (int)((long)json["mylist_count"]);
        }
        if (json.ContainsKey("report_count"))
        {
            ReportCount = (int)((long)json["report_count"]);
        }
        // Always returns true; a value of the wrong type throws InvalidCastException instead.
        return true;
    }

    public static List<Dictionary<string, object>> ToJsonArray(List<UserData> src)
    {
        var result = new List<Dictionary<string, object>>();
        // One new dictionary per element, in the same order as src.
        foreach (var item in src)
        {
            var dict = new Dictionary<string, object>();
            item.ToJSON(dict);
            result.Add(dict);
        }
        return result;
    }

    public static List<UserData> ParseFromJsonArray(List<object> jsonArray)
    {
        var result = new List<UserData>();
        // Every element is cast to a dictionary, and anything else throws InvalidCastException.
        foreach (Dictionary<string, object> item in jsonArray)
        {
            var userData = new UserData();
            // The result is ignored because ParseFromJSON always returns true.
            userData.ParseFromJSON(item);
            result.Add(userData);
        }
        return result;
    }
}
