using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイルアップロード(JSON方式)用メタデータ クラス
    /// </summary>
    [DataContract]
    public class UploadFileByJsonMeta : BaseMetaData
    {
        /// <summary>ファイル名</summary>
        [DataMember(Name = "fileName", IsRequired = true)]
        public string FileName;

        /// <summary>アップロードするファイルのBASE64データ</summary>
        [DataMember(Name = "base64data", IsRequired = true)]
        public string Base64data;

        /// <summary>変換後のBASE64データ</summary>
        [DataMember(Name = "convertedbase64data")]
        public string Convertedbase64data;
    }
}
