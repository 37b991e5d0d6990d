namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : クラフトの原寸大サムネイルを取得する.
	/// </summary>
	public class QCraftWebApiGetThumbnailLarge : WebApi<QCraftWebApiGetThumbnailLargeRequest, QCraftWebApiGetThumbnailLargeResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnailLarge"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnailLarge()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiGetThumbnailLargeResponse> callback)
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
			// This path returns the full-size thumbnail, while the normal one uses
			// /craft/thumbnail.
			return "/craft/thumbnaillarge";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : クラフトサムネイル原寸大情報
	/// リクエスト.
	/// </summary>
	public class QCraftWebApiGetThumbnailLargeRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnailLargeRequest"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnailLargeRequest()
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
			// The craft_id is read as long, the same way as in the normal thumbnail request.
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
	/// WEB API : クラフトの原寸大サムネイルを取得する レスポンス.
	/// </summary>
	public class QCraftWebApiGetThumbnailLargeResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetThumbnailLargeResponse"/> class.
		/// </summary>
		public QCraftWebApiGetThumbnailLargeResponse()
		{
			// The thumbnail starts as an empty object, so ToJSON works even before any parse.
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

			// On a server error the thumbnail is left as the empty instance.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// サムネール
			this.Thumbnail = new ThumbnailData();
			// The return value of the nested parse is ignored here.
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
			// The nested object is written under the same "thumbnail" key that ParseFromJSON
			// reads.
			Thumbnail.ToJSON(obj);
			target.Add("thumbnail", obj);
		}
		#endregion
	}
}
