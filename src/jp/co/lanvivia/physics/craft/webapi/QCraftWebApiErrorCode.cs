/*
 * These are status codes that responses compare with GetLastErrorCode. Only OK lets a response
 * parse its own fields.
 */
namespace jp.co.lanvivia.physics.craft.webapi
{
	/// <summary>
	/// WEB API : サーバーが返す status_code.
	/// </summary>
	public static class QCraftWebApiErrorCode
	{
		public const int OK = 0;
		public const int ERROR_BAD_REQUEST = 400;
		public const int ERROR_NG_WORD = 1001;
		public const int ERROR_QUESTION_DATA_SIZE = 1002;
		public const int ERROR_SERVER_EXCEPTION = 500;
		public const int ERROR_SERVER_MAINTENANCE = 503;
	}
}
