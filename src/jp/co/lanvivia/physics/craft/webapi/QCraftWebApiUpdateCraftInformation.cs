namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフト情報を更新する.
	/// </summary>
	public class QCraftWebApiUpdateCraftInformation : WebApi<QCraftWebApiUpdateCraftInformationRequest, QCraftWebApiUpdateCraftInformationResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiUpdateCraftInformation"/> class.
		/// </summary>
		public QCraftWebApiUpdateCraftInformation()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiUpdateCraftInformationResponse> callback)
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
			// Nothing has to be prepared before this call, so this always reports success.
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
			// The update request sends the craft ID together with a nested commentary object.
			return "/craft/update";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフト情報を更新する リクエスト.
	/// </summary>
	public class QCraftWebApiUpdateCraftInformationRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiUpdateCraftInformationRequest"/> class.
		/// </summary>
        public QCraftWebApiUpdateCraftInformationRequest()
		{
			// The commentary starts non-null so that ToJSON always emits the nested object.
			this.CraftUpdateData = new CraftDataCommentary();
		}
		#endregion

		#region Public/Protected/Private Method
		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// リクエスト

            target.Add("craft_id", this.CraftID);
            // The commentary is nested under "craft_update_data", the same key that ParseFromJSON
            // reads.
            Dictionary<string, object> obj = new Dictionary<string, object>();
            this.CraftUpdateData.ToJSON(obj);
            target.Add("craft_update_data", obj);
		}

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// リクエスト
            this.CraftID = (long)json["craft_id"];
            // The commentary is rebuilt before parsing so old fields cannot carry over.
            this.CraftUpdateData = new CraftDataCommentary();
            // The result of the nested parse is ignored.
            this.CraftUpdateData.ParseFromJSON((Dictionary<string, object>)json["craft_update_data"]);

			return true;
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the craft identifier.
		/// </summary>
		/// <value>The craft I.</value>
        public long CraftID { get; set; }

        /// <summary>
        /// A null value set from outside makes ToJSON throw.
        /// </summary>
        public CraftDataCommentary CraftUpdateData { get; set; }
		#endregion
	}

	/// <summary>
	/// WEB API : クラフト情報を更新する レスポンス.
	/// </summary>
	public class QCraftWebApiUpdateCraftInformationResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiUpdateCraftInformationResponse"/> class.
		/// </summary>
		public QCraftWebApiUpdateCraftInformationResponse()
		{
			// The slot data starts non-null so that ToJSON works before any parse.
			this.CraftSlotData = new CraftSlotData();
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the craft slot data.
		/// </summary>
		/// <value>The craft slot data.</value>
		public CraftSlotData CraftSlotData { get; set; }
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
			// Only a failure in the base parse returns false.
			if (base.ParseFromJSON(json) == false) {
				return false;
			}

			// On a server error the slot data stays as the empty instance.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			this.CraftSlotData = new CraftSlotData();
			// The slot data holds the server's updated copy of the craft.
			this.CraftSlotData.ParseFromJSON((Dictionary<string, object>)json["craft_slot_data"]);

			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			Dictionary<string, object> obj = new Dictionary<string, object> ();
			// Throws if CraftSlotData has been set to null from outside the class.
			this.CraftSlotData.ToJSON(obj);
			target.Add("craft_slot_data", obj);
		}

		#endregion
	}
}
