/*
 * Folder paths for craft-part assets under the downloaded scriptable-object folder. All three
 * directory fields start as the same CraftParts folder, and the static constructor then appends
 * PartsInformations and Category to two of them.
 */
using UnityEngine;
using System.IO;
using jp.co.zenvelia.resman.constants;
using jp.co.zenvelia.resman.res;

namespace jp.co.lanvivia.qcraft.constants {
	public static class CraftPartsDataConstants {

		/// <summary>
		/// Id 12 gives craftparts_000012.asset.
		/// </summary>
		public static readonly string CRAFT_PARTS_INFORMATION_FILENAME_FORMAT = "craftparts_{0:D6}.asset";
		public static readonly string CRAFT_PARTS_MASTER_DIR = Path.Combine(AssetInformationConstants.GetAssetFileDirectory(AssetType.ScriptableObject, AssetLocation.Downloaded), "CraftParts");

		public static readonly string CRAFT_PARTS_INFORMATION_DIR = Path.Combine(AssetInformationConstants.GetAssetFileDirectory(AssetType.ScriptableObject, AssetLocation.Downloaded), "CraftParts");

		public static readonly string CRAFT_PARTSCATEGORY_INFORMATION_DIR = Path.Combine(AssetInformationConstants.GetAssetFileDirectory(AssetType.ScriptableObject, AssetLocation.Downloaded), "CraftParts");

		/// <summary>
		/// Runs after the field initializers, so it extends the values they set; readonly fields
		/// can be assigned here only.
		/// </summary>
		static CraftPartsDataConstants() {
			CRAFT_PARTS_INFORMATION_DIR = Path.Combine(CRAFT_PARTS_INFORMATION_DIR, "PartsInformations");
			CRAFT_PARTSCATEGORY_INFORMATION_DIR = Path.Combine(CRAFT_PARTSCATEGORY_INFORMATION_DIR, "Category");
		}
	}
}
