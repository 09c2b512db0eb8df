using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// Survey Patch時に変更前と変更後（順序変更のみ）をシリアライズするためのクラス
    /// </summary>
    [DataContract]
    public class SurveyPatchListOrderMeta : BaseMetaData
    {
        #region "フィールド"

        /// <summary>
        /// 変更前
        /// </summary>
        [DataMember(Name = "before", IsRequired = true)]
        public SurveyQuestionGuidListMeta Before;

        /// <summary>
        /// 変更後
        /// </summary>
        [DataMember(Name = "after", IsRequired = true)]
        public SurveyQuestionGuidListMeta After;

        #endregion
    }
}
