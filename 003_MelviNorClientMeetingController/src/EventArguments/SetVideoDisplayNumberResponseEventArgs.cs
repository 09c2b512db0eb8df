/*
 * Reports through one flag whether setting the number of displayed videos succeeded. The
 * constructor sets the flag, and nothing else in the class can change it.
 */
namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 設定視訊下載顯示數量回應事件參數
    /// </summary>
    public class SetVideoDisplayNumberResponseEventArgs
    {
        #region Constructors

        /// <summary>
        /// 依傳入參數初始化
        /// </summary>
        /// <param name="isSuccessful">是否成功</param>
        public SetVideoDisplayNumberResponseEventArgs(bool isSuccessful)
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
