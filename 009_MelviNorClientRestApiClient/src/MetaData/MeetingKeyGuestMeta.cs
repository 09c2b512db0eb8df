/*
 * Carries what a guest sends with a meeting key: the key, a PIN, the guest's name, a device ID and
 * a device type. It is built only through its five-argument constructor. Only meetingKey and
 * deviceId are marked required in the data contract; the other three may be left out.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ゲスト用の会議キーから会議情報取得メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyGuestMeta : BaseMetaData
    {
        /// <summary>会議キー</summary>
        [DataMember(Name = "meetingKey", IsRequired = true)]
        public string MeetingKey;

        /// <summary>参加PIN</summary>
        [DataMember(Name = "pin")]
        public string Pin;

        /// <summary>ゲストの名前</summary>
        [DataMember(Name = "guestName")]
        public string GuestName;

        /// <summary>会議キーで登録したゲストをこれから参加させるゲストに対応させるデバイスID</summary>
        [DataMember(Name = "deviceId", IsRequired = true)]
        public string DeviceId;

        /// <summary>会議キー参加中であるデバイスの識別情報</summary>
        [DataMember(Name = "deviceType")]
        public string DeviceType;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="meetingKey">会議キー</param>
        /// <param name="pin">参加PIN</param>
        /// <param name="guestName">ゲスト名</param>
        /// <param name="deviceId">会議キーで登録したゲストをこれから参加させるゲストに対応させるデバイスID</param>
        /// <param name="deviceType">会議キー参加中であるデバイスの識別情報</param>
        public MeetingKeyGuestMeta(string meetingKey, string pin, string guestName, string deviceId, string deviceType)
        {
            // Arguments are copied into the fields in parameter order with no checks, so a null
            // meetingKey or deviceId is kept even though the contract requires them; pin,
            // guestName and deviceType may be null.
            MeetingKey = meetingKey;
            Pin = pin;
            GuestName = guestName;
            DeviceId = deviceId;
            DeviceType = deviceType;
        }
    }
}
