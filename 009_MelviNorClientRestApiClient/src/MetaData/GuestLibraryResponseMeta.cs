/*
 * Reads a single URL, under the JSON key "url", from a response body.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 文書管理ライブラリURIメタデータ クラス
    /// </summary>
    [DataContract]
    public class GuestLibraryResponseMeta : BaseMetaData
    {
        /// <summary>URL情報</summary>
        [DataMember(Name = "url")]
        public string Url;

        /// <summary>
        /// JSON文字列からゲストフォルダURLメタデータに作成
        /// </summary>
        /// <param name="jsonString">文字列</param>
        /// <returns>ゲストフォルダURLメタデータ</returns>
        public static new GuestLibraryResponseMeta FromJSON(string jsonString)
        {
            // Hides the inherited FromJSON with a typed wrapper over the base generic parser; no
            // null-or-empty check is made first.
            return FromJSON<GuestLibraryResponseMeta>(jsonString);
        }
    }
}
