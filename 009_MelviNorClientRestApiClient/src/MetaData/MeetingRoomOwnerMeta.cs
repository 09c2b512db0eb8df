using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室のオーナー更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingRoomOwnerMeta : BaseMetaData
    {
        /// <summary>オーナーID（所属）</summary>
        [DataMember(Name = "ownerId", IsRequired = false)]
        public string OwnerID;

    }
}
