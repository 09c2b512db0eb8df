using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Survey Patch時に変更前と変更後をシリアライズするためのクラス
    /// </summary>
    [DataContract]
    public class SurveyPatchMeta : BaseMetaData
    {
        #region "フィールド"

        /// <summary>
        /// 変更前
        /// </summary>
        [DataMember(Name = "before", IsRequired = true)]
        public SurveyQuestionMeta Before;

        /// <summary>
        /// 変更後
        /// </summary>
        [DataMember(Name = "after", IsRequired = true)]
        public SurveyQuestionMeta After;

        #endregion
    }
}
