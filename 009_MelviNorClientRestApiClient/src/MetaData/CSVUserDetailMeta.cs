/*
 * Holds the outcome of reading users from CSV input. Accepted entries go into the "users" list and
 * unusable strings into "invalidInputs". The static FromJSON turns response text into this object.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// CSVから取得する複数ユーザ情報のメタデータのクラス
    /// </summary>
    [DataContract]
    public class CSVUserDetailMeta : BaseMetaData
    {
        /// <summary>
        /// 利用可能ユーザ情報リスト
        /// </summary>
        [DataMember(Name = "users")]
        public List<UserMeta> UserDetails;

        /// <summary>
        /// 利用不可能な値リスト
        /// </summary>
        [DataMember(Name = "invalidInputs")]
        public List<string> InvalidInputs;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public CSVUserDetailMeta FromJSON(string jsonString)
        {
            // Parsing is left to the generic base FromJSON<T>; only the target type is fixed here.
            return FromJSON<CSVUserDetailMeta>(jsonString);
        }
    }
}
