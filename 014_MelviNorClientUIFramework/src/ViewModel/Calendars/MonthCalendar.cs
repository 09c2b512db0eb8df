/*
 * Builds the day grid for one month: leading days from the previous month back to the chosen first
 * weekday, then every day of the month. Year and Month are fixed at construction, and padding days
 * have IsTargetMonth false.
 */
using System;
using System.Collections.Generic;

namespace MelviNor.Client.UIFramework.ViewModel.Calendars
{
    public class MonthCalendar
    {
        public int Year { get; private set; }

        public int Month { get; private set; }

        public string DisplayMonth
        {
            get { return new System.DateTime(Year, Month, 1).ToString("Y"); }
        }

        private List<Day> days = new List<Day>();
        public List<Day> Days
        {
            get { return days; }
        }

        public MonthCalendar(int year, int month, DayOfWeek startOfWeek = DayOfWeek.Sunday)
        {
            Year = year;
            Month = month;

            DateTime first = new DateTime(year, month, 1);
            DateTime last = first.AddMonths(1).AddDays(-1);
            DateTime today = System.DateTime.Today;

            // Walks back from the day before the 1st and inserts each day at the front, stopping
            // at the weekday just before startOfWeek. March 2021 starts on a Monday; with Sunday
            // the stop day is (0+6)%7, Saturday, so only 28 February is added. A month that starts
            // on startOfWeek gets no padding.
            for (DateTime currentDate = first.AddDays(-1); currentDate.DayOfWeek != (DayOfWeek)(((int)startOfWeek + 6) % 7); currentDate = currentDate.AddDays(-1))
            {
                Days.Insert(0, new Day() { Date = currentDate, IsToday = currentDate == today, IsTargetMonth = false });
            }

            for (DateTime currentDate = first; currentDate <= last; currentDate = currentDate.AddDays(1))
            {
                Days.Add(new Day() { Date = currentDate, IsToday = currentDate == today, IsTargetMonth = currentDate.Month == month });
            }
        }
    }
}
