/*
 * Builds editor paths for composition data, all rooted in AssetInformationConstants folders. They
 * cover the XML folder for the spreadsheet migration and the source folders for question and
 * thumbnail assets. They also cover the output folders and default names for stages, questions,
 * tutorials, unlock conditions, extra unlock conditions, purchase information and compositions.
 */
using UnityEngine;
using System.IO;
using jp.co.zenvelia.resman.constants;

namespace jp.co.lanvivia.physics.data {
	public static class CompositionConstants {
		/// <summary>
		/// These three are not readonly; XMLBASE_DIR is computed from the others once, at type
		/// initialization, so reassigning one later does not change the paths built from it.
		/// </summary>
		public static string COMPOSITIONDATA_DIR = Path.Combine(AssetInformationConstants.QASSETS_BASEDIR_IN_PROJECT, "CompositionData");
		public static string XLS_MIGRATION_DIR = Path.Combine(COMPOSITIONDATA_DIR, "XLSMigration");
		public static string XMLBASE_DIR = Path.Combine(XLS_MIGRATION_DIR, "XML");

		public static readonly string SRC_QUESTIONDIR = Path.Combine(AssetInformationConstants.ASSETINFO_DL_DATA_BASEDIR_IN_PROJECT, "Question");
		public static readonly string SRC_QUESTION_THUMBDIR = Path.Combine(AssetInformationConstants.ASSETINFO_DL_DATA_BASEDIR_IN_PROJECT, "Sprite");

		public static readonly string DESTDIR = AssetInformationConstants.ASSET_DL_DATA_BASEDIR_IN_PROJECT;
		public static readonly string DEST_SCRIPTABLEOBJECT_DIR = Path.Combine(DESTDIR, "ScriptableObject");
		public static readonly string DEST_COMPOSITION_ROOTDIR = Path.Combine(DEST_SCRIPTABLEOBJECT_DIR, "CompositionData");
		public static readonly string DEST_STAGEDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "Stage");
		public static readonly string DEST_QUESTIONDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "Question");
		public static readonly string DEST_TUTORIALDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "Tutorial");
		public static readonly string DEST_UNLOCKDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "UnlockCondition");
		public static readonly string DEST_EXUNLOCKDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "ExtUnlockCondition");
		public static readonly string DEST_IAPDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "IAPInformation");
		public static readonly string DEST_COMPOSITIONDIR = Path.Combine(DEST_COMPOSITION_ROOTDIR, "Composition");

		/// <summary>
		/// Default names for new assets; the zero ids follow the same padding as the formats below,
		/// as in Stage_{0:D6}.
		/// </summary>
		public static readonly string NEW_STAGE_NAME = "Stage_000000.asset";
		public static readonly string NEW_QUESTION_NAME = "Question_000000.asset";
		public static readonly string NEW_TUTORIAL_NAME = "Tutorial_000000.asset";
		public static readonly string NEW_UNLOCK_NAME = "Unlock_Stage_000000.asset";
		public static readonly string NEW_EXUNLOCK_NAME = "00_NewCondition.asset";
		public static readonly string NEW_IAP_NAME = "00_NewIAP.asset";
		public static readonly string NEW_COMPOSITION_NAME = "New_Composition.asset";

		public static string GetXmlAssetPath(string fileName) {
			return Path.Combine(XMLBASE_DIR, fileName);
		}
		public static string GetQuestionInfoPath(uint quid) {
			// {0:D} adds no padding, so id 7 gives Question7.asset, while the thumbnail uses D4
			// and gives sprite_thumb_no0007.asset.
			return Path.Combine(SRC_QUESTIONDIR, string.Format("Question{0:D}.asset", quid));
		}
		public static string GetQuestionThumbnailPath(uint quid) {
			return Path.Combine(SRC_QUESTION_THUMBDIR, string.Format("sprite_thumb_no{0:D4}.asset", quid));
		}
		/// <summary>
		/// Only logs a warning for each missing path; it neither throws nor returns a result.
		/// </summary>
		public static void ExistCheck(params string[] path) {
			foreach(var p in path) {
				if(!File.Exists(p))
					Debug.LogWarning(p + ": NOT FOUND");
			}
		}

		/// <summary>
		/// Each file-name getter takes the last part of the matching full path, so the name always
		/// matches where the file is written.
		/// </summary>
		public static string GetOutputQuestionInformationFileName(uint quid) {
			return Path.GetFileName(GetOutputQuestionInformationPath(quid));
		}

		public static string GetOutputQuestionInformationPath(uint quid) {
			return Path.Combine(DEST_QUESTIONDIR, string.Format("Question{0:D}.asset", quid));
		}

		public static string GetOutputStageInformationFileName(int stageId) {
			return Path.GetFileName(GetOutputStageInformationPath(stageId));
		}

		public static string GetOutputStageInformationPath(int stageId) {
			// Id 42 gives Stage_000042.asset; a negative id such as -42 gives Stage_-000042.asset.
			return Path.Combine(DEST_STAGEDIR, string.Format("Stage_{0:D6}.asset", stageId));
		}

		public static string GetOutputUnlockInformationFileName(string platformName, int index) {
			return Path.GetFileName(GetOutputUnlockInformationPath(platformName, index));
		}

		/// <summary>
		/// Unlock files go in a subfolder per platform, e.g. index 3 gives UnlockCondition, then
		/// the platform name, then Unlock_Stage_000003.asset.
		/// </summary>
		public static string GetOutputUnlockInformationPath(string platformName, int index) {
			var p = Path.Combine(DEST_UNLOCKDIR, platformName);
			return Path.Combine(p, string.Format("Unlock_Stage_{0:D6}.asset", index));
		}

		public static string GetOutputTutorialInformationFileName(string platformName) {
			return Path.GetFileName(GetOutputTutorialInformationPath(platformName));
		}

		public static string GetOutputTutorialInformationPath(string platformName) {
			// One tutorial file per platform, named after the platform.
			return Path.Combine(DEST_TUTORIALDIR, platformName + ".asset");
		}
	}
}
