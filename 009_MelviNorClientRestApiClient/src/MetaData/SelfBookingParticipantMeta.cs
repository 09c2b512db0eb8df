/*
 * Describes one booking participant: a required user ID plus an optional name, kana, email, phone
 * number, attendance status and two remark fields. FromJSON parses a single participant.
 * FromJSONToList parses an array and returns an empty list for null or empty input. Clone makes a
 * copy. The two remark fields use the same JSON keys as SelfBookingParticipantRemarksMeta.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 予約参加者メタデータ クラス
    /// </summary>
    [DataContract]
    public class SelfBookingParticipantMeta : BaseMetaData, ICloneable
    {
        /// <summary>利用者ID</summary>
        [DataMember(Name = "userId", IsRequired = true)]
        public string UserId;

        /// <summary>利用者名</summary>
        [DataMember(Name = "name", IsRequired = false)]
        public string Name;

        /// <summary>利用者カナ</summary>
        [DataMember(Name = "kana", IsRequired = false)]
        public string Kana;

        /// <summary>利用者メールアドレス</summary>
        [DataMember(Name = "email", IsRequired = false)]
        public string Email;

        /// <summary>利用者電話番号</summary>
        [DataMember(Name = "phoneNumber", IsRequired = false)]
        public string PhoneNumber;

        /// <summary>出欠ステータス</summary>
        [DataMember(Name = "status", IsRequired = false)]
        public string Status;

        /// <summary>備考1</summary>
        [DataMember(Name = "remarks1", IsRequired = false)]
        public string Remarks1;

        /// <summary>備考2</summary>
        [DataMember(Name = "remarks2", IsRequired = false)]
        public string Remarks2;

        /// <summary>
        /// 予約参加者メタデータの複製
        /// </summary>
        /// <returns>複製した予約参加者メタデータ</returns>
        public object Clone()
        {
            // All eight fields are strings, which cannot change in place, so this shallow copy
            // behaves as an independent one.
            return (SelfBookingParticipantMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列から予約参加者に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>予約参加者</returns>
        public static SelfBookingParticipantMeta FromJSON(string jsonString)
        {
            // Parses a single JSON object through the base generic method; null or empty input is
            // not checked here, unlike in FromJSONToList below.
            return FromJSON<SelfBookingParticipantMeta>(jsonString);
        }

        /// <summary>
        /// JSON文字列から予約参加者List情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>予約参加者List情報</returns>
        public static List<SelfBookingParticipantMeta> FromJSONToList(string jsonString)
        {
            // Null or empty text yields a new empty list rather than being parsed, so callers
            // receive a list they can enumerate in that case.
            if (string.IsNullOrEmpty(jsonString))
            {
                // A fresh list is made on each call, so callers can add to it without affecting
                // other results.
                return new List<SelfBookingParticipantMeta>();
            }

            // Any other text is parsed as a JSON array of participants by the base generic method.
            return FromJSON<List<SelfBookingParticipantMeta>>(jsonString);
        }
    }
}
