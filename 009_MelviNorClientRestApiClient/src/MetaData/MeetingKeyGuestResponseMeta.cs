/*
 * Receives the meeting, guest and session IDs returned for a meeting key. Only meetingId is marked
 * required, so GuestId and SessionId may come back null.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議キーから会議情報取得レスポンスメタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyGuestResponseMeta : BaseMetaData
    {
        /// <summary>会議ID。会議IDは会議の基本スケジュールのセキュアな識別子。</summary>
        [DataMember(Name = "meetingId", IsRequired = true)]
        public string MeetingId;

        /// <summary>ゲストID。ゲストIDはゲスト用の会議キーを扱う場合のセキュアな識別子。</summary>
        [DataMember(Name = "guestId")]
        public string GuestId;

        /// <summary>セッションID。セッションIDは会議の特定回次もしくは特定スケジュールのセキュアな識別子。</summary>
        [DataMember(Name = "sessionId")]
        public string SessionId;

        /// <summary>
        /// JSON文字列から会議キー取得レスポンスメタデータに作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>会議キー取得レスポンスメタデータ</returns>
        public static new MeetingKeyGuestResponseMeta FromJSON(string jsonString)
        {
            // Typed wrapper over the base generic parser; no null-or-empty check is made before
            // parsing.
            return FromJSON<MeetingKeyGuestResponseMeta>(jsonString);
        }
    }
}
