using System;

namespace MelviNor.Client.UIFramework.Utilities
{
    public static class DateTimeExtensions
    {
        /// <summary>
        /// The row, from 0, that the date takes in its month's calendar when weeks start on
        /// startOfWeek: the 1st is in row 0, and a new row begins on each startOfWeek.
        /// </summary>
        public static int GetWeekOfMonth(this DateTime date, DayOfWeek startOfWeek)
        {
            var first = new DateTime(date.Year, date.Month, 1);
            int leadingDays = ((int)first.DayOfWeek - (int)startOfWeek + 7) % 7;
            return (date.Day - 1 + leadingDays) / 7;
        }
    }
}
