namespace jp.co.lanvivia.physics.craft.webapi{
	using System;
	using System.Collections.Generic;
	using System.Text;
	using UnityEngine;
	using MiniJSON;

	/// <summary>
	/// QCraftクラフトWEBAPIの設定保存クラス.
	/// </summary>
	public static class QCraftWebApiPreference
	{
		/// <summary>
		/// 保存時のプレフィックス.
		/// </summary>
		private static readonly string PREFS_PREFIX = "jp.co.lanvivia.physics.craft.webapi.";

		/// <summary>
		/// UUIDの保存／取得プロパティ.
		/// </summary>
		/// <value>The UUID.</value>
		public static string UUID
		{
			// An empty stored value reads back as null, because GetStrictStringFromPlayerPrefs
			// maps empty to null.
			get{
				return QCraftWebApiPreference.GetStrictStringFromPlayerPrefs ("u_uid");
			}
			set{
				// Setting null or "" deletes the key rather than storing an empty string.
				QCraftWebApiPreference.SetStrictStringToPlayerPrefs ("u_uid", value);
			}
		}

		/// <summary>
		/// ユーザーIDの保存受取プロパティ.
		/// </summary>
		/// <value>The user identifier.</value>
		public static string UserId
		{
			get{
				// This reads the same "uid" key as UserIdAsInteger, so the two always see the same
				// value.
				return QCraftWebApiPreference.GetStrictStringFromPlayerPrefs ("uid");
			}
			set{
				QCraftWebApiPreference.SetStrictStringToPlayerPrefs ("uid", value);
			}
		}

		/// <summary>
		/// ユーザーIDの保存受取プロパティ.
		/// </summary>
		/// <value>The user identifier.</value>
		public static long? UserIdAsInteger
		{
			get{
				// Returns null when the key is absent or empty.
				string userId = QCraftWebApiPreference.GetStrictStringFromPlayerPrefs ("uid");
				if (userId == null) {
					return null;
				}
				long c = 0;
				// A stored value that is not a number clears DisplayId and UUID as well, but the
				// bad "uid" value itself is kept.
				if (Int64.TryParse (userId, out c) == false) {
					DisplayId = null;
					UUID = null;
					return null;
				}
				return c;
			}
			set{
				// Null becomes "", which deletes the key; for example, 42 is stored as the string
				// "42".
				string userId = value != null ? value.ToString () : string.Empty;
				QCraftWebApiPreference.SetStrictStringToPlayerPrefs ("uid", userId);
				// Clearing the user ID also clears the identity values tied to it.
				if (value == null) {
					DisplayId = null;
					UUID = null;
				}
			}
		}

		/// <summary>
		/// 表示用IDの保存／取得プロパティ.
		/// </summary>
		/// <value>The display identifier.</value>
		public static string DisplayId
		{
			get{
				// An empty stored value reads back as null.
				return QCraftWebApiPreference.GetStrictStringFromPlayerPrefs ("display_uid");
			}
			set{
				QCraftWebApiPreference.SetStrictStringToPlayerPrefs ("display_uid", value);
			}
		}

		/// <summary>
		/// セッションIDの保存／取得プロパティ.
		/// </summary>
		/// <value>The session identifier.</value>
		public static string SessionId
		{
			get{
				// An empty stored value reads back as null, so callers only need to check for
				// null.
				return QCraftWebApiPreference.GetStrictStringFromPlayerPrefs ("sid");
			}
			set{
				QCraftWebApiPreference.SetStrictStringToPlayerPrefs ("sid", value);
			}
		}

		/// <summary>
		/// 通信データを保存する.
		/// </summary>
		/// <param name="source">通信データ.</param>
		/// <param name="playerPrefsKey">保存先のKey.</param>
		public static void SerializeWebApi(IJSONSerializable source, string playerPrefsKey)
		{
			// null になっている場合は、キーを削除しておく
			if (source == null) {
				// A null source removes any earlier saved copy, so a later DeSerializeWebApi
				// returns default(T).
				SetStrictStringToPlayerPrefs (playerPrefsKey, null);
				return;
			}

			// JSON形式に変換して保存する
			Dictionary<string, object> tmp = new Dictionary<string, object> ();
			// The data is stored as Base64 of UTF-8 JSON, so quotes and non-ASCII text survive
			// storage as a plain string.
			source.ToJSON (tmp);
			string jsonString = Json.Serialize (tmp);
			// A JSON text that serializes to "" would delete the key instead of saving it, but
			// Json.Serialize of a dictionary is never empty.
			SetStrictStringToPlayerPrefs (playerPrefsKey, ToBase64String(jsonString));
			return;
		}

