/*
 * Request body listing the FCM tokens whose device registrations are to be removed, sent under the
 * "registrationId" key. It is built through the list constructor and has no parsing method.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace MelviNor.Client.RestApiClient.MetaData
{
    #region 複数デバイスの登録解除メタクラス

    /// <summary>
    /// 複数デバイスの登録解除メタクラス
    /// </summary>
    [DataContract]
    public class DeleteDevicesMeta : BaseMetaData
    {
        #region "フィールド"
        /// <summary>
        /// FCMトークンリスト
        /// </summary>
        [DataMember(Name = "registrationId", IsRequired = false)]
        public List<string> registrationId;
        #endregion

        #region "コンストラクタ"
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public DeleteDevicesMeta()
        {
        }
        /// <summary>
        /// フィールドをセットするためのコンストラクタ
        /// </summary>
        /// <param name="id">FCMトークンリスト</param>
        public DeleteDevicesMeta(List<string> id)
        {
            // Starts from an empty list so that a null argument leaves an empty list rather than
            // null.
            this.registrationId = new List<string>();
            if (id != null)
            {
                // The caller's list is stored by reference, so later changes to it show up in this
                // object.
                this.registrationId = id;
            }
        }
        #endregion
    }
    #endregion
}
