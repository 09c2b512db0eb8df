using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 予約設定差分更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class SelfBookingSettingPatchMeta : BaseMetaData
    {
        /// <summary>更新前</summary>
        [DataMember(Name = "before", IsRequired = true)]
        public SelfBookingSettingMeta Before;

        /// <summary>更新後</summary>
        [DataMember(Name = "after", IsRequired = true)]
        public SelfBookingSettingMeta After;
    }
}
