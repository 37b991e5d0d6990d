namespace jp.co.zenvelia.resman.res
{
	/// <summary>
	/// The names are also folder names (AssetUtil.GetSubFolderName uses ToString).
	/// </summary>
	public enum AssetType
	{
		ScriptableObject,
		AllAssetInformations,
		AssetBundleManifest,
		AssetBundle,
		UI,
		CraftParts,
		Question,
		Audio,
		Sprite,
		PackedAsset,
		CraftPartsMaster,
		Binary,
		StageComposition,
	}

	// ファイルの形式（ASSET_BUNDLEはAssetBundleの別名）
	public enum FileType
	{
		Asset,
		AssetBundle,
		Binary,
		ASSET_BUNDLE = AssetBundle,
	}

	// アセットの置き場所
	public enum AssetLocation
	{
		Local,
		Downloaded,
		StreamingAssets,
	}

	// ロード結果
	public enum AssetErrorCode
	{
		NONE,
		NOT_FOUND,
		NOT_SUPPORTED,
		UNKNWON,
	}
}
