/*
 * Request body naming the devices to delete in one batch, sent under the required "deviceIds" key.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    /// <summary>
    /// SSP用デバイス一括削除リストのメタデータのクラス
    /// </summary>
    [DataContract]
    public class SSPDeviceDeleteListMeta : BaseMetaData
    {
        /// <summary>
        /// デバイスIDリスト
        /// </summary>
        [DataMember(Name = "deviceIds", IsRequired = true)]
        public List<string> deviceIds;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="deviceIds">デバイスIDリスト</param>
        public SSPDeviceDeleteListMeta(List<string> deviceIds)
        {
            // An empty list is used when null is passed, so the field is never null after this
            // constructor.
            this.deviceIds = new List<string>();
            if (deviceIds != null)
            {
                // The caller's list itself is kept, not a copy.
                this.deviceIds = deviceIds;
            }
        }
    }
}
