using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議予約差分更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingPatchDetailsMeta : BaseMetaData
    {
        /// <summary>変更前</summary>
        [DataMember(Name = "before", IsRequired = false, EmitDefaultValue = false)]
        public MeetingDetailsMeta Before;
        /// <summary>変更後</summary>
        [DataMember(Name = "after", IsRequired = false, EmitDefaultValue = false)]
        public MeetingDetailsMeta After;

    }
}
