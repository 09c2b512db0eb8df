namespace MelviNor.Client.RestApiClient.MetaData
{
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    /// <summary>
    /// Group meta.
    /// </summary>
    [DataContract]
    public class GroupMeta : BaseMetaData
    {
        /// <summary>
        /// The id.
        /// </summary>
        [DataMember(Name = "groupId", IsRequired = true)]
        public string ID;

        /// <summary>
        /// The name.
        /// </summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string Name;

        /// <summary>
        /// The members.
        /// </summary>
        [DataMember(Name = "members", IsRequired = false)]
        public List<UserMeta> Members;

        /// <summary>
        /// Initializes a new instance of the <see cref="RestApiClient.MetaData.GroupMeta"/> class.
        /// </summary>
        public GroupMeta() :
            base()
        {
        }

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The from json list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new GroupMeta FromJSON(string jsonString)
        {
            // Unlike FileMeta, this applies no post-processing. Files nested in groups are not
            // covered, but groups hold users, not files.
            return BaseMetaData.FromJSON<GroupMeta>(jsonString);
        }

        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <returns>The from json list.</returns>
        /// <param name="jsonString">Json string.</param>
        public static new List<GroupMeta> FromJSONToList(string jsonString)
        {
            // There is no empty-string guard here. A null or empty body throws, unlike the base
            // FromJSONToList.
            return BaseMetaData.FromJSON<List<GroupMeta>>(jsonString);
        }
    }
}
