using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ファイル情報メタデータ クラス
    /// </summary>
    [DataContract]
    public class FileConvertedMeta : BaseMetaData
    {
        /// <summary>ファイル名</summary>
        [DataMember(Name = "fileName", IsRequired = true)]
        public string FileName;
        /// <summary>ファイルデータ</summary>
        [DataMember(Name = "base64data", IsRequired = true)]
        public string SourceBase64;
        /// <summary>変換後ファイルデータ</summary>
        [DataMember(Name = "convertedbase64data", IsRequired = false)]
        public string ConvertedBase64;

    }
}
