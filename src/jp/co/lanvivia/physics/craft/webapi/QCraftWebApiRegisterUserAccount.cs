namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : ユーザーアカウントを登録する.
	/// </summary>
	public class QCraftWebApiRegisterUserAccount : WebApi<QCraftWebApiRegisterUserAccountRequest, QCraftWebApiRegisterUserAccountResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiRegisterUserAccount"/> class.
		/// </summary>
		public QCraftWebApiRegisterUserAccount()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiRegisterUserAccountResponse> callback)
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
			// Registration needs no earlier state, so this always reports success.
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
			// This class does not store the new account on its own; the caller has to write the
			// IDs into QCraftWebApiPreference.
			return "/user/create";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : ユーザーアカウントを登録する リクエスト.
	/// </summary>
	public class QCraftWebApiRegisterUserAccountRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiRegisterUserAccountRequest"/> class.
		/// </summary>
		public QCraftWebApiRegisterUserAccountRequest()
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
	/// WEB API : ユーザーアカウントを登録する レスポンス.
	/// </summary>
	public class QCraftWebApiRegisterUserAccountResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiRegisterUserAccountResponse"/> class.
		/// </summary>
		public QCraftWebApiRegisterUserAccountResponse()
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
		public int UserId{ get; set; }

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

			// On a server error the UUID and the IDs stay unset.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// レスポンス
			this.UUID = (string)json ["uu_id"];
			// user_id is narrowed to int here, while the hand-off response keeps it as long.
			this.UserId = (int)((long)json ["user_id"]);
			this.DisplayId = (string)json ["display_id"];


			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// The keys must match ParseFromJSON for a saved response to round-trip.
			target.Add("uu_id", this.UUID);
			target.Add("user_id", this.UserId);
			target.Add("display_id", this.DisplayId);
		}
		#endregion
	}
}
