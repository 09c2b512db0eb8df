/*
 * Reports for each room whether it was deleted, as a room ID with a deleted flag. It is read from
 * JSON one object at a time with FromJSON or as an array with FromJSONToList, and it can be
 * duplicated with the copy constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ルームの削除情報
    /// </summary>
    [DataContract]
    public class SSPRoomDeleteResponseMeta : BaseMetaData
    {
        /// <summary>
        /// ルームID
        /// </summary>
        [DataMember(Name = "roomId", IsRequired = false)]
        public string roomId;

        /// <summary>
        /// 削除済みか
        /// </summary>
        [DataMember(Name = "deleted", IsRequired = false)]
        public bool deleted;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SSPRoomDeleteResponseMeta()
        {
        }


        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public SSPRoomDeleteResponseMeta FromJSON(string jsonString)
        {
            // Generic base parsing with this type as the target.
            return FromJSON<SSPRoomDeleteResponseMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>ルーム削除情報メタLIST</returns>
        static public List<SSPRoomDeleteResponseMeta> FromJSONToList(string jsonString)
        {
            // Null and "" return early; any other text, even blanks, is parsed.
            if (string.IsNullOrEmpty(jsonString))
            {
                // A new empty list is returned on each call.
                return new List<SSPRoomDeleteResponseMeta>();
            }
            else
            {
                // The list comes straight from the generic parser, unchanged.
                return FromJSON<List<SSPRoomDeleteResponseMeta>>(jsonString);
            }
        }

        /// <summary>
        /// ディープコピーコンストラクタ
        /// </summary>
        /// <param name="ssdRoomDeleteResponseMeta">ルーム削除情報メタ</param>
        public SSPRoomDeleteResponseMeta(SSPRoomDeleteResponseMeta ssdRoomDeleteResponseMeta)
        {
            // A null source throws NullReferenceException here.
            this.roomId = ssdRoomDeleteResponseMeta.roomId;
            // The deleted value is a bool, so the copy holds its own value and does not follow
            // later changes to the source.
            this.deleted = ssdRoomDeleteResponseMeta.deleted;
        }
    }
}
