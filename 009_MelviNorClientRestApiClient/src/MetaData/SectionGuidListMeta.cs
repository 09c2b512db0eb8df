/*
 * Carries a list of section ID strings under the key "sectionIds", with a shallow Clone.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 章節一括更新メタデータ クラス
    /// </summary>
    [DataContract]

    public class SectionGuidListMeta : BaseMetaData, ICloneable
    {
        /// <summary>章節IDリスト</summary>
        [DataMember(Name = "sectionIds")]
        public List<string> SectionIds;

        /// <summary>
        /// 章節情報の複製
        /// </summary>
        /// <returns>複製した章節情報</returns>
        public object Clone()
        {
            // The clone holds the same SectionIds list object, so changes made to the list through
            // either copy show in both.
            return (SectionGuidListMeta)MemberwiseClone();
        }

    }
}
