/*
 * String constants holding prefab paths relative to a Resources folder, for use with
 * Resources.Load; DialogBase.StartDialog and StartUI take such a path. DialogPrefabPath holds
 * dialog and overlay UI prefabs under Prefab/Dialog. MenuPrefabPath, in the same namespace, holds
 * the menu screen's prefabs under Prefab/01_Menu.
 */
using UnityEngine;

/// <summary>
/// 機体製作シーンに使われるダイアログのプレハブパス
/// </summary>
namespace jp.co.lanvivia.physics.craft.define
{
    /// <summary>
    /// Each const value is compiled into the code that uses it, so a renamed prefab needs this
    /// string changed and its users rebuilt. A typo only shows up at run time, when Resources.Load
    /// finds nothing.
    /// </summary>
    public class DialogPrefabPath
    {
		/// <summary>
		/// Paths leave out the file extension, as Resources.Load expects.
		/// </summary>
		public const string DIALOG_COMMON					= "Prefab/Dialog/DialogCommon";			// 汎用ダイアログ
		public const string DIALOG_CONF						= "Prefab/Dialog/DialogConf";			// 設定ダイアログ
		public const string DIALOG_CHECK_BUY				= "Prefab/Dialog/DialogCheckBuy";		// 購入確認ダイアログ
		public const string DIALOG_INFO						= "Prefab/Dialog/DialogInfo";			// 説明確認ダイアログ
		public const string DIALOG_INFO_EDIT				= "Prefab/Dialog/DialogInfoEdit";		// 説明（編集紹介）確認ダイアログ
		public const string DIALOG_CHECK_PRIVATE			= "Prefab/Dialog/DialogCheckPrivate";	// 非公開確認ダイアログ
		public const string DIALOG_NOT_EDIT					= "Prefab/Dialog/DialogNotEdit";		// 編集不可ダイアログ
		/// <summary>
		/// The string names DialogClosedCraftData, while the script in this codebase is
		/// DialogCloseCraftData, so search by this path rather than by the class name.
		/// </summary>
		public const string DIALOG_CLOSED_CRAFT_DATA		= "Prefab/Dialog/DialogClosedCraftData";// 非公開中ダイアログ
		public const string DIALOG_UPDATED_INFO				= "Prefab/Dialog/DialogUpDatedInformation";// 更新情報ダイアログ
		/// <summary>
		/// The string keeps the spelling Connectting with a double t, because it has to match the
		/// asset name.
		/// </summary>
		public const string UI_CONNECTING					= "Prefab/Dialog/Connectting";			// 通信中UI
		public const string UI_LOADING						= "Prefab/Dialog/NowLoading";			// ロード中UI
		public const string UI_DOWNLOADING					= "Prefab/Dialog/Downloading";			// DL中UI
		public const string UI_PARTS_LIST_VIEW				= "Prefab/Dialog/PartsListUI";			// パーツリストUI
		public const string UI_PARAM_VIEW					= "Prefab/Dialog/PartsParamUI";			// パーツパラメータUI
		public const string UI_SETTINGS						= "Prefab/Dialog/SettingsUI";			// 設定UI

		/// <summary>
		/// For StartDialog to return a dialog, the prefab at each path must carry a DialogBase
		/// subclass; otherwise the instance is destroyed and null is returned.
		/// </summary>
		public const string DIALOG_CHECK_RETURN = "Prefab/Dialog/DialogCheckReturn";			// 戻る確認ダイアログ
		public const string DIALOG_CHECK_SAVE	= "Prefab/Dialog/DialogCheckSave";				// 一時保存確認ダイアログ
		public const string DIALOG_CHECK_ALL_DELETE	= "Prefab/Dialog/DialogCheckAllDelete";		// 全パーツ削除確認ダイアログ
		public const string DIALOG_CHECK_UPLOAD = "Prefab/Dialog/DialogCheckUpload";			// 全公開確認ダイアログ
		public const string DIALOG_STEP_UPLOAD = "Prefab/Dialog/DialogStepUpload";			// 段階確認ダイアログ
		public const string DIALOG_FIXED_UPLOAD = "Prefab/Dialog/DialogFixedUpload";			// 固定確認ダイアログ
		public const string DIALOG_CHECK_OVERWRITE = "Prefab/Dialog/DialogCheckOverwrite";			// 上書き確認ダイア
		public const string DIALOG_UPDATE_USER_INFO_TITLE = "Prefab/Dialog/DialogUpDateUserNameToTitle";// タイトル更新確認ダイアログ
		public const string DIALOG_UPDATE_USER_INFO = "Prefab/Dialog/DialogUpDateUserName";// 更新確認ダイアログ
		public const string DIALOG_UPLOADED_MESSAGE = "Prefab/Dialog/DialogUploadedMessage";// アップロード完了メッセージダイアログ

