namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : アカウント引継を終了する.
	/// </summary>
	public class QCraftWebApiFinishHandOff : WebApi<QCraftWebApiFinishHandOffRequest, QCraftWebApiFinishHandOffResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiFinishHandOffResponse> callback)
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
			return "/user/finishhandoff";
		}
	}

	public class QCraftWebApiFinishHandOffRequest : WebApiRequest {
	}

	public class QCraftWebApiFinishHandOffResponse : WebApiResponse {
	}
}
