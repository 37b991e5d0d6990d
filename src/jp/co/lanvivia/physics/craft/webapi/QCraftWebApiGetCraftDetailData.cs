namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトの詳細情報を取得する.
	/// </summary>
	public class QCraftWebApiGetCraftDetailData : WebApi<QCraftWebApiGetCraftDetailDataRequest, QCraftWebApiGetCraftDetailDataResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftDetailData"/> class.
		/// </summary>
		public  QCraftWebApiGetCraftDetailData()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiGetCraftDetailDataResponse> callback)
		{
			// The callback runs only after the request coroutine has finished, and it receives the
			// response object whether the call succeeded or failed.
			yield return StartCoroutine(this.ExecWebAPI());
			// The callback is invoked without a null check, so callers must always pass a
			// delegate.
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
			// This call keeps no state beforehand, so loading state always succeeds.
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
			return "/craft/detail";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトの詳細情報を取得する リクエスト
	/// </summary>
	public class QCraftWebApiGetCraftDetailDataRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftDetailDataRequest"/> class.
		/// </summary>
		public QCraftWebApiGetCraftDetailDataRequest()
		{
			// The list starts empty, so ToJSON always sends an array, even before any IDs have
			// been added.
			this.CraftIDList = new List<int>();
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
			target.Add("craft_id_list", this.CraftIDList);
		}

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// リクエスト
			foreach( var craftId in ( List<object>)json["craft_id_list"]){
				// The JSON numbers arrive as long and are cast down to int; a value outside the
				// int range is silently truncated in this unchecked cast.
				this.CraftIDList.Add((int)(long)craftId);
			}

			return true;
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		///クラフトデータの詳細情報を取得したいクラフトのクラフトIDリスト.
		/// </summary>
		/// <value>The craft I ds.</value>
		public List<int> CraftIDList{ get; set; }
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトの詳細情報を取得する レスポンス.
	/// </summary>
	public class QCraftWebApiGetCraftDetailDataResponse : WebApiResponse
	{

		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCraftDetailDataResponse"/> class.
		/// </summary>
		public QCraftWebApiGetCraftDetailDataResponse()
		{
			// The list starts empty so callers can iterate it even after an error response, where
			// ParseFromJSON leaves it untouched.
			this.CraftDetailDataList = new List<CraftDetailData>();
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the data of the craft detail.
		/// </summary>
		/// <value>The data of the craft detail.</value>
		public List<CraftDetailData> CraftDetailDataList { get; set; }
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
			// A failure in the shared header parse is the only case that returns false.
			if (base.ParseFromJSON(json) == false) {
				return false;
			}

			// When the server returns an error code, craft_detail_data_list is not read, so an
			// error body without that key does not throw.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// クラフトデータ
			this.CraftDetailDataList = CraftDetailData.ParseFromJsonArray((List<object>)json["craft_detail_data_list"]);
			// A missing or non-list craft_detail_data_list key throws here rather than returning
			// false.
			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// The key must match the one read in ParseFromJSON, because saved responses are
			// restored through that method.
			target.Add("craft_detail_data_list", CraftDetailData.ToJsonArray(this.CraftDetailDataList));
		}
		#endregion
	}
}
