/*
 * Describes one asset: its name, path, location, file and asset type, parent pack, CRC and
 * version. Downloader builds the URL from assetPath, compares crc32 with the received bytes, and
 * calls HaveChildrenSupported to choose between extracting and writing the data.
 */
using System;
using UnityEngine;

namespace jp.co.zenvelia.resman.res
{
	// アセット1つの情報（場所・種類・パス・CRC・バージョン）
	[Serializable]
	public class AssetInformation : ScriptableObject
	{
		public string assetName;
		public string assetPath;
		public AssetLocation assetLocation;
		public FileType fileType;
		public AssetType assetType;
		// 親のアセットバンドル（パック詰めされた場合）
		public AssetInformation parent;
		public uint crc32;
		public int version;
		public bool enabledLoadAsync;
		public bool asArrayAssets;

		// 子を持つか（PackedAssetInformationsでtrue）
		public virtual bool HaveChildrenSupported()
		{
			// A subclass that overrides this to return true must be a PackedAssetInformations,
			// because Downloader casts to that type on save.
			return false;
		}

		/// <summary>
		/// Copies the fields of this class only; a pack's child list stays with the source.
		/// </summary>
		public void CopyTo(AssetInformation dst)
		{
			dst.assetName = this.assetName;
			dst.assetPath = this.assetPath;
			dst.assetLocation = this.assetLocation;
			dst.fileType = this.fileType;
			dst.assetType = this.assetType;
			// Only the reference is copied, so both objects point to the same parent.
			dst.parent = this.parent;
			dst.crc32 = this.crc32;
			dst.version = this.version;
			dst.enabledLoadAsync = this.enabledLoadAsync;
			dst.asArrayAssets = this.asArrayAssets;
		}

		public static void Copy(AssetInformation src, AssetInformation dst)
		{
			// Throws if src is null; dst must be non-null too.
			src.CopyTo(dst);
		}
	}
}
