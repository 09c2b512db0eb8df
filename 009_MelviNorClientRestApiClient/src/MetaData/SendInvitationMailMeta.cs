/*
 * Lists the user IDs and guest IDs that should receive a meeting invitation mail. Both lists are
 * optional, and the object can be parsed from JSON.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 文書課題資料の会議招集メール発送メタデータ クラス
    /// </summary>
    [DataContract]
    public class SendInvitationMailMeta : BaseMetaData
    {
        /// <summary>招集先の利用者IDリスト</summary>
        [DataMember(Name = "userIds", IsRequired = false)]
        public List<string> UserIds;

        /// <summary>招集先のゲストIDリスト</summary>
        [DataMember(Name = "guestIds", IsRequired = false)]
        public List<string> GuestIds;

        /// <summary>
        /// JSON文字列から文書課題資料の招集メール 送信対象情報に作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>文書課題資料の招集メール 送信対象情報</returns>
        public static new SendInvitationMailMeta FromJSON(string jsonString)
        {
            // Hides the inherited FromJSON with a typed wrapper over the base generic parser; null
            // or empty input is not checked here.
            return FromJSON<SendInvitationMailMeta>(jsonString);
        }
    }
}
