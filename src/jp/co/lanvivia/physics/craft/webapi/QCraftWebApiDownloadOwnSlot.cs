/*
 * Downloads the craft stored in one of the user's own slots. The request sends SlotNo as
 * "slot_no". On an OK status, the response builds a new PartsStorageManager and fills it from the
 * reply's "craft_data" object.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : 自分のスロットのクラフトデータをダウンロードする.
	/// </summary>
	public class QCraftWebApiDownloadOwnSlot : WebApi<QCraftWebApiDownloadOwnSlotRequest, QCraftWebApiDownloadOwnSlotResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiDownloadOwnSlotResponse> callback)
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
			return "/craft/downloadslot";
		}
	}

	public class QCraftWebApiDownloadOwnSlotRequest : WebApiRequest {
		public int SlotNo { get; set; }

		public override void ToJSON(Dictionary<string, object> target) {
			target.Add("slot_no", SlotNo);
		}
	}

	public class QCraftWebApiDownloadOwnSlotResponse : WebApiResponse {
		public PartsStorageManager CraftData { get; set; }

		public override bool ParseFromJSON(Dictionary<string, object> json) {
			if (base.ParseFromJSON(json) == false) return false;

			// A non-OK status returns true with CraftData left null, so callers must check the
			// error code before using it.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) return true;

			CraftData = new PartsStorageManager();
			// The cast throws if "craft_data" is missing or is not a JSON object. The exception is
			// caught in ExecWebAPIImpl, which leaves noResponse true.
			CraftData.ParseFromJSON((Dictionary<string, object>)json["craft_data"]);

			return true;
		}
	}
}
