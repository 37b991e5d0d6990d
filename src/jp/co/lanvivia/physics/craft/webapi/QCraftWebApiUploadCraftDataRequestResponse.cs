using UnityEngine;
using System.Collections.Generic;
using LitJson;
using jp.co.lanvivia.physics.craft.define;
using jp.co.lanvivia.physics.craft;

namespace jp.co.lanvivia.physics.craft.webapi
{
	/// <summary>
	/// Serialized keys must match ParseFromJSON so a request round-trips through the same
	/// dictionary shape.
	/// </summary>
	public class QCraftWebApiUploadCraftDataRequest : WebApiRequest {
		public int SlotNo { get; set; }
		public PartsStorageManager CraftData { get; set; }
		public bool PublicFlag { get; set; }

		public QCraftWebApiUploadCraftDataRequest() : base() {
			CraftData = new PartsStorageManager();
		}

		/// <summary>
		/// Dictionary.Add throws if target already holds any of these keys.
		/// </summary>
		public override void ToJSON(Dictionary<string, object> target) {
			target.Add("slot_no", SlotNo);
			Dictionary<string, object> dic = new Dictionary<string, object>();
			CraftData.ToJSON(dic);
			target.Add("craft_data", dic);
			target.Add("public_flag", PublicFlag);
		}

		public override bool ParseFromJSON(Dictionary<string, object> json) {
			// JSON integers arrive as long, so the double cast is needed; a direct (int) unbox of
			// a boxed long throws.
			SlotNo = (int)(long)json["slot_no"];
			CraftData = new PartsStorageManager();
			CraftData.ParseFromJSON((Dictionary<string, object>)json["craft_data"]);
			PublicFlag = (bool)json["public_flag"];
			return true;
		}
	}

	public class QCraftWebApiUploadCraftDataResponse : WebApiResponse {
		public long CraftID { get; set; }

		public QCraftWebApiUploadCraftDataResponse() : base() {
		}
		
		public override bool ParseFromJSON (Dictionary<string, object> json)
		{
			if (base.ParseFromJSON(json) == false) return false;

			// On a non-OK status the body may lack craft_id, so parsing stops early yet still
			// reports success; CraftID keeps its previous value.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) return true;

			CraftID = (long)json["craft_id"];

			return true;
		}

		public override void ToJSON (Dictionary<string, object> target) {
			target.Add("craft_id", CraftID);
		}
	}

}
