/*
 * Describes a section with an ID, a name, body text, a nested SurveySectionReferenceMeta and a
 * list of SurveyQuestionMeta. It is the Before and After type of SurveySectionPatchMeta. Clone and
 * the copy constructor both copy field references, so Reference and Questions stay shared with the
 * source. FromJSON returns a blank instance for null or empty text instead of parsing.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    ///章節情報メタデータ クラス
    /// </summary>


    [DataContract]
    public class SurveySectionMeta : BaseMetaData, ICloneable
    {
        /// <summary>章節ID</summary>
        [DataMember(Name = "sectionId", IsRequired = false)]
        public string SectionId;

        /// <summary>章節名</summary>
        [DataMember(Name = "sectionName", IsRequired = false)]
        public string SectionName;

        /// <summary>本文</summary>
        [DataMember(Name = "text", IsRequired = false)]
        public string Text;

        /// <summary>文書参照</summary>
        [DataMember(Name = "reference", IsRequired = false)]
        public SurveySectionReferenceMeta Reference;

        /// <summary>質問対応情報</summary>
        [DataMember(Name = "questions", IsRequired = false)]
        public List<SurveyQuestionMeta> Questions;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SurveySectionMeta()
        {
        }

        /// <summary>
        /// 章節情報の複製
        /// </summary>
        /// <returns>複製した章節情報</returns>
        public object Clone()
        {
            // Shallow copy: Reference and the Questions list are the same objects in the clone and
            // in the original, so a change made inside either is seen through both.
            return (SurveySectionMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列から章節情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>章節情報</returns>
        public static SurveySectionMeta FromJSON(string jsonString)
        {
            // Null or empty text gives a new SurveySectionMeta with every field null, so callers
            // get an object rather than a parse attempt.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new SurveySectionMeta();
            }

            // Any other text goes to the base generic parser.
            return FromJSON<SurveySectionMeta>(jsonString);
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="data">章節情報</param>
        public SurveySectionMeta(SurveySectionMeta data)
        {
            // Copies references, not contents, so Questions and Reference end up shared with data;
            // a null data throws NullReferenceException at this first access.
            Questions = data.Questions;
            Reference = data.Reference;
            SectionId = data.SectionId;
            SectionName = data.SectionName;
            Text = data.Text;
        }


    }
}
