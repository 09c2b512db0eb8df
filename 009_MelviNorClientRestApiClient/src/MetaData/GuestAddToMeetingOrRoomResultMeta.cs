/*
 * Holds the two join URLs returned after a guest is added to a meeting or room, one for the native
 * app and one for a browser. Both are marked required in the JSON contract, and the object is
 * built from text with FromJSON.
 */
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// 会議やルームにゲストを参加させた結果のメタクラス
    /// </summary>
    [DataContract]
    public class GuestAddToMeetingOrRoomResultMeta : BaseMetaData
    {
        /// <summary>
        /// ゲスト参加用URL（ネイティブ）
        /// </summary>
        [DataMember(Name = "nativeUrl", IsRequired = true)]
        public string NativeUrl;

        /// <summary>
        /// ゲスト参加用URL（ブラウザ）
        /// </summary>
        [DataMember(Name = "browserUrl", IsRequired = true)]
        public string BrowserUrl;

        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public GuestAddToMeetingOrRoomResultMeta FromJSON(string jsonString)
        {
            // Delegates to the generic base parser with this type as the target.
            return FromJSON<GuestAddToMeetingOrRoomResultMeta>(jsonString);
        }
    }
}
