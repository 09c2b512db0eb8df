/*
 * Reads a URL and a nested MeetingKeyMeta settings object from a response, so a single parse fills
 * both the outer field and Setting.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議キー取得レスポンスメタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyResponseMeta : BaseMetaData
    {
        /// <summary>URL情報</summary>
        [DataMember(Name = "url")]
        public string Url;

        /// <summary>会議キー設定情報</summary>
        [DataMember(Name = "setting")]
        public MeetingKeyMeta Setting;

        /// <summary>
        /// JSON文字列から会議キー取得レスポンスメタデータに作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>会議キー取得レスポンスメタデータ</returns>
        public static new MeetingKeyResponseMeta FromJSON(string jsonString)
        {
            // The nested Setting is filled by the same base generic parse; null or empty input is
            // not checked here.
            return FromJSON<MeetingKeyResponseMeta>(jsonString);
        }
    }
}
