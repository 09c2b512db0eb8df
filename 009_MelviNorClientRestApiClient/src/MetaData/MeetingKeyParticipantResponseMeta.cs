/*
 * Reads the meeting ID, marked required in the data contract, from the response to a participant's
 * meeting key.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議キーから会議情報取得レスポンスメタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyParticipantResponseMeta : BaseMetaData
    {
        /// <summary>会議ID。会議IDは会議の基本スケジュールのセキュアな識別子。</summary>
        [DataMember(Name = "meetingId", IsRequired = true)]
        public string MeetingId;

        /// <summary>
        /// JSON文字列から会議キー取得レスポンスメタデータに作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>会議キー取得レスポンスメタデータ</returns>
        public static new MeetingKeyParticipantResponseMeta FromJSON(string jsonString)
        {
            // Hides the inherited FromJSON with a typed call to the base generic parser, without a
            // null-or-empty guard.
            return FromJSON<MeetingKeyParticipantResponseMeta>(jsonString);
        }
    }
}
