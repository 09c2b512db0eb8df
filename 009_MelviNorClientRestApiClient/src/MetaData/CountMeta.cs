/*
 * Reads a totalCount number from JSON and hands it out as an int through ToInt. The key is
 * optional, so JSON without it, such as {}, gives 0.
 */
namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;
    using System.Runtime.Serialization.Json;

    /// <summary>
    /// Count meta.
    /// </summary>
    [DataContract]
    public class CountMeta : BaseMetaData
    {
        [DataMember(Name = "totalCount")]
        public int TotalCount;

        public static CountMeta FromJSON(string jsonString)
        {
            return BaseMetaData.FromJSON<CountMeta>(jsonString);
        }

        /// <summary>
        /// To the int.
        /// </summary>
        /// <returns>The int.</returns>
        public int ToInt()
        {
            return this.TotalCount;
        }
    }
}
