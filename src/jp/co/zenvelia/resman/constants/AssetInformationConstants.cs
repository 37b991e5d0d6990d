using System.IO;
using jp.co.zenvelia.resman.res;

namespace jp.co.zenvelia.resman.constants {
	/// <summary>
	/// Folders of the editor project that hold the game's assets and their information.
	/// </summary>
	public static class AssetInformationConstants {
		public static readonly string QASSETS_BASEDIR_IN_PROJECT = "Assets/QAssets";
		// ダウンロードするアセットの情報（AssetInformation）の置き場所
		public static readonly string ASSETINFO_DL_DATA_BASEDIR_IN_PROJECT = Path.Combine(QASSETS_BASEDIR_IN_PROJECT, "AssetInformation");
		// ダウンロードするアセット本体の置き場所
		public static readonly string ASSET_DL_DATA_BASEDIR_IN_PROJECT = Path.Combine(QASSETS_BASEDIR_IN_PROJECT, "DLData");

		/// <summary>
		/// The folder of one asset type at one location; the sub folder is the type's name, as in
		/// AssetUtil.GetSubFolderName.
		/// </summary>
		public static string GetAssetFileDirectory(AssetType type, AssetLocation location) {
			string baseDir = ASSET_DL_DATA_BASEDIR_IN_PROJECT;
			if(location == AssetLocation.Local) {
				baseDir = "Assets/Resources";
			}
			else if(location == AssetLocation.StreamingAssets) {
				baseDir = "Assets/StreamingAssets";
			}
			return Path.Combine(baseDir, type.ToString());
		}
	}
}
