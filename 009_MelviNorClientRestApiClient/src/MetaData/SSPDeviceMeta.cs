/*
 * Describes a device for the SSP endpoints through its ID, type, name, network address and PIN
 * code, all optional strings. FromJSON and FromJSONToList build instances from response text, and
 * the list form returns a new empty list for null or empty input. The copy constructor yields a
 * separate instance with the same values. SSPRoomMeta holds these objects in its devices list.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用デバイスメタクラス
    /// </summary>
    [DataContract]
    public class SSPDeviceMeta : BaseMetaData
    {
        #region "フィールド"
        /// <summary>
        /// デバイスID
        /// </summary>
        [DataMember(Name = "deviceId", IsRequired = false)]
        public string deviceId;

        /// <summary>
        /// 端末種別
        /// </summary>
        [DataMember(Name = "deviceType", IsRequired = false)]
        public string deviceType;

        /// <summary>
        /// デバイス名
        /// </summary>
        [DataMember(Name = "deviceName", IsRequired = false)]
        public string deviceName;

        /// <summary>
        /// ネットワークアドレス
        /// </summary>
        [DataMember(Name = "networkAddress", IsRequired = false)]
        public string networkAddress;

        /// <summary>
        /// PINコード
        /// </summary>
        [DataMember(Name = "pinCode", IsRequired = false)]
        public string pinCode;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SSPDeviceMeta()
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
        static public SSPDeviceMeta FromJSON(string jsonString)
        {
            // Delegates to the generic base parser with this type as the target.
            return FromJSON<SSPDeviceMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>SSPデバイスメタLIST</returns>
        static public List<SSPDeviceMeta> FromJSONToList(string jsonString)
        {
            // Null and "" are answered without parsing; whitespace-only text is still parsed.
            if (string.IsNullOrEmpty(jsonString))
            {
                // Each call returns a new list, so callers can add to it.
                return new List<SSPDeviceMeta>();
            }
            else
            {
                // The generic parser's result for the list type is returned unchanged.
                return FromJSON<List<SSPDeviceMeta>>(jsonString);
            }
        }
        /// <summary>
        /// ディープコピーコンストラクタ
        /// </summary>
        /// <param name="ssdDeviceMeta">デバイスメタ</param>
        public SSPDeviceMeta(SSPDeviceMeta ssdDeviceMeta)
        {
            // Throws NullReferenceException if the source is null; the five fields are then copied
            // one by one.
            this.deviceId = ssdDeviceMeta.deviceId;
            this.deviceType = ssdDeviceMeta.deviceType;
            this.deviceName = ssdDeviceMeta.deviceName;
            this.networkAddress = ssdDeviceMeta.networkAddress;
            // Every field is a string, and strings are immutable, so the copy stays independent
            // even though it shares the references. The PIN code is copied along with the rest.
            this.pinCode = ssdDeviceMeta.pinCode;
        }
        #endregion
    }
}
