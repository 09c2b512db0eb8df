/*
 * Models the response to a room create or update call: a room ID paired with a result string.
 * FromJSON reads one response and FromJSONToList reads an array, returning a new empty list for
 * null or empty text. The copy constructor duplicates an instance field by field.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用ルーム生成・更新時応答メタクラス
    /// </summary>
    [DataContract]
    public class SSPRoomCreateUpdateResponseMeta : BaseMetaData
    {
        #region "フィールド"

        /// <summary>
        /// ルームID
        /// </summary>
        [DataMember(Name = "roomId", IsRequired = false)]
        public string roomId;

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
        public SSPRoomCreateUpdateResponseMeta()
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
        static public SSPRoomCreateUpdateResponseMeta FromJSON(string jsonString)
        {
            // Generic base parsing with this type as the target.
            return FromJSON<SSPRoomCreateUpdateResponseMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>SSPルーム生成更新時応答メタLIST</returns>
        static public List<SSPRoomCreateUpdateResponseMeta> FromJSONToList(string jsonString)
        {
            // Null or "" skips the parser; whitespace-only text does not.
            if (string.IsNullOrEmpty(jsonString))
            {
                // Each call returns a new empty list owned by the caller.
                return new List<SSPRoomCreateUpdateResponseMeta>();
            }
            else
            {
                // The parser's result for the list type is returned as is.
                return FromJSON<List<SSPRoomCreateUpdateResponseMeta>>(jsonString);
            }
        }
        /// <summary>
        /// ディープコピーコンストラクタ
        /// </summary>
        /// <param name="ssdRoomCreateUpdateResponseMeta">ルーム生成・更新時応答メタ</param>
        public SSPRoomCreateUpdateResponseMeta(SSPRoomCreateUpdateResponseMeta ssdRoomCreateUpdateResponseMeta)
        {
            // The source must not be null, or this line throws NullReferenceException.
            this.roomId = ssdRoomCreateUpdateResponseMeta.roomId;
            // Both fields are immutable strings, so the copy is unaffected by later reassignment
            // on the source.
            this.result = ssdRoomCreateUpdateResponseMeta.result;
        }
        #endregion
    }
}
