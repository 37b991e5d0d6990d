/*
 * Marks an asset entry as a container bundle packing several assets; HaveChildrenSupported
 * returning true changes how the manager's diff treats it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace jp.co.zenvelia.resman.res
{
    // 無理やり1つのアセットバンドルにまとめられたAssetInformationリスト
    [Serializable]
    public class PackedAssetInformations : AssetInformation
    {
        [HideInInspector]
        public List<AssetInformation> assetList = new List<AssetInformation>();

        public override bool HaveChildrenSupported() 
		{
            return true;
        }
    }
}
