using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 予約参加者備考更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class SelfBookingParticipantRemarksPatchMeta : BaseMetaData
    {
        /// <summary>更新前</summary>
        [DataMember(Name = "before", IsRequired = true)]
        public SelfBookingParticipantRemarksMeta Before;

        /// <summary>更新後</summary>
        [DataMember(Name = "after", IsRequired = true)]
        public SelfBookingParticipantRemarksMeta After;
    }
}
