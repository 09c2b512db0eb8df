/*
 * Holds a meeting key's settings (PIN, whether all users may join, a cap on key guests, and a
 * client type). It is the Setting of MeetingKeyResponseMeta and the Before and After of
 * MeetingKeyPatchMeta.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;
namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議キーメタデータ クラス
    /// </summary>
    [DataContract]
    public class MeetingKeyMeta : BaseMetaData, ICloneable
    {
        /// <summary>参加PIN</summary>
        [DataMember(Name = "pin")]
        public string Pin;

        /// <summary>すべての利用者を参加させるならtrue</summary>
        [DataMember(Name = "userAllowed")]
        public bool? UserAllowed;

        /// <summary>会議キーから参加させるゲストの上限数</summary>
        [DataMember(Name = "maxKeyGuestNum")]
        public int? MaxKeyGuestNum;

        /// <summary>接続場所情報</summary>
        [DataMember(Name = "clientType")]
        public string ClientType;

        /// <summary>
        /// 会議キーの複製
        /// </summary>
        /// <returns>会議キー</returns>
        public object Clone()
        {
            // Every field is a string or a nullable value, so this shallow copy shares nothing
            // mutable and can be edited without touching the original.
            return (MeetingKeyMeta)MemberwiseClone();
        }
    }
}
