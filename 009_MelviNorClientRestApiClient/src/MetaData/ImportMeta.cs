using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// インポート処理状態のクラス
    /// </summary>
    [DataContract]
    public class ImportMeta : BaseMetaData
    {
        /// <summary>
        /// 処理ID
        /// </summary>
        [DataMember(Name = "id")]
        public string Id;

        /// <summary>
        /// 処理状態
        /// </summary>
        [DataMember(Name = "status")]
        public string Status;

        /// <summary>
        /// 初期化
        /// </summary>
        public ImportMeta() { }

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public ImportMeta FromJSON(string jsonString)
        {
            // Delegates to the shared parser. Per the documented contract, malformed JSON yields
            // null.
            return FromJSON<ImportMeta>(jsonString);
        }
    }
}
