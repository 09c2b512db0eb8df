/*
 * Builds a desktop activity-log entry from an audit event's metadata. The date is shifted to local
 * time, the event id string becomes an ActivityType, and the user is converted only when the event
 * carries one.
 */
using System;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    class ActivityLog : ModelBase
    {
        public Guid Id { get; set; }
        public Guid? MeetingId { get; set; }
        public UserBase User { get; set; }
        public ActivityType ActivityType { get; set; }
        public DateTime Date { get; set; }

        public static ActivityLog FromMeta(AuditEventMeta meta)
        {
            var log = new ActivityLog
            {
                Id = meta.Id,
                MeetingId = meta.MeetingId,
                Date = TimeZone.CurrentTimeZone.ToLocalTime(meta.Date)
            };

            // An event id that names no ActivityType member falls back to Unknown rather than
            // failing.
            if (Enum.TryParse<ActivityType>(meta.EventId, out var type))
            {
                log.ActivityType = type;
            }
            else
            {
                log.ActivityType = ActivityType.Unknown;
            }

            if (meta.User != null)
            {
                log.User = UserBase.FromMeta(meta.User);
            }

            return log;
        }
    }
}
