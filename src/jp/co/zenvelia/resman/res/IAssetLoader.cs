/*
 * A loader receives its AssetInformation, loads it, reports when it is finished, returns the
 * GameAsset, and can be disposed.
 */
using System;

namespace jp.co.zenvelia.resman.res
{
	// アセットローダーのインターフェース（AssetLoadManagerが使う）
	public interface IAssetLoader : IDisposable
	{
		void Load();

		bool IsFinished();

		GameAsset GetAsset();

		void SetAssetInformation(AssetInformation info);
	}
}
