using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// サーベイ質問サマリメタ情報クラス
    /// </summary>
    [DataContract]
    public class SurveySummaryMeta : BaseMetaData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveySummaryMeta()
        {
        }

        /// <summary>
        /// 回答ナンバー
        /// </summary>
        [DataMember(Name = "number", IsRequired = false)]
        public short Number;

        /// <summary>
        /// 回答数
        /// </summary>
        [DataMember(Name = "total", IsRequired = false)]
        public int Total;

        /// <summary>
        /// 記述形選択肢の場合のラベル
        /// </summary>
        [DataMember(Name = "label", IsRequired = false)]
        public string Label;
    }
}
