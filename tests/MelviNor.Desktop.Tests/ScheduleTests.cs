using System;
using MelviNor.Client.Desktop.Application.Model.Data;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// The schedule's groups (Appointment.DateGrouping, built by DateGrouping.Create): a header per
    /// day of the current month, one per month for the other months.
    /// </summary>
    public class ScheduleTests
    {
        [Fact]
        public void MeetingsGroupByDayThisMonthAndByMonthOtherwise()
        {
            DateTime today = DateTime.Today;
            DateTime nextMonth = new DateTime(today.Year, today.Month, 1).AddMonths(1);

            Assert.IsType<DailyGrouping>(DateGrouping.Create(today.AddHours(9)));
            Assert.Equal(DateGrouping.Create(today.AddHours(9)), DateGrouping.Create(today.AddHours(17)));
            Assert.IsType<MonthlyGrouping>(DateGrouping.Create(nextMonth.AddDays(3)));
            Assert.Equal(DateGrouping.Create(nextMonth.AddHours(10)), DateGrouping.Create(nextMonth.AddDays(20)));
            Assert.NotEqual(DateGrouping.Create(nextMonth), DateGrouping.Create(nextMonth.AddMonths(1)));
        }
    }
}
