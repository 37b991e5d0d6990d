/*
 * Wraps PlayerPrefs for data kept across launches: the transfer ID and a thumbnail cache, both
 * stored as strings under keys built from one shared prefix. The thumbnail cache is held in memory
 * after its first read. Every add rewrites the whole list as JSON and saves it at once, and
 * deleting clears both copies. ThumbnailCacheList keeps at most one entry per slot number.
 */
using System.Collections.Generic;
using UnityEngine;

// ゲームのデータ管理（PlayerPrefs）
public class GameData {
	
	//------------------------------------
	// 共通データ管理 : PlayerPrefs
	//------------------------------------
	//  キー
	public const string PHYSICS_UNIVERSE_PREFS_PREFIX = "jp.co.lanvivia.physics.craft.prefs";                                  // 共通の識別子
	/// <summary>
	/// Keys join this with a suffix, e.g. the transfer ID is stored under the prefix followed by
	/// ".game.transfer_id".
	/// </summary>
	private const string GAME_KEY = PHYSICS_UNIVERSE_PREFS_PREFIX + ".game";
	public const string FINISH_HANDOFF = PHYSICS_UNIVERSE_PREFS_PREFIX + ".finish_handoff"; // 引き継ぎ済か
	
	//------------------------------------
	// 共通データ管理のパス (GAME_KEY共通) 
	//------------------------------------
	// 引き継ぎ情報
	private const string TRANSFER_INFO = ".transfer_id";
	/// <summary>
	/// Reads as an empty string when nothing is stored; setting null or empty deletes the key
	/// instead of storing it.
	/// </summary>
	public static string TransferId {
		get {
			return GetPlayerPrefs( GAME_KEY + TRANSFER_INFO );
		}
		set {
			if( string.IsNullOrEmpty( value ) ) {
				DeletePlayerPrefs( GAME_KEY + TRANSFER_INFO );
			} else {
				SetPlayerPrefs( GAME_KEY + TRANSFER_INFO, value );
			}
		}
	}

	// サムネイルキャッシュ情報
	private const string THUMBNAIL_CACHE = ".thumbnail_cache";
	private static ThumbnailCacheList m_ThumbnailCacheList = null;
	public static ThumbnailCacheList ThumbnailCacheInfo {
		get {
			// Loads lazily; later reads use the cached list until it is deleted.
			if( m_ThumbnailCacheList == null ) {
				m_ThumbnailCacheList = new ThumbnailCacheList();
				string cache = GetPlayerPrefs( GAME_KEY + THUMBNAIL_CACHE );
				if( !string.IsNullOrEmpty( cache ) ) {
					// Assumes the shape AddThumbnailCacheData writes: an object whose
					// "thumbnail_cache_list" member is an array of objects.
					Dictionary<string, object> json = (Dictionary<string, object>)MiniJSON.Json.Deserialize( cache );
					m_ThumbnailCacheList.ParseFromJsonArray( (List<object>)json[ "thumbnail_cache_list" ] );
				}
			}

			return m_ThumbnailCacheList;
		}
	}

	public static void AddThumbnailCacheData( ThumbnailCacheData _cacheData ) {
		// Adding before the first read loads the stored cache first, so saving keeps its entries.
		if( m_ThumbnailCacheList == null ) {
			m_ThumbnailCacheList = ThumbnailCacheInfo;
		}

		m_ThumbnailCacheList.Add( _cacheData );

		// The whole list is written again on each add, not just the new entry.
		List<Dictionary<string, object>> json_array = m_ThumbnailCacheList.ToJsonArray();
		Dictionary<string, object> json = new Dictionary<string, object>();
		json.Add( "thumbnail_cache_list", json_array );
		SetPlayerPrefs( GAME_KEY + THUMBNAIL_CACHE, MiniJSON.Json.Serialize( json ) );
	}

	public static void DeleteThumbnailCacheInfo() {
		// The list in memory goes with the stored copy, so the next read loads it afresh.
		DeletePlayerPrefs( GAME_KEY + THUMBNAIL_CACHE );
		m_ThumbnailCacheList = null;
	}

	//------------------------------------
	// 共通データ管理のための使用メソッド
	//------------------------------------
	public static void SetPlayerPrefs( string _key, string _data ) {
		PlayerPrefs.SetString( _key, _data );
		// Each write is saved to disk at once.
		PlayerPrefs.Save();
	}
	public static string GetPlayerPrefs( string _key ) {
		return PlayerPrefs.GetString( _key, string.Empty );
	}
	public static void DeletePlayerPrefs( string _key ) {
		// Deleting a missing key does nothing and skips the save.
		if( PlayerPrefs.HasKey( _key ) ) {
			PlayerPrefs.DeleteKey( _key );
			PlayerPrefs.Save();
		}
	}
}

public class ThumbnailCacheList {
	public List<ThumbnailCacheData> List = new List<ThumbnailCacheData>();

	public void ParseFromJsonArray( List<object> _jsonArray ) {
		// Replaces the current entries instead of merging into them.
		List = new List<ThumbnailCacheData>();
		foreach( object jsonObject in _jsonArray ) {
			ThumbnailCacheData cacheData = new ThumbnailCacheData();
			cacheData.ParseFromJSON( (Dictionary<string, object>)jsonObject );
			List.Add( cacheData );
		}
	}

	public List<Dictionary<string, object>> ToJsonArray() {
		List<Dictionary<string, object>> json_array = new List<Dictionary<string, object>>();
		foreach( ThumbnailCacheData data in List ) {
			Dictionary<string, object> json = new Dictionary<string, object>();
			data.ToJSON( json );
			json_array.Add( json );
		}

		return json_array;
	}

	public void Add( ThumbnailCacheData _addData ) {
		// An entry with the same SlotNo is removed before adding, so a replaced slot moves to the
		// end, e.g. slots [1, 2] plus slot 1 gives [2, 1].
		ThumbnailCacheData data = List.Find( x => x.SlotNo == _addData.SlotNo );
		if( data != null ) {
			List.Remove( data );
		}

		List.Add( _addData );
	}
}
