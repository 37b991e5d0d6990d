namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトのサムネイルを取得する.
	/// </summary>
	public class QCraftWebApiGetThumbnail : WebApi<QCraftWebApiGetThumbnailRequest, QCraftWebApiGetThumbnailResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnail"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnail()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiGetThumbnailResponse> callback)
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
			// This path returns the normal thumbnail; the full-size one uses a separate path in
			// QCraftWebApiGetThumbnailLarge.
			return "/craft/thumbnail";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトサムネイル情報
	/// リクエスト.
	/// </summary>
	public class QCraftWebApiGetThumbnailRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnailRequest"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnailRequest()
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
			// リクエスト
			target.Add("craft_id", this.CraftID);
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
			// The craft_id is read as long with no narrowing, unlike the int IDs used in the
			// detail request.
			return true;
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the craft identifier.
		/// </summary>
		/// <value>The craft I.</value>
		public long CraftID{ get; set; }
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトのサムネイルを取得する レスポンス.
	/// </summary>
	public class QCraftWebApiGetThumbnailResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnailResponse"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnailResponse()
		{
			// The thumbnail starts as an empty object, so ToJSON never hits a null reference on a
			// fresh instance.
			this.Thumbnail = new ThumbnailData();
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the thumbnail.
		/// </summary>
		/// <value>The thumbnail.</value>
		public ThumbnailData Thumbnail { get; set; }
		#endregion

		#region JSON serialize/deserialize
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

			// On a server error the thumbnail stays as the empty instance made in the constructor.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// サムネール
			this.Thumbnail = new ThumbnailData();
			// The ThumbnailData is rebuilt before parsing, so fields from an earlier parse cannot
			// carry over; the result of its parse is ignored.
			Thumbnail.ParseFromJSON((Dictionary<string, object>)json["thumbnail"]);

			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// サムネール
			Dictionary<string, object> obj = new Dictionary<string, object>();
			// The thumbnail is written as a nested object under "thumbnail", matching the key read
			// in ParseFromJSON.
			Thumbnail.ToJSON(obj);
			target.Add("thumbnail", obj);
		}
		#endregion
	}
}
