/*
 * Authenticates a user account: the request sends the UUID under the key uu_id to /user/auth, and
 * Execute waits for the WebApi call before passing the response to the callback. The response
 * reads user_id and display_id only when the base parse succeeded and the error code is OK.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : ユーザーアカウントを認証する.
	/// </summary>
	public class QCraftWebApiAuthUserAccount : WebApi<QCraftWebApiAuthUserAccountRequest, QCraftWebApiAuthUserAccountResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiAuthUserAccountResponse> callback)
		{
			yield return StartCoroutine(this.ExecWebAPI());
			callback(this.response);
		}

		/// <summary>
		/// リクエストで Uri を取得する際の相対パス.
		/// </summary>
		/// <returns>相対パス.</returns>
		protected override string GetWebApiUriWithRelative()
		{
			return "/user/auth";
		}
	}

	public class QCraftWebApiAuthUserAccountRequest : WebApiRequest {
		public string UUID { get; set; }

		public override void ToJSON(Dictionary<string, object> target) {
			target.Add("uu_id", UUID);
		}
	}

	public class QCraftWebApiAuthUserAccountResponse : WebApiResponse {
		public long UserId { get; set; }
		public string DisplayId { get; set; }

		public override bool ParseFromJSON(Dictionary<string, object> json) {
			if (base.ParseFromJSON(json) == false) return false;

			// On an error code the parse still counts as successful, leaving UserId at 0 and
			// DisplayId null.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) return true;

			UserId = (long)json["user_id"];
			DisplayId = (string)json["display_id"];

			return true;
		}
	}
}
