using System;

namespace VideoInformation.Common
{
    /// <summary>
    /// Turns the engine's Unix times (seconds since 1970-01-01 UTC, as a C time_t) into local
    /// date and time for the statistics report.
    /// </summary>
    public static class UnixTimeConverter
    {
        public static DateTime UnixTimeChange(long unixTime)
        {
            return DateTimeOffset.FromUnixTimeSeconds(unixTime).LocalDateTime;
        }
    }
}