		public const string DIALOG_INPUT_HANDOFF_CODE = "Prefab/Dialog/DialogInputHandoffCode";		// 引き継ぎコード入力確認ダイア
		public const string DIALOG_CREATE_HANDOFF_CODE = "Prefab/Dialog/DialogCreateHandoffCode";	// 引き継ぎコード新規作成ダイア
		public const string DIALOG_SHOW_HANDOFF_CODE = "Prefab/Dialog/DialogShowHandoffCode";		// 引き継ぎコード確認ダイア
		public const string DIALOG_CHECK_CREATE_HANDOFF_CODE = "Prefab/Dialog/DialogCheckCreateHandoffCode";		// 引き継ぎコード強制確認ダイア
		public const string DIALOG_SHARE = "Prefab/Dialog/DialogShare";									// シェアダイア
		public const string DIALOG_TEXT_INPUT = "Prefab/Dialog/DialogTextInput";						// テキスト入力
		public const string DIALOG_CRAFT_DETAIL_DATA = "Prefab/Dialog/DialogCraftDetailData";			// クラフトの情報閲覧ダイア

	}
}

/// <summary>
/// メニュー画面に使われるプレハブのパス
/// </summary>
namespace jp.co.lanvivia.physics.craft.define
{
    /// <summary>
    /// Every path sits under Prefab/01_Menu. SWIPE_CHANGER is directly in that folder, and the
    /// others are grouped in the Craft, Ranking, Shop, Help, Option and Info subfolders.
    /// </summary>
    public class MenuPrefabPath
    {
        public const string SWIPE_CHANGER               = "Prefab/01_Menu/SwipeChanger";                // 左フリック/右フリック作成
		public const string CRAFT_PAGE					= "Prefab/01_Menu/Craft/Page";					// 機体作成ページ
		public const string CRAFT_PAGE_OBJECT			= "Prefab/01_Menu/Craft/SelectPage";			// 機体作成ページを構成するオブジェクト
		public const string CRAFT_PAGE_MARKER			= "Prefab/01_Menu/Craft/IndexMarker";			// ページマーカー生成
		public const string CRAFT_LOCK					= "Prefab/01_Menu/Craft/Lock";					// 機体ロック生成

        public const string RANKING_PAGE_OBJECT			= "Prefab/01_Menu/Ranking/RankingPage";			// ランキングページ生成
		public const string RANKING_USER_DATA_ITEM		= "Prefab/01_Menu/Ranking/UserDataItem";		// ユーザー情報生成
		public const string RANKING_CRAFT_DATA_ITEM		= "Prefab/01_Menu/Ranking/CraftDataItem";		// クラフト情報生成

		public const string SHOP_PAGE_OBJECT			= "Prefab/01_Menu/Shop/ShopPage";				// ショップページ生成

		public const string HELP_PAGE_OBJECT			= "Prefab/01_Menu/Help/HelpPage";				// ヘルプページ生成

		public const string OPTION_PAGE_OBJECT			= "Prefab/01_Menu/Option/OptionPage";			// オプションページ生成

		public const string INFO_PAGE_OBJECT			= "Prefab/01_Menu/Info/InfoPage";				// 情報ページ生成
    }
}
