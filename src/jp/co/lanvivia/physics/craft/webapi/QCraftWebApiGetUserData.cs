namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : ユーザーのクラフトデータを取得する.
	/// </summary>
	public class QCraftWebApiGetUserData : WebApi<QCraftWebApiGetUserDataRequest, QCraftWebApiGetUserDataResponse>
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetUserData"/> class.
		/// </summary>
		public QCraftWebApiGetUserData()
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
		public override IEnumerator Execute(System.Action<QCraftWebApiGetUserDataResponse> callback)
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
			// The user whose data is fetched is chosen by target_user_id in the request, not by
			// the stored session user.
			return "/user/craftdata";
		}
		#endregion
	}

	/// <summary>
	/// WEB API : ユーザーのクラフトデータを取得する リクエスト.
	/// </summary>
	public class QCraftWebApiGetUserDataRequest : WebApiRequest
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetUserDataRequest"/> class.
		/// </summary>
		public QCraftWebApiGetUserDataRequest()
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
			target.Add("target_user_id", this.TargetUserID);
		}

		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// リクエスト
			this.TargetUserID = (int)((long)json["target_user_id"]);
			// The target user ID is narrowed from long to int, while the hand-off response keeps
			// user IDs as long.
			return true;
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the target user identifier.
		/// </summary>
		/// <value>The target user I.</value>
		public int TargetUserID{ get; set; }
		#endregion
	}

	/// <summary>
	/// WEB API : ユーザーのクラフトデータを取得する レスポンス.
	/// </summary>
	public class QCraftWebApiGetUserDataResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetUserDataResponse"/> class.
		/// </summary>
		public QCraftWebApiGetUserDataResponse()
		{
			// UserData starts non-null so that ToJSON works before any parse.
			this.UserData = new UserData();
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the user data.
		/// </summary>
		/// <value>The user data.</value>
		public UserData UserData { get; set; }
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

			// On a server error the user_data key is not read.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			this.UserData = new UserData();
			// A fresh UserData receives the nested object; the result of its parse is ignored.
			this.UserData.ParseFromJSON((Dictionary<string, object>)json["user_data"]);

			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			Dictionary<string, object> obj = new Dictionary<string, object> ();
			// Throws if UserData has been set to null from outside the class.
			this.UserData.ToJSON(obj);
			target.Add("user_data", obj);
		}
		#endregion
	}
}
