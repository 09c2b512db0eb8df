using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイル章節情報差分更新メタデータ クラス
    /// </summary>
    [DataContract]
    public class FileChapterPatchMeta : BaseMetaData
    {
        /// <summary>更新前のファイル章節情報List</summary>
        [DataMember(Name = "before", IsRequired = true)]
        public List<FileChapterMeta> Before;

        /// <summary>更新後のファイル章節情報List</summary>
        [DataMember(Name = "after", IsRequired = true)]
        public List<FileChapterMeta> After;
    }
}
