using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingPeriodMeta : BaseMetaData
    {
        /// <summary>開始日時</summary>
        [DataMember(Name = "start", IsRequired = false)]
        public DateTime StartTime;
        /// <summary>終了日時</summary>
        [DataMember(Name = "end", IsRequired = false)]
        public DateTime EndTime;

    }
}
