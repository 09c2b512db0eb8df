namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;
    using System.Globalization;

    /// <summary>
    /// Language meta.
    /// </summary>
    [DataContract]
    public class LanguageMeta : BaseMetaData
    {
        [DataMember(Name = "languageId")]
        public string LanguageID;

        [DataMember(Name = "name")]
        public string Name;

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The from json list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static LanguageMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<LanguageMeta>(jsonString);
        }

        /// <summary>
        /// Froms the json list.
        /// </summary>
        /// <returns>The from json list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static List<LanguageMeta> FromJSONToList(string jsonString)
        {
            // There is no empty guard, so an empty or null body throws instead of returning an
            // empty list.
            return BaseMetaData.FromJSON<List<LanguageMeta>>(jsonString);
        }

        /// <summary>
        /// To the culture info.
        /// </summary>
        /// <returns>The culture info.</returns>
        public CultureInfo ToCultureInfo()
        {
            // This throws CultureNotFoundException for an unknown tag and ArgumentNullException
            // when LanguageID is null. An empty LanguageID gives the invariant culture.
            return new CultureInfo(this.LanguageID);
        }
    }
}
