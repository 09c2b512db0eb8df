using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SurveyGroupのメタデータのクラス
    /// </summary>
    [DataContract]
    public class SurveyGroupMeta : BaseMetaData, ICloneable
    {
        #region "フィールド"

        /// <summary>
        /// サーベイグループID
        /// </summary>
        [DataMember(Name = "surveyGroupId", IsRequired = false)]
        public string SurveyGroupId;

        /// <summary>
        /// サーベイグループ名
        /// </summary>
        [DataMember(Name = "groupName", IsRequired = false)]
        public string GroupName;

        /// <summary>
        /// 回答受付開始日時
        /// </summary>
        [DataMember(Name = "startDateTime", IsRequired = false)]
        public DateTime StartDateTime;

        /// <summary>
        /// 回答受付終了日時
        /// </summary>
        [DataMember(Name = "endDateTime", IsRequired = false)]
        public DateTime EndDateTime;

        /// <summary>
        /// 回答方法
        /// </summary>
        [DataMember(Name = "answerType", IsRequired = false)]
        public string AnswerType;

        /// <summary>
        /// 順序（サーベイグループが属する会議内のサーベイグループの順序）
        /// </summary>
        [DataMember(Name = "rank", IsRequired = false)]
        public int Rank;

        /// <summary>
        /// サーベイセクションリスト
        /// </summary>
        [DataMember(Name = "sections", IsRequired = false)]
        public List<SurveySectionMeta> Sections;

        /// <summary>
        /// 会議ID
        /// </summary>
        [DataMember(Name = "meetingId", IsRequired = false, EmitDefaultValue = false)]
        public string MeetingID;

        /// <summary>
        /// 会議タイトル
        /// </summary>
        [DataMember(Name = "meetingTitle", IsRequired = false, EmitDefaultValue = false)]
        public string MeetingTitle;

        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// Constructor for JSONDeserializer
        /// </summary>
        public SurveyGroupMeta() { }
        #endregion

        #region "パブリックメソッド"

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        public static SurveyGroupMeta FromJSON(string jsonString)
        {
            // Delegates to the shared BaseMetaData parser. Per the documented contract, a parse
            // failure yields null rather than an exception, so callers must check the result.
            return FromJSON<SurveyGroupMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns> SurveyGroupList</returns>
        public static List<SurveyGroupMeta> FromJSONToList(string jsonString)
        {
            // Null or empty input short-circuits to an empty list, so callers get a non-null list
            // without parsing anything.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<SurveyGroupMeta>();
            }
            else
            {
                // Non-empty input goes through the generic parser. Per the documented contract,
                // malformed JSON here follows the parser's failure behaviour rather than the
                // empty-list branch above.
                return FromJSON<List<SurveyGroupMeta>>(jsonString);
            }
        }

        /// <summary>
        /// サーベイグループのディープコピー
        /// </summary>
        /// <returns>サーベイグループディープコピーデータ</returns>
        public object Clone()
        {
            // MemberwiseClone copies the scalar fields and string references. Sections is then
            // replaced, so the copy and the source do not share one list.
            var clone = (SurveyGroupMeta)this.MemberwiseClone();
            // A fresh list keeps additions and removals on the clone from reaching the original's
            // sections.
            clone.Sections = new List<SurveySectionMeta>();
            // Each section is copied through its copy constructor, so edits to a cloned section
            // leave the source untouched. If Sections is null, for example after JSON without
            // "sections", the clone keeps an empty list.
            this.Sections?.ForEach(item => clone.Sections.Add(new SurveySectionMeta(item)));
            return clone;
        }
        #endregion
    }
}
