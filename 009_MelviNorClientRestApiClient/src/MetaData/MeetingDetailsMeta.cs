using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議予約更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingDetailsMeta : BaseMetaData
    {
        /// <summary>会議管理者ID</summary>
        [DataMember(Name = "organizerId", IsRequired = false, EmitDefaultValue = false)]
        public string OrganizerID;
        /// <summary>開始日時</summary>
        [DataMember(Name = "start", IsRequired = false, EmitDefaultValue = false)]
        public DateTime StartTime;
        /// <summary>終了日時</summary>
        [DataMember(Name = "end", IsRequired = false, EmitDefaultValue = false)]
        public DateTime EndTime;
        /// <summary>会議予約種別</summary>
        [DataMember(Name = "type", IsRequired = false, EmitDefaultValue = false)]
        public string Type;
        /// <summary>出欠リスト表示</summary>
        [DataMember(Name = "participantsListDisplay", IsRequired = false, EmitDefaultValue = false)]
        public bool? ParticipantsListDisplay;
        /// <summary>参加者リスト</summary>
        [DataMember(Name = "participants", IsRequired = false, EmitDefaultValue = false)]
        public List<MeetingParticipantsMeta> Participants;

    }
}
