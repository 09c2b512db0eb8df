using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ページ拡大率のメタデータのクラス
    /// </summary>
    [DataContract]
    public class PageScaleMeta : BaseMetaData
    {
        /// <summary>
        /// 拡大率
        /// </summary>
        [DataMember(Name = "scale")]
        public double Scale;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public PageScaleMeta FromJSON(string jsonString)
        {
            // Delegates to the shared parser. When "scale" is missing, Scale is left at 0.0, which
            // callers may need to treat as unset before using it as a multiplier.
            return FromJSON<PageScaleMeta>(jsonString);
        }
    }
}