		/// <summary>
		/// 通信データを復元する.
		/// </summary>
		/// <param name="playerPrefsKey">保存先のKey.</param>
		public static T DeSerializeWebApi<T>(string playerPrefsKey) where T: IJSONDeSerializable, new()
		{
			// 保存せれていない場合は、何もしない
			string jsonString = QCraftWebApiPreference.GetStrictStringFromPlayerPrefs (playerPrefsKey);
			// When nothing is stored, this returns default(T), which is null for classes; callers
			// must check for it.
			if (jsonString == null) {
				return default(T);
			}

			// JSON形式で復元する
			jsonString = FromBase64String (jsonString);
			T webAPI = new T();
			// A non-object JSON throws on the cast.
			Dictionary<string, object> json = (Dictionary<string, object>)Json.Deserialize (jsonString);
			// The result of the parse is ignored, so a partly parsed object is still returned.
			webAPI.ParseFromJSON (json);
			return webAPI;
		}


		/// <summary>
		/// 通信データを保存する.
		/// </summary>
		/// <param name="source">通信データ.</param>
		/// <param name="playerPrefsKey">保存先のKey.</param>
		public static void SerializeWebApiArray<T>(List<T> source, string playerPrefsKey) where T: IJSONSerializable
		{
			// null になっている場合は、キーを削除しておく
			if (source == null || source.Count == 0) {
				// An empty list also deletes the key, so a saved empty list reads back as an empty
				// list.
				SetStrictStringToPlayerPrefs (playerPrefsKey, null);
				return;
			}

			// いったん保存用リストに抽出する
			Dictionary<string, object> all = new Dictionary<string, object>();
			List<object> list = new List<object>();
			string jsonString;
			int i = 0;
			// list_count is written but only read back, never checked, in DeSerializeWebApiArray.
			all.Add ("list_count", source.Count);
			foreach (var content in source) {
				Dictionary<string, object> obj = new Dictionary<string, object>();

				// 回答データ取得
				string jsonListString = null;
				content.ToJSON (obj);
				// The same dictionary is added before "index" and "value" are attached, so each
				// stored entry carries both its fields and its own JSON copy.
				list.Add(obj);
				// The entry is serialized before "index" and "value" are added, so the copy holds
				// only the item's own fields.
				jsonListString = Json.Serialize (obj);

				// JSONString とともに保存する Index 情報
				obj.Add("index", i);
				obj.Add("value", jsonListString);
				i++;
			}
			all.Add ("list", list);

			// すべての回答をリスト型状態で変換して保存する
			jsonString = Json.Serialize (all);
			// The whole list is stored as a single Base64 value under one key.
			SetStrictStringToPlayerPrefs(playerPrefsKey,  ToBase64String(jsonString));
		}


		/// <summary>
		/// 保存されたWEBAPIの復元
		/// </summary>
		/// <returns>The to json.</returns>
		/// <param name="playerPrefsKey">保存先のKey.</param>
		/// <typeparam name="T">WEBAPIの型.</typeparam>
		public static List<T> DeSerializeWebApiArray<T>(string playerPrefsKey) where T:  IJSONDeSerializable, new()
		{
			List<T> result = new List<T>();

			// 上記で保存した「index付き」情報に変換して、ソートを行うためのリストにためておく
			List<SerializedArrayInfo> list = new List<SerializedArrayInfo>();
			string storedString = QCraftWebApiPreference.GetStrictStringFromPlayerPrefs(playerPrefsKey);
			if (storedString == null) {
				// A missing key gives an empty list, never null.
				return result;
			}
			string jsonString = FromBase64String (storedString);
			Dictionary<string, object> all = (Dictionary<string, object>)Json.Deserialize (jsonString);
			// The count is read only to confirm that the key exists; a missing key throws.
			int count = (int)((long)all["list_count"]);
			List<object> ll = (List<object>)all ["list"];
			foreach (var l in ll) {
				Dictionary<string, object> obj = (Dictionary<string, object>)l;
				SerializedArrayInfo info = new SerializedArrayInfo ();
				info.index = (int)((long)obj["index"]);
				// Only the nested "value" copy is used to rebuild each entry; the top-level fields
				// are ignored.
				info.jsonString = (string)obj ["value"];
				list.Add (info);
			}

			// リストをインデックスでソートして、再度配列に戻していく
			list.Sort (
				delegate(SerializedArrayInfo a, SerializedArrayInfo b) {
					// Subtracting the indexes is safe because they are small counts that start at
					// 0.
					return a.index - b.index;
				}
			);
			foreach (var l in list) {
				T webAPI = new T();
				Dictionary<string, object> entry = (Dictionary<string, object>)Json.Deserialize(l.jsonString);
				// Each entry is parsed on its own, and the result of the parse is ignored.
				webAPI.ParseFromJSON (entry);
				result.Add (webAPI);
			}

			return result;
		}


