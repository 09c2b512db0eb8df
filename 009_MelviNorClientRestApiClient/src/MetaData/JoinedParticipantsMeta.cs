using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 入室済参加者情報メタクラス
    /// </summary>
    [DataContract]
    public class JoinedParticipantsMeta : BaseMetaData
    {

        /// <summary>
        /// ファシリテータ数
        /// </summary>
        [DataMember(Name = "facilitatorCount", IsRequired = false)]
        public int FacilitatorCount;

        /// <summary>
        /// 参加者数
        /// </summary>
        [DataMember(Name = "participantCount", IsRequired = false)]
        public int ParticipantCount;

        /// <summary>
        /// ゲスト数
        /// </summary>
        [DataMember(Name = "guestCount", IsRequired = false)]
        public int GuestCount;

        /// <summary>
        /// 会議ID
        /// </summary>
        [DataMember(Name = "meetingId", IsRequired = false)]
        public string MeetingId;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public JoinedParticipantsMeta FromJSON(string jsonString)
        {
            // Delegates to the shared parser. Per the documented contract, malformed JSON yields
            // null. A missing count deserializes as 0.
            return FromJSON<JoinedParticipantsMeta>(jsonString);
        }

        /// <summary>
        /// ファシリテータ数を返す。
        /// </summary>
        /// <returns>ファシリテータ数</returns>
        public int FacilitatorCountToInt()
        {
            // Returns the stored value unchanged. A count absent from the JSON reads as 0.
            return FacilitatorCount;
        }

        /// <summary>
        /// 参加者数を返す。
        /// </summary>
        /// <returns>参加者数</returns>
        public int ParticipantCountToInt()
        {
            // Returns the stored value unchanged. A count absent from the JSON reads as 0.
            return ParticipantCount;
        }

        /// <summary>
        /// ゲスト数を返す。
        /// </summary>
        /// <returns>ゲスト数</returns>
        public int GuestCountToInt()
        {
            // Returns the stored value unchanged. A count absent from the JSON reads as 0.
            return GuestCount;
        }
    }
}
