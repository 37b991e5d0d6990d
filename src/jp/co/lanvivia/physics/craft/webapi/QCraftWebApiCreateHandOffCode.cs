/*
 * Asks the server to issue a hand-off code for the session user. The request sends no fields. On
 * an OK status, the response reads the code from "handoff_code" into HandOffCode.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : 引き継ぎコードを発行する.
	/// </summary>
	public class QCraftWebApiCreateHandOffCode : WebApi<QCraftWebApiCreateHandOffCodeRequest, QCraftWebApiCreateHandOffCodeResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiCreateHandOffCodeResponse> callback)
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
			return "/user/createhandoff";
		}
	}

	public class QCraftWebApiCreateHandOffCodeRequest : WebApiRequest {
	}

	public class QCraftWebApiCreateHandOffCodeResponse : WebApiResponse {
		public string HandOffCode { get; set; }

		public override bool ParseFromJSON(Dictionary<string, object> json) {
			if (base.ParseFromJSON(json) == false) return false;

			// A non-OK status still counts as parsed: the caller gets a response whose HandOffCode
			// stays null and must check GetLastErrorCode.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) return true;

			// A missing key or a non-string value throws here. ExecWebAPIImpl catches that
			// exception, so ExecWebApi hands the caller null.
			HandOffCode = (string)json["handoff_code"];

			return true;
		}
	}
}
