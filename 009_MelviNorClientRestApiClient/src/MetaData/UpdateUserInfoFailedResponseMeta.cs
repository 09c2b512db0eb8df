using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Failure reply for a profile update.
    /// </summary>
    [DataContract]
    public class UpdateUserInfoFailedResponseMeta : BaseMetaData
    {
        /// <summary>
        /// Has no DataMember attribute, so it is outside the data contract and serialization
        /// neither reads nor writes it.
        /// </summary>
        public string Cause;

        public UpdateUserInfoFailedResponseMeta()
        {
        }

        public static UpdateUserInfoFailedResponseMeta FromJSON(string jsonString)
        {
            return FromJSON<UpdateUserInfoFailedResponseMeta>(jsonString);
        }

        /// <summary>
        /// Copy constructor. Copies only Cause. A null argument throws NullReferenceException.
        /// </summary>
        public UpdateUserInfoFailedResponseMeta(UpdateUserInfoFailedResponseMeta updateUserInfoFailedResponseMeta)
        {
            this.Cause = updateUserInfoFailedResponseMeta.Cause;
        }
    }
}
