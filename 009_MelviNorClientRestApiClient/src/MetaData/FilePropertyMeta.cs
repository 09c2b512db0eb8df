/*
 * Holds a file's display name, whether export and download are allowed, and a URI, under the JSON
 * keys name, allowExport, allowDownload and uri. The two flags are nullable, so null stays
 * distinct from an explicit false. Instances come either from the three-argument constructor,
 * which leaves Uri null, or from FromJSON, which parses a JSON object.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイル属性情報メタデータ クラス
    /// </summary>
    [DataContract]
    public class FilePropertyMeta : BaseMetaData
    {
        /// <summary>ファイル名</summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string FileName;

        /// <summary>ファイル内コンテンツのエクスポートを認めるかどうか</summary>
        [DataMember(Name = "allowExport", IsRequired = false)]
        public bool? AllowExport;

        /// <summary>ファイルのダウンロードを認めるかどうか</summary>
        [DataMember(Name = "allowDownload", IsRequired = false)]
        public bool? AllowDownload;

        /// <summary>BASE64エンコードしたサイネージと共有したいファイルへの直URL</summary>
        [DataMember(Name = "uri", IsRequired = false)]
        public string Uri;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FilePropertyMeta() { }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">ファイル名</param>
        /// <param name="allowExport">ファイル内コンテンツのエクスポートを認めるかどうか</param>
        /// <param name="allowDownload">ファイルのダウンロードを認めるかどうか</param>
        public FilePropertyMeta(string name, bool? allowExport, bool? allowDownload)
        {
            // The name parameter fills FileName, which serializes under the key "name"; Uri is not
            // set by this constructor and stays null.
            FileName = name;
            AllowExport = allowExport;
            AllowDownload = allowDownload;
        }

        /// <summary>
        /// JSON文字列から文書属性情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>文書属性情報</returns>
        public static new FilePropertyMeta FromJSON(string jsonString)
        {
            // Hides the inherited FromJSON with a typed call to the base generic parser; null or
            // empty input is not checked here and goes straight to that parser.
            return FromJSON<FilePropertyMeta>(jsonString);
        }
    }
}
