/*
 * Carries a list of chapter ID strings under the JSON key "chapterIds", and can be copied through
 * ICloneable.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイル章節一括更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class FileChapterGuidListMeta : BaseMetaData, ICloneable
    {
        /// <summary>ファイル章節IDリスト</summary>
        [DataMember(Name = "chapterIds")]
        public List<string> ChapterIds;

        /// <summary>
        /// ファイル章節情報の複製
        /// </summary>
        /// <returns>複製したファイル章節情報</returns>
        public object Clone()
        {
            // MemberwiseClone is shallow, so the clone and the original share one ChapterIds list;
            // adding or removing an ID through either is seen by both.
            return (FileChapterGuidListMeta)MemberwiseClone();
        }
    }
}
