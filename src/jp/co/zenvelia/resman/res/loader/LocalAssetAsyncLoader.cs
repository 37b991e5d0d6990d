/*
 * Loads one Resources asset asynchronously, filtered by the Unity type that AssetUtil maps from
 * the asset type. Load does nothing. Each Update either starts Resources.LoadAsync or polls the
 * pending request until it is done.
 */
using UnityEngine;
using jp.co.zenvelia.resman.res;
using jp.co.zenvelia.resman.util;

namespace jp.co.zenvelia.resman.res.loader
{
	/// <summary>
	/// Unityが提供するResourceコンポーネントを用いて、対象Asset情報からAssetを読み込む。
	/// 指定できる一部のAssetTypeのリソースのみ読み込み可能。
	/// </summary>
	public class LocalAssetAsyncLoader : AbstractAssetLoader
	{
		// 読み込みに使用するResourceRequest(Corouine実行を加味して使用)
		private ResourceRequest request;
		
		//--------------------------------------------------------------
		// @see AbstractAssetLoader
		//--------------------------------------------------------------
		/// <summary>
		/// ローカルファイルを読み込むための準備処理（このローダは何もしない）
		/// CAUTION: 複数回呼ばないこと。
		/// </summary>
		public override void Load() {
			
			// 特に処理を行う必要がないため、何もしない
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
		/// Resources#LoadAsyncの完了をUpdate毎に確認する
		/// </summary>
		public virtual void Update() {
			// すでに読み込み完了しているなら何もしない
			if(this.asset.Finished) {
				return;
			}
			
			// A null request means no load has started yet. Array loads are rejected as
			// NOT_SUPPORTED because LoadAsync returns a single object.
			if(request == null) {
				// 一度も読み込みを行っていないので読み込みを開始。
				
				if(this.assetInformation.asArrayAssets) {
					// Resources#LoadAsyncは配列取得ができないため、エラーにしておく。
					this.asset.Finished = true;
					this.asset.Result = AssetErrorCode.NOT_SUPPORTED;
					request = null;
					Debug.LogError("Resources#LoadAsync not supported multiple loading");
					return;
				}
				
				// LoadAsync
				request = Resources.LoadAsync(this.assetInformation.assetPath,
				                              AssetUtil.GetUnityObjectType(this.assetInformation));
			}
			else {
				// すでに前回のUpdateで読み込み途中だった可能性がある。
				if (!this.request.isDone) {
					// 読み終わっていないので、Update毎にisDoneを見る。
					return;
				}
				
				// Once isDone is set, a null asset becomes NOT_FOUND and the request is cleared;
				// setting Finished stops any further Update work.
				this.asset.Asset = request.asset;
				
				// 読み込み結果も反映して、完了の処理を行う
				this.asset.Finished = true;
				this.asset.Result = this.asset.Asset != null ? AssetErrorCode.NONE : AssetErrorCode.NOT_FOUND;
				request = null;
			}
		}
	}
}
