/*
 * Describes a room for the SSP endpoints. It carries an ID, name, account, place, status, priority
 * and description, all as strings, plus the list of SSPDeviceMeta devices in the room. FromJSON
 * parses one room and FromJSONToList parses an array, and null or empty text gives a new empty
 * list. Priority is held as a string, so any numeric ordering is up to the caller.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用ルームメタクラス
    /// </summary>
    [DataContract]
    public class SSPRoomMeta : BaseMetaData
    {
        #region "フィールド"
        /// <summary>
        /// ルームID
        /// </summary>
        [DataMember(Name = "roomId", IsRequired = false)]
        public string roomId;

        /// <summary>
        /// ルーム名
        /// </summary>
        [DataMember(Name = "roomName", IsRequired = false)]
        public string roomName;

        /// <summary>
        /// アカウント名
        /// </summary>
        [DataMember(Name = "account", IsRequired = false)]
        public string account;

        /// <summary>
        /// 設置箇所
        /// </summary>
        [DataMember(Name = "place", IsRequired = false)]
        public string place;

        /// <summary>
        /// ステータス
        /// </summary>
        [DataMember(Name = "status", IsRequired = false)]
        public string status;

        /// <summary>
        /// 優先度
        /// </summary>
        [DataMember(Name = "priority", IsRequired = false)]
        public string priority;

        /// <summary>
        /// 概要
        /// </summary>
        [DataMember(Name = "description", IsRequired = false)]
        public string description;

        /// <summary>
        /// デバイスリスト
        /// </summary>
        [DataMember(Name = "devices", IsRequired = false)]
        public List<SSPDeviceMeta> devices;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SSPRoomMeta()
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
        static public SSPRoomMeta FromJSON(string jsonString)
        {
            // Delegates to the generic base parser. The "devices" member maps to
            // List<SSPDeviceMeta>, which is itself a data contract type.
            return FromJSON<SSPRoomMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>ルームメタLIST</returns>
        static public List<SSPRoomMeta> FromJSONToList(string jsonString)
        {
            // Only null and "" short-circuit; whitespace-only text still goes to the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                // A new empty list is returned on each call, so callers may add rooms to it.
                return new List<SSPRoomMeta>();
            }
            else
            {
                // The generic parser's list result is returned as is.
                return FromJSON<List<SSPRoomMeta>>(jsonString);
            }
        }
        #endregion
    }
}
