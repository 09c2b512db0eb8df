using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ゲストの名前メタデータ クラス
    /// </summary>
    [DataContract]
    public class GuestNameMeta : BaseMetaData
    {
        /// <summary>ゲストの名前</summary>
        [DataMember(Name = "name", IsRequired = true)]
        public string name;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="name">ゲストの名前</param>
        public GuestNameMeta(string name)
        {
            // "this." is needed because the parameter shadows the lower-case field. The value is
            // sent under the required "name" key.
            this.name = name;
        }
    }
}
