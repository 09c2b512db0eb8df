/*
 * Holds the single url member, marked required in the contract, and reads it from JSON through the
 * inherited FromJSON.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    [DataContract]
    public class SelfManagementPortalMeta : BaseMetaData
    {
        [DataMember(Name = "url", IsRequired = true)]
        public string url;

        public static SelfManagementPortalMeta FromJSON(string jsonString)
        {
            return FromJSON<SelfManagementPortalMeta>(jsonString);
        }
    }
}
