/*
 * Holds the list of every downloadable asset's information as one ScriptableObject asset.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.zenvelia.resman.res
{
	// ダウンロード対象の全アセット情報の一覧
	public class AllAssetInformations : ScriptableObject
	{
		public List<AssetInformation> assetInformations = new List<AssetInformation>();
	}
}
