/*
 * Computes month and year boundary dates from a given date and formats them without leading zeros.
 */
using System;

namespace Report
{
	/// <summary>
	/// Date text for the reports' T-SQL literals, in the style of '2009-1-1'.
	/// </summary>
	public class DateHelper
	{
		private const string SqlDate = "yyyy-M-d";

		public static string GetMonthFirstDay(DateTime date)
		{
			return new DateTime(date.Year, date.Month, 1).ToString(SqlDate);
		}

		public static string GetMonthLastDay(DateTime date)
		{
			return new DateTime(date.Year, date.Month, DateTime.DaysInMonth(date.Year, date.Month)).ToString(SqlDate);
		}

		public static string GetLastMonthLastDay(DateTime date)
		{
			// Going back one day from the first of the month crosses into the previous month and,
			// in January, the previous year: 2009-1-15 gives 2008-12-31.
			return new DateTime(date.Year, date.Month, 1).AddDays(-1).ToString(SqlDate);
		}

		public static string GetLastYearLastDay(DateTime date)
		{
			return new DateTime(date.Year - 1, 12, 31).ToString(SqlDate);
		}
	}
}
