/*
 * Describes one chapter of a file (its ID, name, start and end page, and a memo) as a data
 * contract whose members are all optional, so any of them may be null after parsing. Page numbers
 * are nullable ints, so a missing page stays null rather than becoming 0. FromJSONToList turns a
 * JSON array into a list of these, and Clone gives a field-by-field copy.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイル章節情報メタデータ クラス
    /// </summary>
    [DataContract]

    public class FileChapterMeta : BaseMetaData, ICloneable
    {
        /// <summary>章節ID</summary>
        [DataMember(Name = "chapterId", IsRequired = false)]
        public string ChapterId;

        /// <summary>章節名称</summary>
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
        /// ファイル章節情報の複製
        /// </summary>
        /// <returns>複製したファイル章節情報</returns>
        public object Clone()
        {
            // All fields are strings or nullable ints, so this shallow copy shares no mutable
            // object with the original.
            return (FileChapterMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列からファイル章節情報Listに変換
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>ファイル章節情報List</returns>
        public static List<FileChapterMeta> FromJSONToList(string jsonString)
        {
            // Null or empty input returns an empty list without reaching the base parser, so
            // callers can enumerate the result in that case without a null check.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new List<FileChapterMeta>();
            }

            // Any other text, including whitespace, goes to the base generic parser as a JSON
            // array of chapters.
            return FromJSON<List<FileChapterMeta>>(jsonString);
        }
    }
}
