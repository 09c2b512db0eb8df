namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Server configuration meta.
    /// </summary>
    [DataContract]
    public class ServerConfigurationMeta : BaseMetaData
    {
        /// <summary>
        /// All four keys are required on read, so one incomplete configuration entry makes the
        /// whole list fail to parse.
        /// </summary>
        [DataMember(Name = "categoryId", IsRequired = true)]
        public string CategoryID;

        [DataMember(Name = "key", IsRequired = true)]
        public string Key;

        [DataMember(Name = "value", IsRequired = true)]
        public string Value;

        [DataMember(Name = "description", IsRequired = true)]
        public string Description;

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The from json.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new ServerConfigurationMeta FromJSON(string jsonString)
        {
            // Key and Value are plain strings, so callers must convert typed settings themselves.
            return BaseMetaData.FromJSON<ServerConfigurationMeta>(jsonString);
        }

        /// <summary>
        /// Froms the json to list.
        /// </summary>
        /// <returns>The json to list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new List<ServerConfigurationMeta> FromJSONToList(string jsonString)
        {
            // An empty body gives an empty list, which matches the base FromJSONToList behaviour.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<ServerConfigurationMeta>();
            }

            return BaseMetaData.FromJSON<List<ServerConfigurationMeta>>(jsonString);
        }
    }
}
