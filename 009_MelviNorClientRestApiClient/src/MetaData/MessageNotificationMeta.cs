/*
 * Maps one message notification from the REST API: its id, title, start date and read flag. It
 * parses a single item or a list from JSON.
 */
using System.Runtime.Serialization;
using System;
using System.Collections.Generic;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class MessageNotificationMeta : BaseMetaData
    {

        [DataMember(Name = "messageId", IsRequired = false)]
        public string MessageBodyNotificationID;
        [DataMember(Name = "title", IsRequired = false)]
        public string MessageNotificationTitle;
        /// <summary>
        /// Non-nullable, so a notification lacking startDate or isRead leaves DateTime.MinValue and
        /// false, which look the same as those values actually sent.
        /// </summary>
        [DataMember(Name = "startDate", IsRequired = false)]
        public DateTime MessageNotificationStartDate;
        [DataMember(Name = "isRead", IsRequired = false)]
        public bool MessageNotificationIsRead;

        public static MessageNotificationMeta FromJSON(string jsonString)
        {
            return FromJSON<MessageNotificationMeta>(jsonString);
        }

        public static List<MessageNotificationMeta> FromJSONToList(string jsonString)
        {
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<MessageNotificationMeta>();
            }
            return FromJSON<List<MessageNotificationMeta>>(jsonString);
        }
    }
}
