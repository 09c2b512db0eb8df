/*
 * Carries a token and an email address, both marked required in the data contract, for a guest
 * email validation request; it is built through its only constructor or parsed with FromJSON.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ゲストのメールアドレス検証要求メタデータ クラス
    /// </summary>
    [DataContract]
    public class GuestEmailValidationRequestMeta : BaseMetaData
    {
        /// <summary>検証用トークン</summary>
        [DataMember(Name = "token", IsRequired = true)]
        public string Token;

        /// <summary>メールアドレス</summary>
        [DataMember(Name = "email", IsRequired = true)]
        public string Email;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="token">検証用トークン</param>
        /// <param name="email">メールアドレス</param>
        public GuestEmailValidationRequestMeta(string token, string email)
        {
            // Both values are stored exactly as passed, with no null or format check, even though
            // the contract marks them required.
            Token = token;
            Email = email;
        }

        /// <summary>
        /// JSON文字列からゲストのメールアドレス検証要求メタデータに作成
        /// </summary>
        /// <param name="jsonString">文字列</param>
        /// <returns>ゲストのメールアドレス検証要求メタデータ</returns>
        public static new GuestEmailValidationRequestMeta FromJSON(string jsonString)
        {
            // Parses through the base generic method and returns the result typed; empty input is
            // not guarded here.
            return FromJSON<GuestEmailValidationRequestMeta>(jsonString);
        }
    }
}
