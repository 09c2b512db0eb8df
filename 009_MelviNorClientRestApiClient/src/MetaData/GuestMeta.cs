using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ゲスト情報フィールドのクラス
    /// </summary>
    [DataContract]
    public class GuestMeta : BaseMetaData
    {
        /// <summary>
        /// 名前
        /// </summary>
        [DataMember(Name = "name", IsRequired = true)]
        public string name;

        /// <summary>
        /// メールアドレス
        /// </summary>
        [DataMember(Name = "email", IsRequired = true)]
        public string email;

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="name">名前</param>
        /// <param name="email">メールアドレス</param>
        public GuestMeta(string name, string email)
        {
            // Both values are stored as given. They are required members, so a null here is still
            // emitted in the output.
            this.name = name;
            this.email = email;
        }
    }
}
