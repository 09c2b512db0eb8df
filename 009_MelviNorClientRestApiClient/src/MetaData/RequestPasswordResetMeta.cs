/*
 * Wraps one user identity string, sent under the JSON key "userIdentity", for a password reset
 * request.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 利用者のパスワードリセットメタデータ クラス
    /// </summary>
    [DataContract]
    public class RequestPasswordResetMeta : BaseMetaData
    {
        /// <summary>利用者ID</summary>
        [DataMember(Name = "userIdentity")]
        public string UserIdentity;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public RequestPasswordResetMeta(string userIdentity)
        {
            // Stored as given; this is the only constructor, so every instance gets its value
            // here.
            UserIdentity = userIdentity;
        }
    }
}
