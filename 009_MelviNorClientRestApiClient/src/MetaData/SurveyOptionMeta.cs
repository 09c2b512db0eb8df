using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// サーベイ質問選択肢メタ情報クラス
    /// </summary>
    [DataContract]
    public class SurveyOptionMeta : BaseMetaData
    {
        #region "コンストラクタ"
        /// <summary>
        /// Constructor for JSONDeserializer
        /// </summary>
        public SurveyOptionMeta() { }
        #endregion

        /// <summary>
        /// ディープコピー用のコンストラクタ
        /// </summary>
        /// <param name="data">サーベイオプションデータ</param>
        public SurveyOptionMeta(SurveyOptionMeta data)
        {
            // Copies the three data members one by one. Any field added to this class must also be
            // copied here, or clones made by SurveyQuestionMeta.Clone will lose it.
            Number = data.Number;
            Label = data.Label;
            TextInputAllowed = data.TextInputAllowed;
        }


        /// <summary>
        /// 順序
        /// </summary>
        [DataMember(Name = "number", IsRequired = false)]
        public short Number;

        /// <summary>
        /// 選択肢のラベル
        /// </summary>
        [DataMember(Name = "label", IsRequired = false)]
        public string Label;

        /// <summary>
        /// 記述式選択肢かどうか
        /// </summary>
        [DataMember(Name = "textInputAllowed", IsRequired = false)]
        public bool TextInputAllowed;
    }
}
