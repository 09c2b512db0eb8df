/*
 * Request body for deleting a meeting that carries only whether to send a notification; ToJSON
 * writes it as sendNotification true or false, and FromJSON on JSON without that key yields false.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Delete meeting meta data.
    /// </summary>
    [DataContract]
    public class DeleteMeetingMeta : BaseMetaData
    {
        [DataMember(Name = "sendNotification")]
        public bool IsSendNotification;

        public DeleteMeetingMeta(bool sendNotification)
        {
            this.IsSendNotification = sendNotification;
        }

        public static DeleteMeetingMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<DeleteMeetingMeta>(jsonString);
        }
    }
}
