/*
 * Holds a media file link: its ID plus a Smooth Streaming URI and an HTTP Live Streaming URI, all
 * optional strings. The JSON keys keep the exact casing given in the attributes, so renaming a
 * field leaves the wire name unchanged.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// メディアファイルリンクデータのクラス
    /// </summary>
    [DataContract]
    public class MediaFileLinkMeta : BaseMetaData
    {
        /// <summary>
        /// ID
        /// </summary>
        [DataMember(Name = "linkID", IsRequired = false)]
        public string LinkID;

        /// <summary>
        /// SmoothStreamingUri
        /// </summary>
        [DataMember(Name = "SmoothStreamingUri", IsRequired = false)]
        public string SmoothStreamingUri;

        /// <summary>
        /// HTTPLiveStreamingUri
        /// </summary>
        [DataMember(Name = "HTTPLiveStreamingUri", IsRequired = false)]
        public string HTTPLiveStreamingUri;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public MediaFileLinkMeta FromJSON(string jsonString)
        {
            // Parsing goes through the generic base FromJSON<T> with this type as the target.
            return FromJSON<MediaFileLinkMeta>(jsonString);
        }
    }
}
