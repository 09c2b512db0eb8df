/*
 * Carries one status string for a DeepZoom level, read from JSON whose "status" member is marked
 * required. FromJSON builds it from text.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// DeepZoomレベルステータスデータのクラス
    /// </summary>
    [DataContract]
    public class DeepZoomLevelStatusMeta : BaseMetaData
    {
        /// <summary>
        /// 取得したステータス
        /// </summary>
        [DataMember(Name = "status", IsRequired = true)]
        public string Status;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public DeepZoomLevelStatusMeta FromJSON(string jsonString)
        {
            // Delegates to the generic base parser with this type as the target.
            return FromJSON<DeepZoomLevelStatusMeta>(jsonString);
        }
    }
}
