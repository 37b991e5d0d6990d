namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : アカウント引継を実行する.
	/// </summary>
    public class QCraftWebApiHandOff : WebApi<QCraftWebApiHandOffRequest, QCraftWebApiHandOffResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiHandOff"/> class.
		/// </summary>
        public QCraftWebApiHandOff()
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
        public override IEnumerator Execute(System.Action<QCraftWebApiHandOffResponse> callback)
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
			// Nothing has to be prepared before the hand-off call, so this always reports success.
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
			// The hand-off sends only the code; this class does not write the returned identity to
			// local storage.
			return "/user/executehandoff";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : アカウント引継を実行する リクエスト
	/// </summary>
    public class QCraftWebApiHandOffRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiHandOffRequest"/> class.
		/// </summary>
        public QCraftWebApiHandOffRequest()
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
			target.Add("handoff_code", this.HandOffCode);
		}

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// リクエスト
			this.HandOffCode = (string)json["handoff_code"];

			// A missing handoff_code key throws here, while a JSON null is accepted and stored as
			// null.
			return true;
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the hand off code.
		/// </summary>
		/// <value>The hand off code.</value>
		public string HandOffCode{ get; set; }
		#endregion
	}

	/// <summary>
	/// WEB API : アカウント引継を実行する レスポンス.
	/// </summary>
    public class QCraftWebApiHandOffResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiHandOffResponse"/> class.
		/// </summary>
        public QCraftWebApiHandOffResponse()
		{
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the UUID of the user.
		/// </summary>
		/// <value>The UUID of the user.</value>
		public string UUID{ get; set; }

		/// <summary>
		/// Gets or sets the user identifier.
		/// </summary>
		/// <value>The user I.</value>
		public long UserId{ get; set; }

		/// <summary>
		/// Gets or sets the display identifier.
		/// </summary>
		/// <value>The display I.</value>
		public string DisplayId{ get; set; }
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

			// On a server error the identity fields are left unset, so they stay null or zero.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// レスポンス
			this.UUID = (string)json ["uu_id"];
			// user_id is read as long here, but as int in the register response, so the two accept
			// different ranges.
			this.UserId = (long)json ["user_id"];
			this.DisplayId = (string)json ["display_id"];


			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// The key names, including "uu_id", must match ParseFromJSON for a saved copy to be
			// restored.
			target.Add("uu_id", this.UUID);
			target.Add("user_id", this.UserId);
			target.Add("display_id", this.DisplayId);
		}
		#endregion
	}
}
