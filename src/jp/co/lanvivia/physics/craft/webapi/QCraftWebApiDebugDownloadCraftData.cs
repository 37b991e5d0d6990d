/*
 * Downloads any craft by its id, for debugging. The request sends CraftID as "craft_id". The
 * response reuses the own-slot response, so "craft_data" is parsed in the same way into a
 * PartsStorageManager.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトデータをIDでダウンロードする(デバッグ).
	/// </summary>
	public class QCraftWebApiDebugDownloadCraftData : WebApi<QCraftWebApiDebugDownloadCraftDataRequest, QCraftWebApiDebugDownloadCraftDataResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiDebugDownloadCraftDataResponse> callback)
		{
			yield return StartCoroutine(this.ExecWebAPI());
			callback(this.response);
		}

		/// <summary>
		/// リクエストで Uri を取得する際の相対パス.
		/// </summary>
		/// <returns>相対パス.</returns>
		protected override string GetWebApiUriWithRelative()
		{
			return "/debug/download";
		}
	}

	public class QCraftWebApiDebugDownloadCraftDataRequest : WebApiRequest {
		public long CraftID { get; set; }

		public override void ToJSON(Dictionary<string, object> target) {
			target.Add("craft_id", CraftID);
		}
	}

	/// <summary>
	/// Inherits ParseFromJSON unchanged, so a non-OK status leaves CraftData null here as well.
	/// </summary>
	public class QCraftWebApiDebugDownloadCraftDataResponse : QCraftWebApiDownloadOwnSlotResponse {
	}
}
