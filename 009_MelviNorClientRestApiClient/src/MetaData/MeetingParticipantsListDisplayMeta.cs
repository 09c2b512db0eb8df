using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議予約の出欠動作更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingParticipantsListDisplayMeta : BaseMetaData
    {
        /// <summary>出欠リスト表示</summary>
        [DataMember(Name = "participantsListDisplay", IsRequired = false)]
        public bool? ParticipantsListDisplay;

    }
}
