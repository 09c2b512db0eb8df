namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;

    [DataContract]
    public class GroupMemberMeta : BaseMetaData
    {
        /// <summary>
        /// MemberEmail and ContactId are both required when reading. Reading will fail if either
        /// key is missing.
        /// </summary>
        [DataMember(Name = "memberEmail", IsRequired = true)]
        public string MemberEmail;

        [DataMember(Name = "contactId", IsRequired = true)]
        public string ContactId;

        [DataMember(Name = "memberUserId")]
        public string MemberUserId;

        [DataMember(Name = "guestName", IsRequired = false)]
        public string GuestName;

        /// <summary>
        /// Initializes a new instance of the <see cref="MelviNor.Client.RestApiClient.MetaData.GroupMemberMeta"/> class.
        /// </summary>
        /// <param name="memberEmail">Member email.</param>
        /// <param name="contactId">Contact Id.</param>
        /// <param name="memberUserId">Member user Id.</param>
        /// <param name="guestName">Guest name.</param>
        public GroupMemberMeta(string memberEmail, string contactId, string memberUserId, string guestName)
        {
            // The arguments are stored unchanged. A null member is still written to the JSON as
            // null.
            this.MemberEmail = memberEmail;
            this.ContactId = contactId;
            this.MemberUserId = memberUserId;
            this.GuestName = guestName;
        }
    }
}
