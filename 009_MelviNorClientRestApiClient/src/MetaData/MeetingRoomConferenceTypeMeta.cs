using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議種別更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingRoomConferenceTypeMeta : BaseMetaData
    {
        /// <summary>会議種別</summary>
        [DataMember(Name = "meetingType", IsRequired = false)]
        public string MeetingType;

    }
}
