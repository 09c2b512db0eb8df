/*
 * Records one user's answers: a user ID, an answer time and a list of SurveyQuestionMeta, all
 * optional. FromJSONToList parses an array and returns an empty list for null or empty text. Clone
 * makes a shallow copy that keeps the question list shared.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 質問対応制御項目メタデータ クラス
    /// </summary>
    [DataContract]
    public class SurveyGroupAnswerMeta : BaseMetaData, ICloneable
    {
        /// <summary>回答ユーザID</summary>
        [DataMember(Name = "userId", IsRequired = false)]
        public string UserId;

        /// <summary>回答日時</summary>
        [DataMember(Name = "answerDateTime", IsRequired = false)]
        public DateTime? AnswerDateTime;

        /// <summary>質問情報</summary>
        [DataMember(Name = "questions", IsRequired = false)]
        public List<SurveyQuestionMeta> Questions;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveyGroupAnswerMeta()
        {
        }

        /// <summary>
        /// JSON文字列かた質問対応制御項目Listに変換
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>質問対応制御項目List</returns>
        public static List<SurveyGroupAnswerMeta> FromJSONToList(string jsonString)
        {
            // Null or empty input returns a new empty list without calling the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<SurveyGroupAnswerMeta>();
            }

            // Any other text is parsed as a JSON array of answers by the base generic method.
            return FromJSON<List<SurveyGroupAnswerMeta>>(jsonString);
        }

        /// <summary>
        /// 質問対応制御項目の複製
        /// </summary>
        /// <returns>複製した質問対応制御項目</returns>
        public object Clone()
        {
            // The clone and the original share the same Questions list and its SurveyQuestionMeta
            // items, so editing a question through one is seen through the other; AnswerDateTime
            // is a nullable value and is copied.
            return (SurveyGroupAnswerMeta)MemberwiseClone();
        }
    }
}
