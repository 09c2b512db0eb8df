using System;

namespace MelviNor.Client.Desktop.Application.Helper
{
    /// <summary>
    /// Day arithmetic of the activity log (ActivityRichText groups its entries by day).
    /// </summary>
    public static class DateTimeExtension
    {
        /// <summary>
        /// The start of the value's day (its time of day cut off, its Kind kept).
        /// </summary>
        public static DateTime FloorByDay(this DateTime value)
        {
            return value.Date;
        }
    }
}
