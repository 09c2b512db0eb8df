using System;

namespace MelviNor.Client.Utilities
{
    /// <summary>
    /// Rounding of times to the boundaries the schedules use. A time already on a boundary stays
    /// as it is; the kind of the time is kept.
    /// </summary>
    public static class DateTimeRounder
    {
        /// <summary>
        /// The next half hour: 10:07 gives 10:30, 10:30 stays 10:30.
        /// </summary>
        public static DateTime CeilingBy30Minutes(this DateTime dateTime)
        {
            return Ceiling(dateTime, TimeSpan.FromMinutes(30));
        }

        /// <summary>
        /// The next quarter hour: 10:07 gives 10:15.
        /// </summary>
        public static DateTime CeilingBy15Minutes(this DateTime dateTime)
        {
            return Ceiling(dateTime, TimeSpan.FromMinutes(15));
        }

        /// <summary>
        /// The start of the day.
        /// </summary>
        public static DateTime FloorByDay(this DateTime dateTime)
        {
            return dateTime.Date;
        }

        private static DateTime Ceiling(DateTime dateTime, TimeSpan step)
        {
            long ticks = (dateTime.Ticks + step.Ticks - 1) / step.Ticks * step.Ticks;
            return new DateTime(ticks, dateTime.Kind);
        }
    }
}
