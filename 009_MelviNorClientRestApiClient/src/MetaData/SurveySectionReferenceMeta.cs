/*
 * Points a section at part of a file: a file ID, a display name, a chapter name, start and end
 * pages, and a memo, all optional. It is the type of SurveySectionMeta.Reference. Clone copies it,
 * and FromJSON parses it or returns a blank instance for null or empty text.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 文書参照情報メタデータ クラス
    /// </summary>
    [DataContract]
    public class SurveySectionReferenceMeta : BaseMetaData, ICloneable
    {
        /// <summary>ファイルID</summary>
        [DataMember(Name = "fileId", IsRequired = false)]
        public string FileId;

        /// <summary>ファイル表示名</summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string Name;

        /// <summary>章題・節</summary>
        [DataMember(Name = "chapterName", IsRequired = false)]
        public string ChapterName;

        /// <summary>開始ページ</summary>
        [DataMember(Name = "startPageNum", IsRequired = false)]
        public int? StartPageNum;

        /// <summary>終了ページ</summary>
        [DataMember(Name = "endPageNum", IsRequired = false)]
        public int? EndPageNum;

        /// <summary>備考</summary>
        [DataMember(Name = "memo", IsRequired = false)]
        public string Memo;

        /// <summary>
        /// 文書参照情報の複製
        /// </summary>
        /// <returns>複製した文書参照情報</returns>
        public object Clone()
        {
            // All fields are strings or nullable ints, so this shallow copy is independent of the
            // original.
            return (SurveySectionReferenceMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列から文書参照情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>文書参照情報</returns>
        public static SurveySectionReferenceMeta FromJSON(string jsonString)
        {
            // Null or empty input returns an empty instance whose fields are all null, without
            // calling the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new SurveySectionReferenceMeta();
            }

            // Any other text is parsed by the base generic method.
            return FromJSON<SurveySectionReferenceMeta>(jsonString);
        }
    }
}
