/*
 * Data contracts for the user directory: an edit payload, and a member record that can be parsed
 * singly or as a list. Two one-field payloads carry a member GUID or a requester user id. The
 * member record adds requester, user id, approval and thumbnail data to the editable fields.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserDirectoryEditMeta : BaseMetaData
    {
        [DataMember(Name = "memberGuid", IsRequired = false)]
        public string memberGuid;

        [DataMember(Name = "email", IsRequired = false)]
        public string email;

        [DataMember(Name = "firstName", IsRequired = false)]
        public string firstName;

        [DataMember(Name = "lastName", IsRequired = false)]
        public string lastName;

        [DataMember(Name = "companyName", IsRequired = false)]
        public string companyName;

        [DataMember(Name = "departmentName", IsRequired = false)]
        public string departmentName;

        [DataMember(Name = "jobTitleName", IsRequired = false)]
        public string jobTitleName;

        /// <summary>
        /// requestFriendship is a plain bool, so an edit always holds true or false for it, while
        /// requestBlock below is nullable and can stay unset.
        /// </summary>
        [DataMember(Name = "requestFriendship", IsRequired = false)]
        public bool requestFriendship;

        [DataMember(Name = "requestBlock", IsRequired = false)]
        public bool? requestBlock;

        public static UserDirectoryEditMeta FromJSON(string jsonString)
        {
            return FromJSON<UserDirectoryEditMeta>(jsonString);
        }

    }
    /// <summary>
    /// A member as returned by the directory; its three flags are non-nullable, so missing JSON
    /// values read as false.
    /// </summary>
    [DataContract]
    public class UserDirectoryMemberMeta : BaseMetaData
    {
        [DataMember(Name = "memberGuid", IsRequired = false)]
        public string memberGuid;

        [DataMember(Name = "email", IsRequired = false)]
        public string email;

        [DataMember(Name = "requesterUserId", IsRequired = false)]
        public string requesterUserId;

        [DataMember(Name = "firstName", IsRequired = false)]
        public string firstName;

        [DataMember(Name = "lastName", IsRequired = false)]
        public string lastName;

        [DataMember(Name = "companyName", IsRequired = false)]
        public string companyName;

        [DataMember(Name = "departmentName", IsRequired = false)]
        public string departmentName;

        [DataMember(Name = "jobTitleName", IsRequired = false)]
        public string jobTitleName;

        [DataMember(Name = "userId", IsRequired = false)]
        public string userId;

        [DataMember(Name = "requestFriendship", IsRequired = false)]
        public bool requestFriendship;

        [DataMember(Name = "isApproved", IsRequired = false)]
        public bool isApproved;

        [DataMember(Name = "requestBlock", IsRequired = false)]
        public bool requestBlock;

        /// <summary>
        /// The only member here named in PascalCase; its JSON key is still thumbnailUri.
        /// </summary>
        [DataMember(Name = "thumbnailUri", IsRequired = false)]
        public string ThumbnailUri;

        public static UserDirectoryMemberMeta FromJSON(string jsonString)
        {
            return FromJSON<UserDirectoryMemberMeta>(jsonString);
        }

        public static List<UserDirectoryMemberMeta> FromJSONToList(string jsonString)
        {
            // A null or empty response body becomes a new empty list, so callers can iterate
            // without a null check; a non-empty body goes to the generic list deserializer.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<UserDirectoryMemberMeta>();
            }
            return FromJSON<List<UserDirectoryMemberMeta>>(jsonString);
        }
    }

    /// <summary>
    /// Single-field body identifying a member by memberGuid.
    /// </summary>
    [DataContract]
    public class UserDirectoryMemberGuidMeta : BaseMetaData
    {
        [DataMember(Name = "memberGuid", IsRequired = false)]
        public string memberGuid;
    }

    /// <summary>
    /// Single-field body identifying a requester by requesterUserId.
    /// </summary>
    [DataContract]
    public class UserDirectoryRequesterUserIdMeta : BaseMetaData
    {
        [DataMember(Name = "requesterUserId", IsRequired = false)]
        public string requesterUserId;
    }
}
