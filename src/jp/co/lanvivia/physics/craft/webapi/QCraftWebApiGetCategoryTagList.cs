namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections;
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : タグの一覧を取得する.
	/// </summary>
	public class QCraftWebApiGetCategoryTagList : WebApi<QCraftWebApiGetCategoryTagListRequest, QCraftWebApiGetCategoryTagListResponse>
	{
		/// <summary>
		/// WEB API 実行.
		/// </summary>
		/// <param name="callback">Callback.</param>
		public override IEnumerator Execute(System.Action<QCraftWebApiGetCategoryTagListResponse> callback)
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
			return "/tag/list";
		}
	}

	public class QCraftWebApiGetCategoryTagListRequest : WebApiRequest {
	}
}
