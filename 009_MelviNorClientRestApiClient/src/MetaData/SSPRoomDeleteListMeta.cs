/*
 * Request body naming the rooms to delete in one batch, sent under the required "roomIds" key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用ルーム一括削除リストのメタデータのクラス
    /// </summary>
    [DataContract]
    public class SSPRoomDeleteListMeta : BaseMetaData
    {
        /// <summary>
        /// ルームIDリスト
        /// </summary>
        [DataMember(Name = "roomIds", IsRequired = true)]
        public List<string> roomIds;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="roomIds">ルームIDリスト</param>
        public SSPRoomDeleteListMeta(List<string> roomIds)
        {
            // An empty list is used when null is passed, so the field is never null after this
            // constructor.
            this.roomIds = new List<string>();
            if (roomIds != null)
            {
                // The caller's list itself is kept, not a copy.
                this.roomIds = roomIds;
            }
        }
    }
}