		/// <summary>
		/// WEBAPI　JSON を　Base64 に変換する.
		/// </summary>
		/// <returns>The base64 string.</returns>
		/// <param name="src">JSON データ.</param>
		public static string ToBase64String(string src)
		{
			// use UTF8 encoding.
			byte[] bytes = System.Text.Encoding.UTF8.GetBytes(src);
			// UTF-8 encoding means FromBase64String must decode with UTF-8 as well.
			return Convert.ToBase64String(bytes);
		}

		/// <summary>
		/// WEBAPI Base64 を　JSON に変換する.
		/// </summary>
		/// <returns>The base64 string.</returns>
		/// <param name="src">JSON データ.</param>
		public static string FromBase64String(string src)
		{
			// return UTF8 string.
			return System.Text.Encoding.UTF8.GetString (Convert.FromBase64String (src));
		}

		/// <summary>
		/// プレフィックス付きで情報を保存する.
		/// </summary>
		/// <param name="key">保存Key.</param>
		/// <param name="value">保存文字列.</param>
		/// <param name="deleteIfValueIsNullOrEmpty">保存文字列が null or empty の場合にレコードを削除するかどうか.</param>
		public static void SetStrictStringToPlayerPrefs(string key, string value, bool deleteIfValueIsNullOrEmpty = true)
		{
			// value が null もしくは　empty  の場合は、カラム自体を削除する
			if (string.IsNullOrEmpty (value)) {
				// With the flag set to false, an empty or null value falls through to SetString
				// and is stored as written.
				if (deleteIfValueIsNullOrEmpty) {
					DeleteStrictPlayerPrefs (key);
					return;
				}
			}

			// 値を設定してから、flush する.
			PlayerPrefs.SetString (PREFS_PREFIX + key, value);
			// Every write is saved to disk at once, so values survive a crash.
			PlayerPrefs.Save ();
		}



		/// <summary>
		/// プレフィックス付きで情報を取得する.
		/// </summary>
		/// <returns>取得文字列.</returns>
		/// <param name="key">取得Key.</param>
		public static string GetStrictStringFromPlayerPrefs(string key)
		{
			// An absent key and an empty value are both treated as "not stored".
			string retVal = PlayerPrefs.GetString (PREFS_PREFIX + key, string.Empty);
			if (string.IsNullOrEmpty (retVal)) {
				return null;
			}
			return retVal;
		}

		/// <summary>
		/// プレフィックス付きで情報を削除する.
		/// </summary>
		/// <param name="key">削除対象キー.</param>
		private static void DeleteStrictPlayerPrefs(string key)
		{
			// The prefix is added here, so callers pass bare keys; passing a key that already has
			// the prefix would double it.
			key = QCraftWebApiPreference.PREFS_PREFIX + key;
			if (PlayerPrefs.HasKey (key)) {
				PlayerPrefs.DeleteKey (key);
				// The save runs only when a key was actually removed.
				PlayerPrefs.Save ();
			}
			return;
		}

		/// <summary>
		/// 配列型シリアライズ情報
		/// </summary>
		private class SerializedArrayInfo
		{
			/// <summary>
			/// ソート用インデックス
			/// </summary>
			public int index;

			/// <summary>
			/// JSON 表現.
			/// </summary>
			public string jsonString = string.Empty;
		}
	}

}
