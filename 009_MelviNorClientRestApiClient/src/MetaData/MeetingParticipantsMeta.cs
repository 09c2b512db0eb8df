using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議室の会議室利用者参加者リスト送信メタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingParticipantsMeta : BaseMetaData
    {
        /// <summary>利用者ID</summary>
        [DataMember(Name = "userId", IsRequired = false, EmitDefaultValue = false)]
        public string UserID;
        /// <summary>役割</summary>
        [DataMember(Name = "roleId", IsRequired = false, EmitDefaultValue = false)]
        public string Role;
        /// <summary>ゲストID</summary>
        [DataMember(Name = "guestId", IsRequired = false, EmitDefaultValue = false)]
        public string GuestID;
        /// <summary>ゲスト名</summary>
        [DataMember(Name = "guestName", IsRequired = false, EmitDefaultValue = false)]
        public string GuestName;
        /// <summary>利用者区分</summary>
        [DataMember(Name = "userType", IsRequired = false, EmitDefaultValue = false)]
        public string UserType;
        /// <summary>メールアドレス</summary>
        [DataMember(Name = "email", IsRequired = false, EmitDefaultValue = false)]
        public string Email;

    }
}
