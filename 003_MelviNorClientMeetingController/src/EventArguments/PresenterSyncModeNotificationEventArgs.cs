/*
 * Carries the unsigned presenter priority value from a presenter sync mode notification. The
 * constructor stores it as given. Because it is a uint it can never be negative, and the private
 * setter keeps it fixed.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 報告者同步模式通知事件參數
    /// </summary>
    public class PresenterSyncModeNotificationEventArgs
    {
        #region Constructors

        /// <summary>
        /// 報告者具備報告權限
        /// </summary>
        /// <param name="presenterPriority"></param>
        public PresenterSyncModeNotificationEventArgs(uint presenterPriority)
        {
            PresenterPriority = presenterPriority;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 報告者具備報告權限
        /// </summary>
        public uint PresenterPriority { get; private set; }

        #endregion
    }
}
