using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// サーベイ回答選択肢メタ情報クラス
    /// </summary>
    [DataContract]
    public class SurveyOptionAnswerMeta : BaseMetaData
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyOptionAnswerMeta()
        {
        }

        /// <summary>
        /// 選択肢の順序
        /// </summary>
        [DataMember(Name = "number", IsRequired = false)]
        public short Number;

        /// <summary>
        /// 記述式選択肢のテキスト。
        /// </summary>
        [DataMember(Name = "text", IsRequired = false)]
        public string Text;

    }
}
