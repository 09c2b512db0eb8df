/*
 * Holds only the two remark strings of a booking participant, under the keys remarks1 and
 * remarks2. It is the Before and After type of SelfBookingParticipantRemarksPatchMeta.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 予約参加者 備考の情報
    /// </summary>
    [DataContract]
    public class SelfBookingParticipantRemarksMeta : BaseMetaData, ICloneable
    {
        /// <summary>備考1</summary>
        [DataMember(Name = "remarks1", IsRequired = false)]
        public string Remarks1;

        /// <summary>備考2</summary>
        [DataMember(Name = "remarks2", IsRequired = false)]
        public string Remarks2;

        /// <summary>
        /// 予約参加者 備考情報の複製
        /// </summary>
        /// <returns>複製した予約参加者 備考情報</returns>
        public object Clone()
        {
            // Both fields are strings, so the shallow copy can be edited without affecting the
            // original.
            return (SelfBookingParticipantRemarksMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列から予約参加者 備考情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>予約参加者 備考情報</returns>
        public static SelfBookingParticipantRemarksMeta FromJSON(string jsonString)
        {
            // Parses with the base generic method; null or empty input is not guarded here.
            return FromJSON<SelfBookingParticipantRemarksMeta>(jsonString);
        }
    }
}
