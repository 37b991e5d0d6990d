/*
 * Asks the server whether a text may be used. The text is sent as "check_text" in the request
 * object, and the response adds no fields of its own. The answer is therefore only the status code
 * that the base response parses, such as ERROR_NG_WORD.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : NGワードを確認する.
	/// </summary>
	public class QCraftWebApiCheckNgword : WebApi<QCraftWebApiCheckNgwordRequest, QCraftWebApiCheckNgwordResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiCheckNgwordResponse> callback)
		{
			// The callback runs only after the ExecWebAPI coroutine has finished, so it gets the
			// response as that call left it.
			yield return StartCoroutine(this.ExecWebAPI());
			callback(this.response);
		}

		/// <summary>
		/// リクエストで Uri を取得する際の相対パス.
		/// </summary>
		/// <returns>相対パス.</returns>
		protected override string GetWebApiUriWithRelative()
		{
			return "/craft/checkngword";
		}
	}

	public class QCraftWebApiCheckNgwordRequest : WebApiRequest {
		public string CheckText { get; set; }

		public override void ToJSON(Dictionary<string, object> target) {
			target.Add("check_text", CheckText);
		}
	}

	public class QCraftWebApiCheckNgwordResponse : WebApiResponse {
	}
}
