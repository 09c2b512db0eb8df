using System.Runtime.Serialization;
using System.Collections.Generic;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// ゲストログインに必要な実施が必要な処理確認ステップメタデータ クラス
    /// </summary>
    [DataContract]
    public class GuestLoginRequiredStepsMeta : BaseMetaData
    {
        /// <summary>ゲストログインに必要な処理ステップのリスト</summary>
        [DataMember(Name = "steps")]
        public List<string> Steps;
    }
}
