namespace jp.co.lanvivia.physics.craft.webapi
{
	using System.Collections.Generic;

	/// <summary>
	/// WEB API : タグの一覧を取得する.
	/// </summary>
	public class QCraftWebApiGetCategoryTagListResponse : WebApiResponse
	{
		#region Constructor/Destructor
		/// <summary>
		/// Initializes a new instance of the <see cref="QCraftWebApiGetCategoryTagListResponse"/> class.
		/// </summary>
		public QCraftWebApiGetCategoryTagListResponse()
		{
			this.TagDataList = new List<TagData>();
		}
		#endregion

		#region Public/Protected/Private Method
		/// <summary>
		/// JSON表現からインスタンスへパースする.
		/// </summary>
		/// <returns>true:成功, false:エラー.</returns>
		/// <param name="json">JSON表現.</param>
		public override bool ParseFromJSON(Dictionary<string, object> json)
		{
			// Stops when the shared header parse fails, and returns false before any field is
			// touched, so the list keeps whatever it held before.
			if (base.ParseFromJSON(json) == false) {
				return false;
			}

			// A non-OK server code still counts as a parsed response: the body fields are skipped,
			// and callers must check GetLastErrorCode() themselves.
			if (GetLastErrorCode() != QCraftWebApiErrorCode.OK) {
				return true;
			}

			// レスポンス
			this.TagDataListCount = (int)((long)json["tag_data_list_count"]);
			// The count is stored exactly as the server sent it and is not checked against the
			// length of this list.
			this.TagDataList = TagData.ParseFromJsonArray((List<object>)json["tag_data_list"]);

			return true;
		}

		/// <summary>
		/// インスタンスからJSON表現へシリアライズする.
		/// </summary>
		/// <param name="target">JSON表現の出力対象.</param>
		public override void ToJSON(Dictionary<string, object> target)
		{
			// レスポンス
			target.Add("tag_data_list_count", this.TagDataListCount);
			// The keys mirror the ones read in ParseFromJSON, so an instance that is written out
			// and then read back keeps its shape.
			target.Add("tag_data_list", TagData.ToJsonArray(this.TagDataList));
		}
		#endregion

		#region Public/Protected Properties
		/// <summary>
		/// Gets or sets the number of tag data list count.
		/// </summary>
		/// <value>The tag data list count.</value>
		public int TagDataListCount { get; set; }

		/// <summary>
		/// Gets or sets the tag data list.
		/// </summary>
		/// <value>The tag data list.</value>
		public List<TagData> TagDataList { get; set; }
		#endregion
	}
}
