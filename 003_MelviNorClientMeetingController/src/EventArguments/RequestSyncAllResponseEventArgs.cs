/*
 * Reports the RequestSyncAllResult of a request to synchronise all participants. The result type
 * comes from the Data namespace, and the constructor fixes the value with no validation.
 */
using MelviNor.Client.MeetingController.Data;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 要求同步全員回應事件參數
    /// </summary>
    public class RequestSyncAllResponseEventArgs
    {
        #region Constructors

        /// <summary>
        /// 依據給的參數初始化
        /// </summary>
        /// <param name="result">操作結果</param>
        public RequestSyncAllResponseEventArgs(RequestSyncAllResult result)
        {
            Result = result;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 操作結果
        /// </summary>
        public RequestSyncAllResult Result { get; private set; }

        #endregion
    }
}
