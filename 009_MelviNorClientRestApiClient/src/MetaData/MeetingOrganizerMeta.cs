using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議管理者更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingOrganizerMeta : BaseMetaData
    {
        /// <summary>会議管理者ID</summary>
        [DataMember(Name = "organizerId", IsRequired = false)]
        public string OrganizerID;

    }
}
