/*
 * Pairs a font name with the URI of its font file, under the keys "font" and "fontFileUrl";
 * instances come from either constructor or from parsed JSON.
 */
using System.Runtime.Serialization;
using MelviNor.Utilities.JsonHelper;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// フォント情報メタデータ クラス
    /// </summary>
    [DataContract]
    public class FontInfoMeta : BaseMetaData
    {
        /// <summary>フォント名</summary>
        [DataMember(Name = "font")]
        public string font;

        /// <summary>フォントファイルURI</summary>
        [DataMember(Name = "fontFileUrl")]
        public string fontFileUrl;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public FontInfoMeta()
        {
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="font">フォント名</param>
        /// <param name="fontFileUrl">フォントファイルURI</param>
        public FontInfoMeta(string font, string fontFileUrl)
        {
            // The this. prefix is needed because the parameters share the field names font and
            // fontFileUrl; without it each parameter would be assigned to itself.
            this.font = font;
            this.fontFileUrl = fontFileUrl;
        }

        /// <summary>
        /// JSON文字列からフォント情報メタデータに作成
        /// </summary>
        /// <param name="jsonString">JSON文字列</param>
        /// <returns>フォント情報メタデータ</returns>
        public static new FontInfoMeta FromJSON(string jsonString)
        {
            // Returns the base generic parser's result typed as FontInfoMeta; null or empty input
            // is not intercepted here.
            return FromJSON<FontInfoMeta>(jsonString);
        }
    }
}
