using System;

namespace MelviNor.Client.Desktop.Application.Utilities
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Hours, minutes and seconds as "h:mm:ss"; whole days are counted into the hours.
        /// </summary>
        public static string ToHMSString(this TimeSpan timeSpan)
        {
            return string.Format("{0}:{1:00}:{2:00}", (int)timeSpan.TotalHours, timeSpan.Minutes, timeSpan.Seconds);
        }
    }
}
