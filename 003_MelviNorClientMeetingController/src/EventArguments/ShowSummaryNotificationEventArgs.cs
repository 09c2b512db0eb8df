using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// ShowSummaryNotificationEventArgs 顯示快速統計結果事件參數
    /// </summary>
    public class ShowSummaryNotificationEventArgs
    {
        /// <summary>
        /// ShowSummaryNotificationEventArgs 顯示快速統計結果事件
        /// </summary>
        /// <param name="questionGuid">問題ID</param>
        public ShowSummaryNotificationEventArgs(Guid questionGuid)
        {
            // Names the question whose quick-statistics result is shown. This type does not derive
            // from EventArgs.
            this.QuestionGuid = questionGuid;
        }

        /// <summary>
        /// 問題ID
        /// </summary>
        public Guid QuestionGuid { get; private set; }
    }
}
