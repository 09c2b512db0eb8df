/*
 * Reports for each device whether it was deleted, as a device ID with a deleted flag. It is read
 * from JSON one object at a time with FromJSON or as an array with FromJSONToList, and it can be
 * duplicated with the copy constructor.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// デバイスの削除情報
    /// </summary>
    [DataContract]
    public class SSPDeviceDeleteResponseMeta : BaseMetaData
    {
        /// <summary>
        /// デバイスID
        /// </summary>
        [DataMember(Name = "deviceId", IsRequired = false)]
        public string deviceId;

        /// <summary>
        /// 削除済みか
        /// </summary>
        [DataMember(Name = "deleted", IsRequired = false)]
        public bool deleted;


        /// <summary>
        /// コンストラクタ
        /// </summary>
        public SSPDeviceDeleteResponseMeta()
        {
        }


        /// <summary>
        /// JSONからオブジェクトを生成
        /// パーサーエラー時はnullを返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>オブジェクト</returns>
        static public SSPDeviceDeleteResponseMeta FromJSON(string jsonString)
        {
            // Generic base parsing with this type as the target.
            return FromJSON<SSPDeviceDeleteResponseMeta>(jsonString);
        }

        /// <summary>
        /// JSONからListを生成
        /// パーサーエラー時は空で返す
        /// </summary>
        /// <param name="jsonString">JSON</param>
        /// <returns>デバイス削除情報メタLIST</returns>
        static public List<SSPDeviceDeleteResponseMeta> FromJSONToList(string jsonString)
        {
            // Null and "" return early; any other text, even blanks, is handed to the parser.
            if (string.IsNullOrEmpty(jsonString))
            {
                // A new empty list is returned on each call.
                return new List<SSPDeviceDeleteResponseMeta>();
            }
            else
            {
                // The list comes straight from the generic parser, unchanged.
                return FromJSON<List<SSPDeviceDeleteResponseMeta>>(jsonString);
            }
        }

        /// <summary>
        /// ディープコピーコンストラクタ
        /// </summary>
        /// <param name="ssdDeviceDeleteResponseMeta">デバイス削除情報メタ</param>
        public SSPDeviceDeleteResponseMeta(SSPDeviceDeleteResponseMeta ssdDeviceDeleteResponseMeta)
        {
            // A null source throws NullReferenceException here.
            this.deviceId = ssdDeviceDeleteResponseMeta.deviceId;
            // The deleted value is a bool, so the copy holds its own value and does not change
            // with the source later.
            this.deleted = ssdDeviceDeleteResponseMeta.deleted;
        }
    }
}
