/*
 * Loads a downloaded AssetBundle by handing it to a temporary AssetbundleLoader on its own
 * GameObject. It waits for that loader, then copies across its asset, or its failure and
 * exception.
 */
namespace jp.co.zenvelia.resman.res.loader
{
	using System;
	using System.Collections;

	using UnityEngine;
	using jp.co.zenvelia.resman.res;
	using jp.co.zenvelia.resman.util;

	/// <summary>
	/// Loader類が実装しているAssetを読み込むためのリソースLoader。
	/// Loaderクラス読み込みの場合は、本クラスを使用する（AssetType毎にロード方法を変更したい場合は再検討）
	/// </summary>
	public class DownloadedAssetLoader : AbstractAssetLoader {
		
		//--------------------------------------------------------------
		// @see AbstractAssetLoader
		//--------------------------------------------------------------
		/// <summary>
		/// ローカルファイルを読み込むための準備処理（AssetBundle以外は未対応）
		/// CAUTION: 複数回呼ばないこと。
		/// </summary>
		public override void Load() {
			// Any file type other than an AssetBundle finishes at once as NOT_SUPPORTED, and the
			// loader never becomes ready.
			if(this.assetInformation.fileType != FileType.ASSET_BUNDLE) {
				Debug.LogError("DownloadedAssetLoader: Supported AssetBundle only");
				asset.Finished = true;
				asset.Result = AssetErrorCode.NOT_SUPPORTED;
				return;
			}
			this.CoroutineForLoadReady = true;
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
			// すでに読み込み完了
			if(asset.Finished) {
				return;
			}
			
			StartCoroutineForLoad(LoadImpl());
		}
		
		IEnumerator LoadImpl() {
			GameObject obj = new GameObject("AssetbundleLoader" + this.assetInformation.assetName);
			if(obj == null) {
				Debug.LogError("Failed to create GameObject");
				asset.Finished = true;
				asset.Result = AssetErrorCode.UNKNWON;
				
				yield break;
			}
			
			AssetbundleLoader abloader = obj.AddComponent<AssetbundleLoader>();
			
			abloader.SetAssetInformation(this.assetInformation);
			
			// ローカルストレージのAssetBundleを指定するように切り替える。
			abloader.GetAssetInformation().assetLocation = AssetLocation.Downloaded;
			
			// アクティブに関しては、このタイミングでアクティブにして良い
			obj.SetActive(true);
			
			try {
				// 中身がActiveの場合は、まだロードが始まるので、Loadメソッドを呼ぶ。
				abloader.Load();
				
				while(!abloader.IsFinished()) {
					// 読み込み完了まで待機
					yield return null;
				}
				
				if(abloader.GetResult() != AssetErrorCode.NONE) {
					// オブジェクトの読み込みに失敗した
					Debug.LogWarning("AssetLoader failed to load assetInformationAssetObjectReference: "
					                 + this.assetInformation.ToString());
					// Any nested result other than NONE is reported here as NOT_FOUND, and the
					// nested exception is kept when there is one.
					asset.Result = AssetErrorCode.NOT_FOUND;
					
					GameAsset tmpResult = abloader.GetAsset();
					if(tmpResult != null) {
						asset.Exception = tmpResult.Exception;
					}
					
					// 処理終了
					yield break;
				}
				// On success only the single Asset field is copied across.
				asset.Asset = abloader.GetAsset().Asset;
			}
			finally {
				// This finally block runs on success and after the early yield break. Both paths
				// therefore mark the asset finished, then detach and dispose the temporary loader,
				// and an exception from Dispose is swallowed.
				this.asset.Finished = true;
				
				// 一時途中で使用したObjectを削除する
				obj.transform.parent = null;
				try {
					abloader.Dispose();	//objが作られていない場合にエラーになることがあるので、try catchで囲う。
				} catch {
				}
			}
		}
	}
}
