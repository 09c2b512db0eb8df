/*
 * Sorts dates into daily or monthly buckets that compare only by their normalized date, so
 * grouping by them collects every item sharing a bucket.
 */
using System;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    public abstract class DateGrouping
    {
        public DateTime Date { get; protected set; }

        /// <summary>
        /// A day of the current month gets a daily bucket, any other day its month's bucket, as
        /// the schedule's group header (DateTimeToDayGroupConverter) names them.
        /// </summary>
        public static DateGrouping Create(DateTime date)
        {
            // This is checked against today on every call, so the same date can move from a daily
            // to a monthly bucket once the month changes.
            if (date.Year != DateTime.Today.Year || date.Month != DateTime.Today.Month)
            {
                return new MonthlyGrouping(date);
            }

            return new DailyGrouping(date);
        }
        /// <summary>
        /// Only Date is compared, not the subclass, so a daily bucket for the first of a month
        /// equals that month's monthly bucket.
        /// </summary>
        public override bool Equals(object obj)
        {
            var dateGrouping = obj as DateGrouping;
            if (dateGrouping == null)
            {
                return false;
            }

            return this.Date.Equals(dateGrouping.Date);
        }

        public override int GetHashCode()
        {
            return Date.GetHashCode();
        }
    }

    public class DailyGrouping : DateGrouping
    {
        public DailyGrouping(DateTime date)
        {
            Date = date.Date;
        }

        public override string ToString()
        {
            return $"DailyGrouping {Date}";
        }
    }

    public class MonthlyGrouping : DateGrouping
    {
        public MonthlyGrouping(DateTime date)
        {
            date = date.Date;
            // For day 17 this adds 1 - 17 = -16 days, landing on day 1 of the same month.
            Date = date.AddDays(1 - date.Day);
        }

        public override string ToString()
        {
            return $"MonthlyGrouping {Date}";
        }
    }
}
