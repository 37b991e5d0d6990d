/*
 * Reads an asset from StreamingAssets. Load only marks the loader ready. Then, on each Update
 * while the asset is unfinished, the inherited LoadFromStreamingAssets coroutine is handed to
 * StartCoroutineForLoad.
 */
namespace jp.co.zenvelia.resman.res.loader
{
	using UnityEngine;
	
	using jp.co.zenvelia.resman.res;
	using jp.co.zenvelia.resman.util;

	/// <summary>
	/// WWWを用いて、対象Asset情報からAssetを読み込む。
	/// 指定できる一部のAssetTypeのリソースのみ読み込み可能。
	/// </summary>
	public class StreamingAssetsLoader : AbstractAssetLoader
	{		
		//--------------------------------------------------------------
		// @see AbstractAssetLoader
		//--------------------------------------------------------------
		/// <summary>
		/// ローカルファイルを読み込むための準備処理
		/// CAUTION: 複数回呼ばないこと。
		/// </summary>
		public override void Load() {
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
			// すでに読み込み完了しているなら何もしない
			if(this.asset.Finished) {
				return;
			}
			
			// A new iterator is built on every frame the asset is unfinished, and each one is
			// passed to StartCoroutineForLoad.
			StartCoroutineForLoad(LoadFromStreamingAssets());
		}
	}
}
