using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 章節情報差分更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class SurveySectionPatchMeta : BaseMetaData
    {
        /// <summary>更新前の章節情報</summary>
        [DataMember(Name = "before", IsRequired = true)]
        public SurveySectionMeta Before;

        /// <summary>更新後の章節情報</summary>
        [DataMember(Name = "after", IsRequired = true)]
        public SurveySectionMeta After;
    }
}
