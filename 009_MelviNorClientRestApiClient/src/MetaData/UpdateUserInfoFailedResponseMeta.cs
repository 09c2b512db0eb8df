/*
 * Carries the cause string of a refused user-info update, parsed from JSON. It offers an empty
 * constructor and a copy constructor.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class UpdateUserInfoFailedResponseMeta : BaseMetaData
    {
        /// <summary>
        /// Why the server refused the profile.
        /// </summary>
        [DataMember(Name = "cause", IsRequired = false)]
        public string Cause;

        /// <summary>
        /// Declaring the copy constructor removes the implicit parameterless one, so this keeps
        /// plain construction possible.
        /// </summary>
        public UpdateUserInfoFailedResponseMeta()
        {
        }

        public static UpdateUserInfoFailedResponseMeta FromJSON(string jsonString)
        {
            return FromJSON<UpdateUserInfoFailedResponseMeta>(jsonString);
        }

        public UpdateUserInfoFailedResponseMeta(UpdateUserInfoFailedResponseMeta updateUserInfoFailedResponseMeta)
        {
            // Copies only Cause; a null argument throws NullReferenceException here.
            this.Cause = updateUserInfoFailedResponseMeta.Cause;
        }
    }
}
