/*
 * Captures the machine's local time zone for a given moment: the zone id from TimeZoneInfo.Local
 * and that zone's UTC offset in minutes as text, so a zone at UTC+9 gives 540.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Local time.
    /// </summary>
    [DataContract]
    public class LocalTimeMeta : BaseMetaData
    {
        [DataMember(Name = "timeZoneName", IsRequired = true)]
        public string TimeZoneName;

        [DataMember(Name = "utcDiffInMinutes", IsRequired = true)]
        public string UtcDiffInMinutes;

        public LocalTimeMeta(DateTime time)
        {
            this.TimeZoneName = TimeZoneInfo.Local.Id;
            // GetUtcOffset applies any daylight saving rule in force at time, so one zone can give
            // different minutes for different dates.
            var diff = TimeZoneInfo.Local.GetUtcOffset(time);
            this.UtcDiffInMinutes = diff.TotalMinutes.ToString();
        }
    }
}
