/*
 * Holds a tag used to group respondents, made of an ID and a name. FromJSON builds one tag from
 * text and FromJSONToList builds an array of them.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 回答者を分けるのタグメタクラス
    /// </summary>
    [DataContract]
    public class TagMeta : BaseMetaData
    {
        /// <summary>
        /// タグID
        /// </summary>
        [DataMember(Name = "tagId", IsRequired = false)]
        public string tagId;

        /// <summary>
        /// タグ名
        /// </summary>
        [DataMember(Name = "tagName", IsRequired = false)]
        public string tagName;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す。
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public TagMeta FromJSON(string jsonString)
        {
            // Generic base parsing with this type as the target.
            return FromJSON<TagMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>回答者を分けるのタグメタLIST</returns>
        static public List<TagMeta> FromJSONToList(string jsonString)
        {
            // Only null and "" short-circuit; whitespace still goes to the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                // Returns a new empty list on each call, so a caller can add to it.
                return new List<TagMeta>();
            }
            else
            {
                // The generic parser's list result is returned as is.
                return FromJSON<List<TagMeta>>(jsonString);
            }
        }
    }
}
