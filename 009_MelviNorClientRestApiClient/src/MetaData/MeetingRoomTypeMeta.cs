using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議室タイプ更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingRoomTypeMeta : BaseMetaData
    {
        /// <summary>会議室種別</summary>
        [DataMember(Name = "type", IsRequired = false)]
        public string Type;

    }
}
