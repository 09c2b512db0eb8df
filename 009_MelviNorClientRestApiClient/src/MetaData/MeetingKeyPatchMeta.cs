using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議キー差分更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyPatchMeta : BaseMetaData
    {
        /// <summary>更新前の会議キーメタデータ</summary>
        [DataMember(Name = "before", IsRequired = true)]
        public MeetingKeyMeta Before;

        /// <summary>更新後の会議キーメタデータ</summary>
        [DataMember(Name = "after", IsRequired = true)]
        public MeetingKeyMeta After;
    }
}
