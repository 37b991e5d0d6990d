namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトデータをアップロードする.
	/// </summary>
	public class QCraftWebApiUploadCraftData : WebApi<QCraftWebApiUploadCraftDataRequest, QCraftWebApiUploadCraftDataResponse>
	{

		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiUploadCraftData"/> class.
		/// </summary>
		public QCraftWebApiUploadCraftData()
		{
		}
		#endregion

		#region Public/Protected/Private Method
		/// <summary>
		/// WEB API 実行.
		/// 呼び出す前の」条件として、すでにディスクリプタ等を取得する必要がありうまく行かない場合は、
		/// LoadState() をオーバーライドして、必要なクラフト情報取得して戻すこと.
		/// </summary>
		/// <returns>The execute().</returns>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiUploadCraftDataResponse> callback)
		{
			// The callback waits for the request coroutine to finish, then always receives the
			// response.
			yield return StartCoroutine(this.ExecWebAPI());
			callback(this.response);
		}

		/// <summary>
		/// 前回の実行後の残りの処理がリクエスト転送中かどうか
		/// </summary>
		/// <returns>true, if residual task was hased, false otherwise.</returns>
		public override bool HasResidualTask()
		{
			// ［戻り値］
			// リクエスト転送中かどうか
			// true:リクエスト転送中が存在する場合。false:リクエスト転送中が無い場合。
			return false;
		}

		/// <summary>
		/// Loads the state.
		/// </summary>
		/// <returns>true:成功, false:失敗.</returns>
		protected override bool LoadState()
		{
			// Nothing has to be prepared before the upload, so this always reports success.
			return true;
		}

		/// <summary>
		/// 状態を保存する.
		/// </summary>
		protected override void SaveState ()
		{
			// no.
		}

		/// <summary>
		/// リクエストで Uri を取得する際の相対パス.
		/// </summary>
		/// <returns>相対パス.</returns>
		protected override string GetWebApiUriWithRelative()
		{
			// The relative path is joined to the base URI by the WebApi base class.
			return "/craft/upload";
		}
		#endregion
	}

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
