using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議室更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingRoomDetailsMeta : BaseMetaData
    {
        /// <summary>オーナーID（所属） </summary>
        [DataMember(Name = "ownerId", IsRequired = false, EmitDefaultValue = false)]
        public string OwnerID;
        /// <summary>会議種別 public or private</summary>
        [DataMember(Name = "type", IsRequired = false, EmitDefaultValue = false)]
        public string Type;
        /// <summary>会議予定種別</summary>
        [DataMember(Name = "meetingType", IsRequired = false, EmitDefaultValue = false)]
        public string MeetingType;
        /// <summary>出欠リスト表示</summary>
        [DataMember(Name = "participantsListDisplay", IsRequired = false, EmitDefaultValue = false)]
        public bool? ParticipantsListDisplay;
        /// <summary>参加者リスト</summary>
        [DataMember(Name = "participants", IsRequired = false, EmitDefaultValue = false)]
        public List<MeetingParticipantsMeta> Participants;

    }
}
