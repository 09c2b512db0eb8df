using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議やルームにゲストを参加させるためのメタクラス
    /// </summary>
    [DataContract]
    public class GuestAddToMeetingOrRoomMeta : BaseMetaData
    {
        /// <summary>
        /// ゲストメールアドレス
        /// </summary>
        [DataMember(Name = "guestEmail", IsRequired = false)]
        public string GuestEmail;

        /// <summary>
        /// ゲスト表示名
        /// </summary>
        [DataMember(Name = "displayName", IsRequired = false)]
        public string DisplayName;

        /// <summary>
        /// 自動入室フラグ
        /// </summary>
        [DataMember(Name = "autojoin", IsRequired = false)]
        public bool? Autojoin;

        /// <summary>
        /// メールを送る場合の言語
        /// </summary>
        [DataMember(Name = "language", IsRequired = false)]
        public string Language;

        /// <summary>
        /// メールを送る場合のフラグ
        /// </summary>
        [DataMember(Name = "sendEmail", IsRequired = false)]
        public bool? SendEmail;

        /// <summary>
        /// 暗号化フラグ
        /// </summary>
        [DataMember(Name = "enableEncryption", IsRequired = false)]
        public bool? EnableEncryption;


        /// <summary>
        /// 初期化
        /// </summary>
        public GuestAddToMeetingOrRoomMeta() { }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="guestEmail">ゲストメールアドレス</param>
        /// <param name="displayName">ゲスト表示名</param>
        /// <param name="autojoin">自動入室フラグ</param>
        /// <param name="language">言語</param>
        /// <param name="sendEmail">メール送信フラグ</param>
        /// <param name="enableEncryption">暗号化フラグ</param>
        public GuestAddToMeetingOrRoomMeta(string guestEmail, string displayName, bool? autojoin, string language, bool? sendEmail, bool? enableEncryption)
        {
            // Values are stored as given, with no validation.
            this.GuestEmail = guestEmail;
            this.DisplayName = displayName;
            // The flags are nullable so that a null can be passed when the caller has no value to
            // give. A null is not the same as an explicit false.
            this.Autojoin = autojoin;
            this.Language = language;
            // The nullable flags mean "send email" and "encryption" are only set when the caller
            // supplies a value, and otherwise left null.
            this.SendEmail = sendEmail;
            this.EnableEncryption = enableEncryption;
        }

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public GuestAddToMeetingOrRoomMeta FromJSON(string jsonString)
        {
            // Delegates to the shared parser. Per the documented contract, malformed JSON yields
            // null.
            return FromJSON<GuestAddToMeetingOrRoomMeta>(jsonString);
        }
    }
}
