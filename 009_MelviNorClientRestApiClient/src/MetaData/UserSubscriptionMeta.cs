/*
 * Holds a user's mail subscription flags as the JSON object that UserMeta nests under
 * userSubscription.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserSubscriptionMeta: BaseMetaData
    {
        [DataMember(Name = "meetingNotesMail", IsRequired = false)]
        public bool IsSubscribedToMeetingNotesMail;

        /// <summary>
        /// This field is nullable with EmitDefaultValue false, so it is left out of the output
        /// while null, and an unset value stays distinct from false.
        /// </summary>
        [DataMember(Name = "iCalSend", IsRequired = false, EmitDefaultValue = false)]
        public bool? iCalSend;
    }
}
