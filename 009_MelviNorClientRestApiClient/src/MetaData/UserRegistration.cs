/*
 * Contracts for user registration: the request with a required email, an optional activation code
 * and language, the error reply with a list of cause strings, and the success reply with a state
 * string. Each parses from JSON through the inherited FromJSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserRegistrationRequestMeta : BaseMetaData
    {
        [DataMember(Name = "email", IsRequired = true)]
        public string email;

        [DataMember(Name = "activationCode", IsRequired = false)]
        public string activationCode;

        [DataMember(Name = "language", IsRequired = false)]
        public string language;

        public static UserRegistrationRequestMeta FromJSON(string jsonString)
        {
            return FromJSON<UserRegistrationRequestMeta>(jsonString);
        }
    }
}
namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserRegistrationInvalidReponseMeta : BaseMetaData
    {
        /// <summary>
        /// A list, so an invalid registration can report several causes at once; no IsRequired is
        /// set, so a reply without cause leaves it null.
        /// </summary>
        [DataMember(Name = "cause")]
        public List<string> cause;

        public static UserRegistrationInvalidReponseMeta FromJSON(string jsonString)
        {
            return FromJSON<UserRegistrationInvalidReponseMeta>(jsonString);
        }
    }
}
namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UserRegistrationResponseMeta : BaseMetaData
    {
        [DataMember(Name = "state")]
        public string state;

        public static UserRegistrationResponseMeta FromJSON(string jsonString)
        {
            return FromJSON<UserRegistrationResponseMeta>(jsonString);
        }
    }
}
