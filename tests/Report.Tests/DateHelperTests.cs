/*
 * Checks DateHelper's month and year bounds, which come back as y-M-d text without leading zeros.
 */
using System;
using Xunit;

namespace Report.Tests
{
	public class DateHelperTests
	{
		[Fact]
		public void MonthBoundsCrossYearsAndLeapDays()
		{
			Assert.Equal("2024-2-1", DateHelper.GetMonthFirstDay(new DateTime(2024, 2, 17)));
			// 2024 is a leap year, so February ends on the 29th.
			Assert.Equal("2024-2-29", DateHelper.GetMonthLastDay(new DateTime(2024, 2, 1)));
			Assert.Equal("2023-12-31", DateHelper.GetLastMonthLastDay(new DateTime(2024, 1, 1)));
			Assert.Equal("2023-12-31", DateHelper.GetLastYearLastDay(new DateTime(2024, 6, 1)));
		}
	}
}
