/*
 * Reads the error cause string, under the key "cause", from the response to a failed change of
 * room owner.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議オーナ変更時のエラーメタデータ クラス
    /// </summary>
    [DataContract]
    public class UpdateRoomOwnerFailedResponseMeta : BaseMetaData
    {
        /// <summary>エラー原因種別</summary>
        [DataMember(Name = "cause", IsRequired = false)]
        public string cause;

        /// <summary>
        /// JSON文字列から変更対象オーナ用意失敗レスポンス情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>変更対象オーナ用意失敗レスポンス情報</returns>
        public static new UpdateRoomOwnerFailedResponseMeta FromJSON(string jsonString)
        {
            // Typed wrapper over the base generic parser; cause is optional and may be null, and
            // empty input is not guarded here.
            return FromJSON<UpdateRoomOwnerFailedResponseMeta>(jsonString);
        }
    }
}
