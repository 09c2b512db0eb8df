/*
 * Holds a conversion's status and error text. The constructor builds one for sending, while
 * FromJSON builds one from server JSON without running that constructor; both keys are required,
 * so JSON lacking either status or error fails to parse.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Conversion status.
    /// </summary>
    [DataContract]
    public class ConversionStatusMeta : BaseMetaData
    {
        [DataMember(Name = "status", IsRequired = true)]
        public string Type;

        [DataMember(Name = "error", IsRequired = true)]
        public string Error;

        public ConversionStatusMeta(string type, string error)
        {
            this.Type = type;
            this.Error = error;
        }

        public static ConversionStatusMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<ConversionStatusMeta>(jsonString);
        }
    }
}
