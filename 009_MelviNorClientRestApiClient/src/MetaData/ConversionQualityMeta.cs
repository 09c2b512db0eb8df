/*
 * Wraps the single quality value of a conversion; FromJSON reads it from JSON text, and because
 * the key is required, text without a quality key fails to parse.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Conversion quality.
    /// </summary>
    [DataContract]
    public class ConversionQualityMeta : BaseMetaData
    {
        [DataMember(Name = "quality", IsRequired = true)]
        public string Type;

        public static ConversionQualityMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<ConversionQualityMeta>(jsonString);
        }
    }
}
