/*
 * Loads an AssetBundle together with the bundles it depends on. Load asks the manifest held by
 * AssetLoadManager for the dependency names. It creates one DependencyAssetbundleLoader child
 * object for each name found in the asset file list, then flags this loader ready. Update then
 * runs LoadImpl, which waits for each dependency before reading the main bundle. Each dependency
 * loader reads from downloaded storage or StreamingAssets and reports through its asset's Finished
 * and Result fields.
 */
namespace jp.co.zenvelia.resman.res.loader
{
	using System;
	using System.Collections;
	using System.Collections.Generic;

	using UnityEngine;

	using jp.co.zenvelia.resman.res;
	using jp.co.zenvelia.resman.util;

	/// <summary>
	/// AssetBundleファイルLoader
	/// </summary>
	public class AssetbundleLoader : AbstractAssetLoader {

		/// <summary>
		/// 依存AssetBundleロードオブジェクトリスト
		/// </summary>
		protected readonly List<DependencyAssetbundleLoader> dependenciesLoader = new List<DependencyAssetbundleLoader>(64);
		
		/// <summary>
		/// 依存AssetBundle読み込み後リスト
		/// </summary>
		protected readonly List<AssetBundle> dependencies = new List<AssetBundle>(64);
		
		/// <summary>
		/// 依存AssetBundle破棄
		/// </summary>
		protected virtual void CleanDependencies() {
			// Unload(false) releases each dependency bundle but keeps the objects already loaded
			// from it; exceptions are swallowed so the loop goes on to the next bundle.
			this.dependenciesLoader.Clear();
			foreach(AssetBundle ab in dependencies) {
				try {
					// AssetObjectが残っていても参照切れしないように
					ab.Unload(false);
				} catch {
				}
			}
			this.dependencies.Clear();
		}
		
		/// <summary>
		/// AssetBundleファイル読み込みオブジェクトからファイルを読み込むための準備処理
		/// </summary>
		/// CAUTION: 複数回呼ばないこと。
		public override void Load() {
			AssetBundleManifest manifest = AssetLoadManager.Instance.AssetbundleManifest;

			// 過去の依存ファイル情報をクリア
			CleanDependencies();

			if(manifest != null) {
				// The path is lower-cased so it matches the manifest's names, which are compared
				// against lower-cased file-list paths below.
				string path = assetInformation.assetPath.ToLower();
				string[] dlist = manifest.GetAllDependencies(path);
				if((dlist != null) && dlist.Length > 0) {
					List<AssetInformation> infoList = AssetLoadManager.Instance.AssetBundleFileList;
					foreach(string d in dlist) {
						// A dependency with no matching file-list entry is skipped without an
						// error.
						AssetInformation dependencyInfo = infoList.Find(x => (x.assetPath.ToLower() == d));
						if (dependencyInfo == null) {
							continue;
						}
						
						// Each dependency gets its own GameObject parented under this loader, so
						// its Update runs by itself and LoadImpl only polls it.
						GameObject obj = new GameObject("Dependency: " + dependencyInfo.assetName);
						var depLoader = obj.AddComponent<DependencyAssetbundleLoader>();
						depLoader.SetAssetInformation(dependencyInfo);
						
						// アクティブに関しては、このタイミングでアクティブにして良い
						depLoader.gameObject.transform.SetParent(this.gameObject.transform);
						
						// 中身がActiveの場合は、まだロードが始まるので、Loadメソッドを呼ぶ。
						depLoader.Load();
						this.dependenciesLoader.Add(depLoader);
					}

					// The load ends here as NOT_FOUND only when the manifest listed dependencies
					// and none of them matched; CoroutineForLoadReady is still set below.
					if(dependenciesLoader.Count == 0) {
						Debug.LogError("AssetbundleLoader : DEPENDENCY FILES(S) NOT FOUND");
						asset.Finished = true;
						asset.Result = AssetErrorCode.NOT_FOUND;
					}
				}
			}
			
			// ここまでの内容により、Updateでの処理開始を許可する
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

		
		/// <summary>
		/// AssetBundleファイルからファイルを読み込む
		/// </summary>
		/// <returns>The impl.</returns>
		private IEnumerator LoadImpl() {
			bool failed = false;
			AssetBundle bundle = null;
			
			// 依存しているファイルすべてをロードしきるまで待機
			for(int i = 0; i < dependenciesLoader.Count; ++i) {
				DependencyAssetbundleLoader loader = dependenciesLoader[i];
				// Dependencies are awaited one at a time, one frame per yield, and the first
				// result other than NONE stops the wait.
				while(!loader.IsFinished()) {
					yield return null;
				}
				
				if(loader.GetResult() != AssetErrorCode.NONE) {
					// 依存しているファイル読み込みで失敗した場合は終了
					failed = true;
					break;
				}
			}
			
			if(failed) {
				Debug.LogError("Failed to load dependency file(s) @ " + assetInformation.assetName);
				// A dependency failure marks the whole load UNKNWON, and the main bundle is never
				// read.
				asset.Result = AssetErrorCode.UNKNWON;
				asset.Finished = true;
				// 依存ファイル系で失敗した場合はここでExit
			}
			else {
				// 依存しているファイル読み込みバッチをして読み込みを続行
				yield return LoadAssetFromAssetBundleFile();
			}
			
			foreach(DependencyAssetbundleLoader d in dependenciesLoader) {
				// Dependency bundles are unloaded after the main load, whether it succeeded or
				// failed, keeping the objects already taken from them.
				AssetBundle ab = (AssetBundle)d.GetAsset().Asset;
				try {
					// AssetObjectが残っていても参照切れしないように
					ab.Unload(false);
				} catch {
				}
			}
			
			// すでにAssetの情報（Object）が取得はできたのでメモリ解放の為アンロードしておく
			// AssetType.AssetBundleでユーザからアクセスが可能な場合はアンロードしない。
			if(bundle != null && assetInformation.assetType != AssetType.AssetBundle) {
				try {
					bundle.Unload(false);
				} catch {
				}
			}
		}
	}

