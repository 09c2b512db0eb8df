/*
 * Holds an ordered list of survey question IDs under "questionId". SurveyPatchListOrderMeta uses
 * it for both the before and after sides when only the question order changes. It can be parsed
 * from JSON and cloned.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// サーベイ質問GUIDリストのメタデータのクラス
    /// </summary>
    [DataContract]
    public class SurveyQuestionGuidListMeta : BaseMetaData, ICloneable
    {
        #region "フィールド"

        /// <summary>
        /// サーベイ質問GUIDリスト
        /// </summary>
        [DataMember(Name = "questionId")]
        public List<string> QuestionID;

        #endregion

        #region "パブリックメソッド"

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        public static SurveyQuestionGuidListMeta FromJSON(string jsonString)
        {
            // Delegates to the generic base parser with this type as the target.
            return FromJSON<SurveyQuestionGuidListMeta>(jsonString);
        }

        /// <summary>
        /// サーベイ質問GUIDリストのシャローコピー
        /// </summary>
        /// <returns>サーベイ質問GUIDリストコピーデータ</returns>
        public object Clone()
        {
            // MemberwiseClone copies only the list reference, so the clone and the source share
            // one QuestionID list, and reordering either one reorders both.
            var clone = (SurveyQuestionGuidListMeta)this.MemberwiseClone();
            // The result is typed object to meet ICloneable, so callers cast it back to this type.
            return clone;
        }

        #endregion
    }
}
