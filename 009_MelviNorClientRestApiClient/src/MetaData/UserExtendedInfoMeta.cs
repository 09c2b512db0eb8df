/*
 * Holds a single comment text, under the key "text", which can be cloned or parsed from JSON.
 */
using System;
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 連携ユーザコメントメタデータ クラス
    /// </summary>
    [DataContract]

    public class UserExtendedInfoMeta : BaseMetaData, ICloneable
    {
        /// <summary>コメント</summary>
        [DataMember(Name = "text", IsRequired = false)]
        public string Text;

        /// <summary>
        /// コメントの複製
        /// </summary>
        /// <returns>複製したコメント</returns>
        public object Clone()
        {
            // Text is an immutable string, so the shallow copy is independent of the original.
            return (UserExtendedInfoMeta)MemberwiseClone();
        }

        /// <summary>
        /// JSON文字列からコメントに変換
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>コメント</returns>
        public static new UserExtendedInfoMeta FromJSON(string jsonString)
        {
            // Null or empty input returns an instance whose Text is null, instead of being parsed.
            if (string.IsNullOrEmpty(jsonString))
            {
                return new UserExtendedInfoMeta();
            }

            // Naming BaseMetaData explicitly reaches the same base generic parser that the
            // unqualified calls in the other classes use.
            return BaseMetaData.FromJSON<UserExtendedInfoMeta>(jsonString);
        }

    }
}
