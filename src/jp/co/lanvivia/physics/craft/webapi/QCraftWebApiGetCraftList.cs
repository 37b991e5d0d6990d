namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトの一覧を取得する.
	/// </summary>
	public class QCraftWebApiGetCraftList : WebApi<QCraftWebApiGetCraftListRequest, QCraftWebApiGetCraftListResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftList"/> class.
		/// </summary>
		public QCraftWebApiGetCraftList()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiGetCraftListResponse> callback)
		{
			// The callback waits for the request coroutine to finish, then receives the response
			// whether or not the call succeeded.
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
			// Nothing has to be prepared before the craft list call, so this always reports
			// success.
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
			return "/craft/craftlist";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトの一覧を取得する リクエスト.
	/// </summary>
	public class QCraftWebApiGetCraftListRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftListRequest"/> class.
		/// </summary>
		public QCraftWebApiGetCraftListRequest()
		{
		}
		#endregion

		#region Public/Protected/Private Method
		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
		}

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// The request has no fields, so every input parses successfully.
			return true;
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトの一覧を取得する レスポンス.
	/// </summary>
	public class QCraftWebApiGetCraftListResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftListResponse"/> class.
		/// </summary>
		public QCraftWebApiGetCraftListResponse()
		{
			// The list starts empty so it is never null after an error response.
			this.CraftSlotDataList = new List<CraftSlotData>();
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the total page count of the craft.
		/// </summary>
		/// <value>クラフトのページの総数.</value>
		public int CraftPageCount { get; set; }

		/// <summary>
		/// Gets or sets the amount of the craft data list.
		/// </summary>
		/// <value>クラフトデータのリストの数</value>
		public int CraftSlotDataListCount { get; set; }

		/// <summary>
		/// Gets or sets the data list of the craft.
		/// </summary>
		/// <value>クラフトデータのリスト.</value>
		public List<CraftSlotData> CraftSlotDataList { get; set; }
		#endregion

		#region - JSON serialize/deserialize
		// /////////////////////////////////////
		// JSON serialize/deserialize
		// /////////////////////////////////////

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// Only a failure in the base parse returns false; any missing field after that point
			// throws instead.
			if (base.ParseFromJSON(json) == false) {
				return false;
			}

			// The page count and list are left at their defaults when the server reports an error.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// レスポンス
			this.CraftPageCount = (int)((long)json["craft_page_count"]);
			// Both counts come from the server as long and are narrowed to int without a range
			// check.
			this.CraftSlotDataListCount = (int)((long)json["craft_slot_data_list_count"]);
			// The list length is not checked against craft_slot_data_list_count.
			this.CraftSlotDataList = CraftSlotData.ParseFromJsonArray((List<object>)json["craft_slot_data_list"]);

			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// レスポンス
			target.Add("craft_page_count", this.CraftPageCount);
			// Both counts are written back as stored, so a round trip keeps whatever values the
			// server sent.
			target.Add("craft_slot_data_list_count", this.CraftSlotDataListCount);
			target.Add("craft_slot_data_list", CraftSlotData.ToJsonArray(this.CraftSlotDataList));
		}
		#endregion
	}
}
