/*
 * Models the response to a device create or update call: a device ID paired with a result string.
 * FromJSON reads a single response and FromJSONToList reads an array of them, with a shortcut for
 * null or empty text. The copy constructor duplicates an existing instance field by field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用デバイス生成・更新時応答メタクラス
    /// </summary>
    [DataContract]
    public class SSPDeviceCreateUpdateResponseMeta : BaseMetaData
    {
        #region "フィールド"

        /// <summary>
        /// デバイスID
        /// </summary>
        [DataMember(Name = "deviceId", IsRequired = false)]
        public string deviceId;

        /// <summary>
        /// 結果
        /// </summary>
        [DataMember(Name = "result", IsRequired = false)]
        public string result;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SSPDeviceCreateUpdateResponseMeta()
        {
        }
        #endregion

        #region "パブリックメソッド"

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public SSPDeviceCreateUpdateResponseMeta FromJSON(string jsonString)
        {
            // Generic base parsing with this type as the target.
            return FromJSON<SSPDeviceCreateUpdateResponseMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>SSPデバイス生成更新時応答メタLIST</returns>
        static public List<SSPDeviceCreateUpdateResponseMeta> FromJSONToList(string jsonString)
        {
            // Null or "" skips the parser entirely, but whitespace-only text does not.
            if (string.IsNullOrEmpty(jsonString))
            {
                // Each call returns a new empty list, so the caller owns and may modify it.
                return new List<SSPDeviceCreateUpdateResponseMeta>();
            }
            else
            {
                // The parser's result for the list type is returned as is.
                return FromJSON<List<SSPDeviceCreateUpdateResponseMeta>>(jsonString);
            }
        }
        /// <summary>
        /// ディープコピーコンストラクタ
        /// </summary>
        /// <param name="ssdDeviceCreateUpdateResponseMeta">デバイス生成・更新時応答メタ</param>
        public SSPDeviceCreateUpdateResponseMeta(SSPDeviceCreateUpdateResponseMeta ssdDeviceCreateUpdateResponseMeta)
        {
            // The source must not be null, or this line throws NullReferenceException.
            this.deviceId = ssdDeviceCreateUpdateResponseMeta.deviceId;
            // Both fields are strings, which are immutable, so sharing the references with the
            // source does not let later edits to one object change the other.
            this.result = ssdDeviceCreateUpdateResponseMeta.result;
        }
        #endregion
    }
}
