/*
 * Holds one saved craft: the deployed parts, goal and floor conditions, two thumbnails, title,
 * tag, comment and cleared flag, plus a save time and a data version. CreateData fills it from
 * values in memory, while Load and ParseFromJSON fill it from a JSON-style dictionary. ToJSON
 * writes it back to such a dictionary under the KEY_ constants. Whole numbers go into the
 * dictionary as long and are unboxed as long before narrowing to int, so numbers written by ToJSON
 * read back through ParseFromJSON. UpdateThumbnail, UpdateInfo and UpDateCleared change fields on
 * an existing object before it is saved again.
 */
using UnityEngine;
using jp.co.lanvivia.FileArchiver;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace jp.co.lanvivia.physics.craft
{
    public class PartsStorageManager
	{
        public string SaveTime { get { return m_SaveTime; } }
        public int PartsNum { get { return m_PartsNum; } }
        /// <summary>
        /// These getters return the stored references themselves, so changing the list or
        /// dictionaries through them changes this object.
        /// </summary>
        public List<DeployParts> PartsList { get { return m_PartsList; } }
        public Dictionary<string, object> GoalCondition { get { return m_GoalCondition; } }
        public Dictionary<string, object> FloorCondition { get { return m_FloorCondition; } }
        public Dictionary<string, object> ThumbnailSmall { get { return m_ThumbnailSmall; } }
        public Dictionary<string, object> ThumbnailLarge { get { return m_ThumbnailLarge; } }
        public bool IsCleared { get { return m_IsCleared; } }
        public string TitleText { get { return m_TitleText; } }
        public int CategoryTag { get { return m_CategoryTag; } }
        public string CommentText { get { return m_CommentText; } }

        /// <summary>
        /// These are the dictionary keys for each field. Renaming one makes earlier saves lose that
        /// field on load, because ParseFromJSON skips missing keys.
        /// </summary>
        private const string KEY_DATA_VERSION = "craft_data_version";		//!< データバージョン識別
        private const string KEY_SAVE_TIME = "save_time";                   //!< 作成時間
        private const string KEY_PARTS_NUM = "parts_num";                   //!< パーツ数
        private const string KEY_PARTS_LIST = "parts_list";                 //!< パーツリスト
        private const string KEY_GOAL_CONDITION = "goal_condition";         //!< ゴール条件
        private const string KEY_FLOOR_CONDITION = "floor_condition";       //!< 床条件
        private const string KEY_CLEARED_FLAG = "cleared_flag";             //!< クリアフラグ
        private const string KEY_THUMBNAIL = "thumbnail";                   //!< サムネイル(小)
        private const string KEY_THUMBNAIL_LARGE = "thumbnail_large";       //!< サムネイル(大)
        private const string KEY_TITLE = "title";                           //!< タイトル
        private const string KEY_CATEGORY_TAG_ID = "category_tag_id";       //!< タグ番号
        private const string KEY_DESCRIPTION = "description";               //!< 説明文

        /// <summary>
        /// No code reads or writes this key.
        /// </summary>
        private const string KEY_PUBLIC_FLAG = "craft_public_flag";         //!< 公開フラグ
        private const int NOW_SAVE_VERSION = 1;								//!< 現在のデータバージョン

		/// <summary>
		/// Stays 0 when the loaded data has no version key.
		/// </summary>
		private int							m_SaveDataVersion ;				//!< データバージョン
        private string                      m_SaveTime = string.Empty;      //!< データ作成時間
		/// <summary>
		/// Stored as given and saved on its own; nothing here ties it to m_PartsList.Count.
		/// </summary>
		private int							m_PartsNum ;					//!< パーツの数
		private List<DeployParts>           m_PartsList = new List<DeployParts>();          //!< パーツリスト

        private string                      m_TitleText = string.Empty;                     //!< タイトルテキスト
        private string                      m_CommentText = string.Empty;                   //!< 説明文

        /// <summary>
        /// These stay null until set, and ToJSON stores null values as they are.
        /// </summary>
        private Dictionary<string, object>  m_GoalCondition = null;         //!< ゴール条件データ
        private Dictionary<string, object>  m_FloorCondition = null;         //!< 床条件データ
        private Dictionary<string, object>  m_ThumbnailSmall = null;        //!< スクリーンショット(小)
        private Dictionary<string, object>  m_ThumbnailLarge = null;        //!< スクリーンショット(大)

        private bool						m_IsCleared ;                   //!< クリア済みフラグ
        private int                         m_CategoryTag;                  //!< タグ番号

		/** 作成
		 */
        public static PartsStorageManager CreateData(int _length, List<DeployParts> _list, Dictionary<string, object> _goal, Dictionary<string, object> _floor, bool _isCleared,
            Dictionary<string, object> _captureSmall, Dictionary<string, object> _captureLarge, string _title, int _tag, string _comment)
        {
            // The list and dictionaries are stored by reference, not copied, so later changes the
            // caller makes to them show up here.
            PartsStorageManager storage = new PartsStorageManager();

            // The version field is set here but never read back; ToJSON always
            // writes the current version.
            storage.m_SaveDataVersion = NOW_SAVE_VERSION;
			// Local time as text, in the current culture's default format.
			storage.m_SaveTime = System.DateTime.Now.ToString();
			storage.m_PartsNum = _length ;
			storage.m_PartsList = _list;
            storage.m_GoalCondition = _goal;
            storage.m_FloorCondition = _floor;
            storage.m_IsCleared = _isCleared;
            storage.m_ThumbnailSmall = _captureSmall;
            storage.m_ThumbnailLarge = _captureLarge;
            storage.m_TitleText = _title;
            storage.m_CategoryTag = _tag;
            storage.m_CommentText = _comment;

            return storage;
        }

        /** パース機構
         */
        public static PartsStorageManager Load(Dictionary<string, object> _craftData)
        {
            // A null dictionary is logged and gives null rather than an empty object.
            if(_craftData == null)
            {
                Debug.Log("savedata null");
                return null;
            }

            PartsStorageManager loader = new PartsStorageManager();
            loader.ParseFromJSON( _craftData );

            return loader;
        }

        /** パースJSONオブジェクト
         */
        public void ParseFromJSON(System.Collections.Generic.Dictionary<string, object> _craftData)
        {
            // Every key is optional. A missing key leaves its field at the default: 0, false, an
            // empty string, null or an empty list.
            if (_craftData.ContainsKey(KEY_DATA_VERSION))
            {
                // The double cast is needed because a boxed long cannot be unboxed directly to
                // int. A stored 1L becomes version 1, while a boxed int here would throw
                // InvalidCastException.
                m_SaveDataVersion = (int)(long)_craftData[KEY_DATA_VERSION];
            }
            if (_craftData.ContainsKey(KEY_SAVE_TIME))
            {
                m_SaveTime = (string)_craftData[KEY_SAVE_TIME];
            }
            if (_craftData.ContainsKey(KEY_PARTS_NUM))
            {
                m_PartsNum = (int)(long)_craftData[KEY_PARTS_NUM];
            }
            if (_craftData.ContainsKey(KEY_PARTS_LIST))
            {
                // Converting the parts array is left to DeployParts.
                m_PartsList = DeployParts.ParseFromJsonArray((List<object>)_craftData[KEY_PARTS_LIST]);
            }
            if (_craftData.ContainsKey(KEY_GOAL_CONDITION))
            {
                m_GoalCondition = (Dictionary<string, object>)_craftData[KEY_GOAL_CONDITION];
            }
            if (_craftData.ContainsKey(KEY_FLOOR_CONDITION))
            {
                m_FloorCondition = (Dictionary<string, object>)_craftData[KEY_FLOOR_CONDITION];
            }
            if (_craftData.ContainsKey(KEY_CLEARED_FLAG))
            {
                m_IsCleared = (bool)_craftData[KEY_CLEARED_FLAG];
            }
            if (_craftData.ContainsKey(KEY_THUMBNAIL))
            {
                m_ThumbnailSmall = (Dictionary<string, object>)_craftData[KEY_THUMBNAIL];
            }
            if (_craftData.ContainsKey(KEY_THUMBNAIL_LARGE))
            {
                m_ThumbnailLarge = (Dictionary<string, object>)_craftData[KEY_THUMBNAIL_LARGE];
            }
            if (_craftData.ContainsKey(KEY_TITLE))
            {
                m_TitleText = (string)_craftData[KEY_TITLE];
            }
            if(_craftData.ContainsKey(KEY_CATEGORY_TAG_ID))
            {
                m_CategoryTag = (int)(long)_craftData[KEY_CATEGORY_TAG_ID];
            }
            if(_craftData.ContainsKey(KEY_DESCRIPTION))
            {
                m_CommentText = (string)_craftData[KEY_DESCRIPTION];
            }
        }

        /// <summary>
        /// Uses Add, so the dictionary must not already hold any of these keys, or
        /// ArgumentException is thrown; pass a fresh dictionary.
        /// </summary>
        public void ToJSON(System.Collections.Generic.Dictionary<string, object> _craftData)
        {
            // Export
            _craftData.Add(KEY_DATA_VERSION, (long)NOW_SAVE_VERSION);
            // The current time is written instead of m_SaveTime, so each export stamps a new save
            // time.
            _craftData.Add(KEY_SAVE_TIME, System.DateTime.Now.ToString());
            // Numbers are boxed as long to match the (int)(long) unboxing in ParseFromJSON.
            _craftData.Add(KEY_PARTS_NUM, (long)m_PartsNum);
            _craftData.Add(KEY_PARTS_LIST, DeployParts.ToJsonArray(m_PartsList));
            _craftData.Add(KEY_GOAL_CONDITION, m_GoalCondition);
            _craftData.Add(KEY_FLOOR_CONDITION, m_FloorCondition);
            _craftData.Add(KEY_CLEARED_FLAG, m_IsCleared);
            _craftData.Add(KEY_THUMBNAIL, m_ThumbnailSmall);
            _craftData.Add(KEY_THUMBNAIL_LARGE, m_ThumbnailLarge);
            _craftData.Add(KEY_TITLE, m_TitleText);
            _craftData.Add(KEY_CATEGORY_TAG_ID, (long)m_CategoryTag);
            _craftData.Add(KEY_DESCRIPTION, m_CommentText);
        }

        /** サムネイル更新(再保存専用)
         */
        public void UpdateThumbnail(Texture2D _small, Texture2D _large)
        {
            // Each texture is encoded to PNG and kept as base64 together with its width and
            // height. EncodeToPNG needs a texture whose pixels can be read.
            ThumbnailData data_s = new ThumbnailData( _small.EncodeToPNG(), _small.width, _small.height );
            ThumbnailData data_l = new ThumbnailData( _large.EncodeToPNG(), _large.width, _large.height );

            // Both thumbnail dictionaries are replaced with new ones from ThumbnailData.Save, in
            // the same shape ParseFromJSON reads.
            m_ThumbnailSmall = data_s.Save();
            m_ThumbnailLarge = data_l.Save();
        }

        /** 情報更新(再保存専用)
         */
        public void UpdateInfo(bool _clear, string _title, int _tag, string _comment)
        {
            // Parts, conditions and thumbnails are left unchanged.
            m_IsCleared = _clear;
            m_TitleText = _title;
            m_CategoryTag = _tag;
            m_CommentText = _comment;
        }

        /** クリアフラグのみを設定
         */
        public void UpDateCleared(bool _clear)
        {
            m_IsCleared = _clear;
        }
	}
}
