/*
 * Carries one confidentiality flag, written by ToJSON as isConfidential true or false. Its
 * FromJSON passes the text to the base parser with CountMeta as the target, so it returns a
 * CountMeta holding only totalCount.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.IO;

    /// <summary>
    /// File confidentiality.
    /// </summary>
    [DataContract]
    public class FileConfidentialityMeta : BaseMetaData
    {
        [DataMember(Name = "isConfidential", IsRequired = false)]
        public bool IsConfidential;

        public static CountMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<CountMeta>(jsonString);
        }

        public FileConfidentialityMeta(bool isConfidential) :
            base()
        {
            this.IsConfidential = isConfidential;
        }
    }
}
