namespace jp.co.zenvelia.resman.util
{
	using System;
	using System.IO;

	using UnityEngine;

	using jp.co.zenvelia.resman.res;

	/// <summary>
	/// Asset読み込みに関するユーティリティ
	/// </summary>
	public static class AssetUtil {

		/// <summary>
		/// StreamingAssets上のパスを取得する
		/// </summary>
		/// <param name="resourcePath">StreamingAssetsからの相対パス</param>
		public static string GetStreamingAssetsPath(string resourcePath = "") {
			string basePath = "jar:file://" + Application.dataPath + "!/assets/";
			return basePath + resourcePath;
		}

		/// <summary>
		/// ダウンロードしたAssetの保存先パスを取得する
		/// </summary>
		/// <param name="info">対象Asset情報（nullの場合は保存先フォルダ）</param>
		public static string GetDownloadedAssetPath(AssetInformation info = null) {
			string dir = string.Empty;
			// On an Android device getExternalFilesDir(null) is queried through JNI on every call;
			// elsewhere the data folder is used.
#if !UNITY_EDITOR && UNITY_ANDROID
			using(AndroidJavaClass player = new AndroidJavaClass("com.unity3d.player.UnityPlayer")) {
				using(AndroidJavaObject activity = player.GetStatic<AndroidJavaObject>("currentActivity")) {
					using(AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getExternalFilesDir", new object[] { null })) {
						dir = Path.Combine(filesDir.Call<string>("getCanonicalPath"), "dl");
					}
				}
			}
#else
			dir = Path.Combine(Application.persistentDataPath, "dl");
#endif

			// A null info returns the "dl" folder itself, which DeleteDownloadedAssetDir relies
			// on.
			if(info == null) {
				return dir;
			}
			return Path.Combine(dir, info.assetPath);
		}

		/// <summary>
		/// ダウンロード済みのAssetが存在するか
		/// </summary>
		public static bool ExistDownloadedAsset(AssetInformation info) {
			// Throws for any non-Downloaded location, so callers must check the location first.
			if(info.assetLocation != AssetLocation.Downloaded) {
				throw new ArgumentException("info.assetLocation is invalid : " + info.assetLocation.ToString());
			}
			return File.Exists(GetDownloadedAssetPath(info));
		}

		/// <summary>
		/// Asset情報から読み込むUnityオブジェクトの型を取得する
		/// </summary>
		public static Type GetUnityObjectType(AssetInformation inf) {
			return GetUnityObjectType(inf.assetType);
		}

		/// <summary>
		/// AssetTypeから読み込むUnityオブジェクトの型を取得する
		/// </summary>
		public static Type GetUnityObjectType(AssetType assetType) {
			switch(assetType) {
			case AssetType.AllAssetInformations:
				return typeof(AllAssetInformations);
			case AssetType.AssetBundleManifest:
				return typeof(AssetBundleManifest);
			case AssetType.AssetBundle:
				return typeof(AssetBundle);
			case AssetType.UI:
				return typeof(GameObject);
			case AssetType.CraftParts:
				return typeof(GameObject);
			case AssetType.Question:
				return typeof(GameObject);
			case AssetType.Audio:
				return typeof(AudioClip);
			case AssetType.Sprite:
				return typeof(Sprite);
			case AssetType.ScriptableObject:
				return typeof(ScriptableObject);
			case AssetType.PackedAsset:
				return typeof(PackedAssetInformations);
			case AssetType.CraftPartsMaster:
				return typeof(jp.co.lanvivia.qcraft.CraftPartsMaster);
			case AssetType.Binary:
				return typeof(TextAsset);
			default:
				// Unlisted types such as StageComposition return null, which Resources.Load treats
				// as no type filter.
				return null;
			}
		}

		/// <summary>
		/// Asset情報のパスを保存場所に応じた相対パスに変換する
		/// </summary>
		public static void ConvertRelativePath(AssetInformation inf) {
			// The sub folder is the enum name, for example AssetType.Sprite gives "Sprite".
			string subFolder = GetSubFolderName(inf);
			switch(inf.assetLocation) {
			case AssetLocation.Local:
				inf.assetPath = Path.Combine(subFolder, inf.assetName);
				break;
			case AssetLocation.Downloaded:
			case AssetLocation.StreamingAssets:
				if(inf.fileType == FileType.ASSET_BUNDLE) {
					// Bundle paths are lower-cased as a whole, for example Sprite "Icon" becomes
					// "sprite/icon.spr", so they match the lower-case manifest lookup.
					inf.assetPath = Path.Combine(subFolder, ToAssetBundleName(inf)).ToLower();
				}
				break;
			}
		}

		/// <summary>
		/// AssetBundleのファイル名に変換する
		/// </summary>
		public static string ToAssetBundleName(string assetName, FileType fileType, AssetType assetType) {
			string extension = string.Empty;
			if(fileType == FileType.ASSET_BUNDLE) {
				extension = "." + GetAssetBundleFileExtension(assetType);
			}
			// A non-bundle file keeps just the lower-cased name with no extension.
			return assetName.ToLower() + extension;
		}

		/// <summary>
		/// AssetTypeごとのAssetBundleファイル拡張子を取得する
		/// </summary>
		public static string GetAssetBundleFileExtension(AssetType type) {
			string extension = string.Empty;
			switch(type) {
			case AssetType.AllAssetInformations:
				extension = "infos";
				break;
			case AssetType.AssetBundleManifest:
				extension = "abmanifest";
				break;
			case AssetType.UI:
				extension = "uiobj";
				break;
			case AssetType.CraftParts:
				extension = "parts";
				break;
			case AssetType.Question:
				extension = "q";
				break;
			case AssetType.Audio:
				extension = "aud";
				break;
			case AssetType.Sprite:
				extension = "spr";
				break;
			case AssetType.StageComposition:
				extension = "stagecomposition";
				break;
			case AssetType.PackedAsset:
				extension = "pak";
				break;
			case AssetType.CraftPartsMaster:
				extension = "cp";
				break;
			case AssetType.ScriptableObject:
				extension = "sobj";
				break;
			case AssetType.Binary:
				extension = "bin";
				break;
			default:
				// Unknown types only log a warning and give an empty extension, so the name ends
				// in a bare dot.
				Debug.LogWarning("Unknown Type: " + type);
				break;
			}
			return extension;
		}

		/// <summary>
		/// Asset情報からサブフォルダ名を取得する
		/// </summary>
		public static string GetSubFolderName(AssetInformation inf) {
			return GetSubFolderName(inf.assetType);
		}

		/// <summary>
		/// Asset情報からAssetBundleのファイル名に変換する
		/// </summary>
		public static string ToAssetBundleName(AssetInformation info) {
			return ToAssetBundleName(info.assetName, info.fileType, info.assetType);
		}

		/// <summary>
		/// AssetTypeからサブフォルダ名を取得する
		/// </summary>
		public static string GetSubFolderName(AssetType type) {
			return type.ToString();
		}

		/// <summary>
		/// ダウンロードしたAssetの保存先フォルダを削除する
		/// </summary>
		public static bool DeleteDownloadedAssetDir() {
			string path = GetDownloadedAssetPath(null);
			try {
				// Deletes the whole download folder recursively; any failure, including a missing
				// folder, is logged and returns false.
				Directory.Delete(path, true);
				return true;
			} catch(Exception e) {
				Debug.LogError("rmdir Error: " + e.Message + ", " + e.StackTrace);
				return false;
			}
		}
	}
}
