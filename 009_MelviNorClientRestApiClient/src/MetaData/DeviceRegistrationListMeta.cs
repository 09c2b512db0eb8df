/*
 * Describes one device registration, with its FCM token, device type and registration time, as
 * read from JSON. FromJSON parses a single object and FromJSONToList parses a JSON array. For null
 * or empty text the list form returns an empty list without parsing, so callers can iterate that
 * result without a null check.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    #region デバイス登録リストメタクラス

    /// <summary>
    /// デバイス登録リストメタクラス
    /// </summary>
    [DataContract]
    public class DeviceRegistrationListMeta : BaseMetaData
    {
        #region プロパティ
        /// <summary>
        /// FCMトークン
        /// </summary>
        [DataMember(Name = "registrationId", IsRequired = false)]
        public string registrationId;
        /// <summary>
        /// デバイス種別
        /// </summary>
        [DataMember(Name = "deviceTypeId", IsRequired = false)]
        public string deviceTypeId;
        /// <summary>
        /// 登録日時
        /// </summary>
        [DataMember(Name = "registeredDate", IsRequired = false)]
        public DateTime registeredDate;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeviceRegistrationListMeta()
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
        static public DeviceRegistrationListMeta FromJSON(string jsonString)
        {
            // Parsing is delegated to the generic base FromJSON<T>.
            return FromJSON<DeviceRegistrationListMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>デバイス登録リストのメタデータのLIST</returns>
        static public List<DeviceRegistrationListMeta> FromJSONToList(string jsonString)
        {
            // Only null and "" are caught here; a string of spaces still reaches the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                // A fresh list is returned on each call, so callers may add to it.
                return new List<DeviceRegistrationListMeta>();
            }
            else
            {
                // Whatever the generic parser yields for the list type is passed back unchanged,
                // including its result for malformed text.
                return FromJSON<List<DeviceRegistrationListMeta>>(jsonString);
            }
        }

        #endregion
    }
    #endregion
}
