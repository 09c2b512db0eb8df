namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    [DataContract]
    public class IdResultMeta : BaseMetaData
    {
        /// <summary>
        /// The id.
        /// </summary>
        [DataMember(Name = "Id")]
        public string Id;

        /// <summary>
        /// The JSON key is "Id", with a capital I, unlike the camelCase keys in other types.
        /// </summary>
        public IdResultMeta(string id)
        {
            this.Id = id;
        }

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The from json list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static IdResultMeta FromJSON(string jsonString)
        {
            // Reading bypasses this constructor, since the data-contract serializer does not call
            // constructors.
            return BaseMetaData.FromJSON<IdResultMeta>(jsonString);
        }
    }
}
