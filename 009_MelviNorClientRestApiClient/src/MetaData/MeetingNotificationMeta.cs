/*
 * Request body naming a meeting notification type: the constructor maps the enum to one of the two
 * string constants, which ToJSON writes under the type key.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Meeting notification data.
    /// </summary>
    [DataContract]
    public class MeetingNotificationMeta : BaseMetaData
    {
        /// <summary>
        /// Notification type.
        /// </summary>
        [DataMember(Name = "type", IsRequired = true)]
        public string type;

        public const string MEETING_REQUEST = "MeetingRequest";

        public const string MEETING_CANCEL = "MeetingCancel";

        public enum MeetingNotificationType
        {
            MeetingRequest,
            MeetingCancel,
        };

        public MeetingNotificationMeta(MeetingNotificationType meetingNotificationTypetype)
        {
            // Only the two listed cases assign type; any other value cast to the enum leaves it
            // null, which ToJSON writes as type null.
            switch (meetingNotificationTypetype)
            {
                case MeetingNotificationType.MeetingRequest:
                    this.type = MEETING_REQUEST;
                    break;
                case MeetingNotificationType.MeetingCancel:
                    this.type = MEETING_CANCEL;
                    break;

            }
        }
    }
}
