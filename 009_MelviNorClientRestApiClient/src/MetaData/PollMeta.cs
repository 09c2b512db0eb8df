namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Runtime.Serialization;

    /// <summary>
    /// Poll data.
    /// </summary>
    [DataContract]
    public class PollMeta : BaseMetaData
    {
        /// <summary>
        /// Id of the poll.
        /// </summary>
        [DataMember(Name = "pollId", IsRequired = true)]
        public string ID;

        /// <summary>
        /// Title of the poll.
        /// </summary>
        [DataMember(Name = "title", IsRequired = true)]
        public string Title;
    }
}
