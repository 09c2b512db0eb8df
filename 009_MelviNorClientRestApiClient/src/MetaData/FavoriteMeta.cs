/*
 * Pairs a contact id with a member user id for a favorite; contactId is required when read from
 * JSON, memberUserId is optional, and the constructor stores both unchecked.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Favorite.
    /// </summary>
    [DataContract]
    public class FavoriteMeta : BaseMetaData
    {
        [DataMember(Name = "contactId", IsRequired = true)]
        public string ContactId;

        [DataMember(Name = "memberUserId")]
        public string MemberUserId;

        public FavoriteMeta(string contactId, string memberUserId)
        {
            this.ContactId = contactId;
            this.MemberUserId = memberUserId;
        }
    }
}
