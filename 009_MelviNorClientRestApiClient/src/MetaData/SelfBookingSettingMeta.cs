/*
 * Holds booking settings: user and guest capacities, booking start and end dates, a cancellation
 * deadline, and the recipient of the booking-complete mail. Every value is optional, and the
 * capacities and dates are nullable so null can stand for unset. It is the Before and After type
 * of SelfBookingSettingPatchMeta; instances come from Clone or FromJSON.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 予約設定メタデータ クラス
    /// </summary>
    [DataContract]
    public class SelfBookingSettingMeta : BaseMetaData, ICloneable
    {
        /// <summary>利用者の定員</summary>
        [DataMember(Name = "userCapacity", IsRequired = false)]
        public int? UserCapacity;

        /// <summary>ゲストの定員</summary>
        [DataMember(Name = "guestCapacity", IsRequired = false)]
        public int? GuestCapacity;

        /// <summary>予約開始日</summary>
        [DataMember(Name = "bookingStartDate", IsRequired = false)]
        public DateTime? BookingStartDate;

        /// <summary>予約締切日</summary>
        [DataMember(Name = "bookingEndDate", IsRequired = false)]
        public DateTime? BookingEndDate;

        /// <summary>キャンセル締切日</summary>
        [DataMember(Name = "cancelDueDate", IsRequired = false)]
        public DateTime? CancelDueDate; 

        /// <summary>予約完了の自動返信メール 送信先</summary>
        [DataMember(Name = "bookedMailNotificationRecipient", IsRequired = false)]
        public string BookedMailNotificationRecipient;

        /// <summary>
        /// 予約設定メタデータの複製
        /// </summary>
        /// <returns>複製した予約設定</returns>
        public object Clone()
        {
            // Capacities and dates are nullable value types copied by value, and the recipient is
            // an immutable string, so the clone shares no mutable state with the original.
            return (SelfBookingSettingMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列から予約設定に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>予約設定</returns>
        public static SelfBookingSettingMeta FromJSON(string jsonString)
        {
            // Parses with the base generic method; null or empty input is not intercepted here.
            return FromJSON<SelfBookingSettingMeta>(jsonString);
        }
    }
}
