/*
 * Internal request body carrying one optional activationCode string.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    class UpgradeUserTypeMeta : BaseMetaData
    {
        [DataMember(Name = "activationCode", IsRequired = false)]
        public string activationCode;
    }
}
