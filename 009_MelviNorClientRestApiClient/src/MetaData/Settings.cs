/*
 * Request bodies for settings changes: an internal email-only payload, and a settings payload
 * whose userSubscription member nests one meetingNotesMail flag.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    class UpdateEmailMeta : BaseMetaData
    {
        [DataMember(Name = "email", IsRequired = false)]
        public string email;
    }
}
namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UpdateSettingsMeta : BaseMetaData
    {
        [DataMember(Name = "userSubscription", IsRequired = false)]
        public SettingsUserSubscriptionMeta userSubscription;
    }
    [DataContract(Name = "userSubscription")]
    public class SettingsUserSubscriptionMeta : BaseMetaData
    {
        /// <summary>
        /// Non-nullable, so an unset flag holds false rather than being absent.
        /// </summary>
        [DataMember(Name = "meetingNotesMail", IsRequired = false)]
        public bool meetingNotesMail;
    }
}
