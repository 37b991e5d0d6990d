/*
 * Gives a date's day of the week as one Japanese character.
 */
using System;

namespace jp.co.zenvelia.play
{
	public static class DateTimeExtension
	{
		/// <summary>
		/// The array is indexed by DayOfWeek, where Sunday is 0 and Saturday is 6; a Wednesday
		/// gives index 3, "水".
		/// </summary>
		static readonly string[] DAY_OF_WEEK_JP = { "日", "月", "火", "水", "木", "金", "土" };

		/// <summary>
		/// 曜日を日本語の一文字で返す.
		/// </summary>
		public static string GetDayOfWeekJP(this DateTime _date)
		{
			return DAY_OF_WEEK_JP[(int)_date.DayOfWeek];
		}
	}
}
