/*
 * Reports through one flag, set by the constructor, whether a presenter sync mode request
 * succeeded. The class does not derive from EventArgs and carries no other detail.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 報告者同步模式回應事件參數
    /// </summary>
    public class PresenterSyncModeResponseEventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="isSuccessful">是否成功</param>
        public PresenterSyncModeResponseEventArgs(bool isSuccessful)
        {
            IsSuccessful = isSuccessful;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 是否成功
        /// </summary>
        public bool IsSuccessful { get; private set; }

        #endregion
    }
}