	public class AssetbundleManifestLoader : AbstractAssetLoader {
		
		public override void Load() {
			
		}
		
		public virtual void Update() {
			
		}
	}

	/// <summary>
	/// AssetBundleファイルを読み込むためのローダコンポーネント
	/// </summary>
	public class DependencyAssetbundleLoader : AbstractAssetLoader {
		
		/// <summary>
		/// AssetBundleファイル読み込みオブジェクトからファイルを読み込むための準備処理
		/// </summary>
		/// CAUTION: 複数回呼ばないこと。
		public override void Load() {
			// ここまでの内容により、Updateでの処理開始を許可する
			this.CoroutineForLoadReady = true;
		}

		//--------------------------------------------------------------
		// @see AssetbundleLoader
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

		
		/// <summary>
		/// AssetBundleファイルからファイルを読み込む
		/// </summary>
		/// <returns>The impl.</returns>
		private IEnumerator LoadImpl() {
			
			// The location picks the source: local storage or StreamingAssets, with any other
			// location ending as NOT_SUPPORTED.
			if(assetInformation.assetLocation == AssetLocation.Downloaded) {
				// ローカルストレージ上に書き出されたファイルを読む場合
				var path = AssetUtil.GetDownloadedAssetPath(assetInformation);
				yield return LoadAssetBundleFromFile(path, (ab) => {
					// The callback first marks the load finished with NONE, then changes it to
					// NOT_FOUND when no bundle came back.
					this.asset.Asset = ab;
					this.asset.Result = AssetErrorCode.NONE;
					this.asset.Finished = true;
					
					if(ab == null) {
						Debug.LogError(path + ": NOT FOUND");
						this.asset.Result = AssetErrorCode.NOT_FOUND;
					}
				});
			}
			else if(assetInformation.assetLocation == AssetLocation.StreamingAssets) {
				var path = AssetUtil.GetStreamingAssetsPath(assetInformation.assetPath);
				yield return LoadAssetBundleFromStreamingAssets(path, (ab) => {
					this.asset.Asset = ab;
					this.asset.Result = AssetErrorCode.NONE;
					this.asset.Finished = true;
					
					if(ab == null) {
						Debug.LogError(path + ": NOT FOUND");
						this.asset.Result = AssetErrorCode.NOT_FOUND;
					}
				});
			}
			else {
				Debug.LogError("NOT SUPPORT LOCATION TO AssetBundle loading : " + this.assetInformation.assetLocation);
				this.asset.Finished = true;
				this.asset.Result = AssetErrorCode.NOT_SUPPORTED;
			}
		}
	}
}
