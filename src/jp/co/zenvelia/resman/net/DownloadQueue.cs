/*
 * Holds one download: the asset to fetch, whether to verify and save it, its result, and the
 * callbacks that Downloader invokes when it ends. The URL is built from the static BaseUrl, which
 * every queue shares.
 */
namespace jp.co.zenvelia.resman.net
{
	using System;

	using jp.co.zenvelia.resman.res;

	/// <summary>
	/// ダウンロード1件の要求と結果。Downloaderに登録して使う。
	/// </summary>
	public class DownloadQueue {

		/// <summary>
		/// 結果コード（WAITINGは未完了）
		/// </summary>
		public enum ErrorCode {
			OK,
			WAITING,
			NETWORK_ERROR,
			CRC_ERROR,
			SAVE_ERROR,
		}

		/// <summary>
		/// 完了時の通知先
		/// </summary>
		public class Callback {
			public Action<DownloadQueue, byte[]> OnDownloadSuccessful;
			public Action<DownloadQueue> OnDownloadFailed;
		}

		/// <summary>
		/// The file's URL is BaseUrl + "/" + Information.assetPath.
		/// </summary>
		public static string BaseUrl { get; set; }

		/// <summary>
		/// The object is created once and cannot be replaced, so set its delegates before queueing.
		/// </summary>
		public readonly Callback callback = new Callback();

		public DownloadQueue(AssetInformation info) {
			this.Information = info;
			this.EnableCRCCheck = true;
			this.EnableAutoSave = true;
			// WAITING stays until Downloader sets OK or an error code once the transfer ends.
			this.Result = ErrorCode.WAITING;
		}

		public AssetInformation Information { get; private set; }

		// 受信データのCRC32をInformation.crc32と照合するか
		public bool EnableCRCCheck { get; set; }

		// 受信データをダウンロード先に保存するか（パックは展開する）
		public bool EnableAutoSave { get; set; }

		public ErrorCode Result { get; set; }

		public string Url {
			get { return BaseUrl + "/" + this.Information.assetPath; }
		}
	}
}
