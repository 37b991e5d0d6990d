/*
 * Loads from Resources synchronously inside Load: as an array when asArrayAssets is set, otherwise
 * as one object. The load is filtered by the Unity type mapped from the asset type, and the asset
 * is marked finished before Load returns, so Update has nothing left to do.
 */
namespace jp.co.zenvelia.resman.res.loader
{
	using UnityEngine;
	using jp.co.zenvelia.resman.res;
	using jp.co.zenvelia.resman.util;

	/// <summary>
	/// Unityが提供するResourceコンポーネントを用いて、対象Asset情報からAssetを読み込む。
	/// 指定できる一部のAssetTypeのリソースのみ読み込み可能。
	/// </summary>
	public class LocalAssetLoader : AbstractAssetLoader
	{
		//--------------------------------------------------------------
		// @see AbstractAssetLoader
		//--------------------------------------------------------------
		/// <summary>
		/// ローカルファイルを読み込む
		/// CAUTION: 複数回呼ばないこと。
		/// </summary>
		public override void Load() {
			if(this.assetInformation.asArrayAssets) {
				// 配列としてまとめて読み込む
				this.asset.AllAssets = Resources.LoadAll(this.assetInformation.assetPath,
				                                   AssetUtil.GetUnityObjectType(this.assetInformation));
				// Resources.LoadAll returns an empty array rather than null when nothing matches,
				// so an empty result still counts as NONE.
				this.asset.Result = this.asset.AllAssets != null ? AssetErrorCode.NONE : AssetErrorCode.NOT_FOUND;
			}
			else {
				// 単体で読み込む
				this.asset.Asset = Resources.Load(this.assetInformation.assetPath,
				                                  AssetUtil.GetUnityObjectType(this.assetInformation));
				// A single load that finds nothing returns null and is reported as NOT_FOUND.
				this.asset.Result = this.asset.Asset != null ? AssetErrorCode.NONE : AssetErrorCode.NOT_FOUND;
			}
			// Resourcesへの直接読み込みを行った場合、
			// 大量のデータを読み込んでいると処理がHEAVYになる。
			// フレームレートを維持できるか注視しつつ、必要以上に頻繁にAssetを参照し
			// ないようにすること。
			this.asset.Finished = true;
		}

		//--------------------------------------------------------------
		// 今までの実装内容
		//
		// 1. Updateの呼び出しで、Load時に定義したコルーチンを流す
		// 2. 流す方法は、中身の処理でコルーチンを使う場合は、StartコルーチンChildメソッドを呼
		//    ぶ。
		//	　コルーチンを使用しない場合は通常メソッドを呼ぶ
		// 3. AssetLoadManager内のUpdateで、StopCoroutineを呼ぶので、管理不要
		//--------------------------------------------------------------
		/// <summary>
		/// Update
		/// </summary>
		public virtual void Update() {
			// すでに読み込み完了しているなら何もしない
			if(this.asset.Finished) {
				return;
			}
			
			// 既にLoad処理で読み込み完了に更新しているので、ここでは実装なし
		}
	}
}
