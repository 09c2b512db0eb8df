/*
 * Carries a meeting key, marked required in the data contract, and an optional PIN for a
 * participant; both are set only through the constructor.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 参加者用の会議キーから会議情報取得メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyParticipantMeta : BaseMetaData
    {
        /// <summary>会議キー</summary>
        [DataMember(Name = "meetingKey", IsRequired = true)]
        public string MeetingKey;

        /// <summary>参加PIN</summary>
        [DataMember(Name = "pin")]
        public string Pin;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="meetingKey">会議キー</param>
        /// <param name="pin">参加PIN</param>
        public MeetingKeyParticipantMeta(string meetingKey, string pin)
        {
            // Stores both values as given; a null pin is kept, and a null meetingKey is not
            // rejected here.
            MeetingKey = meetingKey;
            Pin = pin;
        }
    }
}
