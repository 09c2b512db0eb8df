using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// サーベイ質問メタ情報クラス
    /// </summary>
    [DataContract]
    public class SurveyQuestionMeta : BaseMetaData, ICloneable
    {
        #region "コンストラクタ"
        /// <summary>
        /// Constructor for JSONDeserializer
        /// </summary>
        public SurveyQuestionMeta() { }
        #endregion

        #region "フィールド"

        /// <summary>
        /// サーベイ質問GUID
        /// </summary>
        [DataMember(Name = "questionId", IsRequired = false)]
        public string QuestionID;

        /// <summary>
        /// 質問タイトル
        /// </summary>
        [DataMember(Name = "title", IsRequired = false)]
        public string Title;

        /// <summary>
        /// 質問の説明
        /// </summary>
        [DataMember(Name = "description", IsRequired = false)]
        public string Description;

        /// <summary>
        /// 最大回答可能数
        /// </summary>
        [DataMember(Name = "maxSelectableOptions", IsRequired = false)]
        public short MaxSelectableOptions;

        /// <summary>
        /// ファシリテータ回答必須フラグ
        /// </summary>
        [DataMember(Name = "facilitatorRequired", IsRequired = false)]
        public bool FacilitatorRequired;

        /// <summary>
        /// 匿名回答許可フラグ
        /// </summary>
        [DataMember(Name = "anonymous", IsRequired = false)]
        public bool Anonymous;

        /// <summary>
        /// 受け付け中かのフラグ
        /// </summary>
        [DataMember(Name = "isAcceptingAnswers", IsRequired = false)]
        public bool IsAcceptingAnswers;

        /// <summary>
        /// 選択肢リスト
        /// </summary>
        [DataMember(Name = "options", IsRequired = false)]
        public List<SurveyOptionMeta> Options;

        /// <summary>
        /// 回答者の回答リスト
        /// </summary>
        [DataMember(Name = "answers", IsRequired = false)]
        public List<SurveyOptionAnswerMeta> Answers;

        /// <summary>
        /// ファシリテータの回答
        /// </summary>
        [DataMember(Name = "answer", IsRequired = false)]
        public List<SurveyOptionAnswerMeta> Answer;

        /// <summary>
        /// 回答済み件数
        /// </summary>
        [DataMember(Name = "totalAnswered", IsRequired = false)]
        public int TotalAnswered;

        /// <summary>
        /// 集計リスト
        /// </summary>
        [DataMember(Name = "summary", IsRequired = false)]
        public List<SurveySummaryMeta> Summary;

        /// <summary>
        /// 順序（サーベイが属するサーベイグループ内のサーベイの順序）
        /// </summary>
        [DataMember(Name = "rank", IsRequired = false)]
        public int Rank;

        /// <summary>
        /// 回答者の選択肢順序を固定するかのフラグ。
        /// </summary>
        [DataMember(Name = "optionFixedDisplay", IsRequired = false)]
        public bool? OptionFixedDisplay;
        #endregion

        #region "パブリックメソッド"

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す。
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        public static SurveyQuestionMeta FromJSON(string jsonString)
        {
            // Delegates to the shared parser. Per the documented contract, malformed JSON yields
            // null, so callers must check the result.
            return FromJSON<SurveyQuestionMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns> SurveyQuestionList</returns>
        public static List<SurveyQuestionMeta> FromJSONToList(string jsonString)
        {
            // Null or empty input returns an empty list instead of attempting to parse.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<SurveyQuestionMeta>();
            }
            else
            {
                // Non-empty input is parsed as a JSON array of questions.
                return FromJSON<List<SurveyQuestionMeta>>(jsonString);
            }
        }

        /// <summary>
        /// サーベイ質問のディープコピー
        /// </summary>
        /// <returns>サーベイ質問ディープコピーデータ</returns>
        public object Clone()
        {
            // MemberwiseClone copies the scalars and references. Only Options is replaced with
            // copies. Answers, Answer and Summary remain shared with the source, so mutating those
            // lists through the clone also affects the original.
            var clone = (SurveyQuestionMeta)this.MemberwiseClone();
            // A new Options list keeps structural edits on the clone separate from the source.
            // If Options is null, for example when "options" is absent from the JSON, it stays null.
            if (this.Options != null)
            {
                clone.Options = new List<SurveyOptionMeta>();
                // Each option is copied through SurveyOptionMeta's copy constructor.
                this.Options.ForEach(item => clone.Options.Add(new SurveyOptionMeta(item)));
            }
            return clone;
        }

        #endregion
    }
}
