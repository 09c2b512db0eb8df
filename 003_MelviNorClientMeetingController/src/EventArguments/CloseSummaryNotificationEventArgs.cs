using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// CloseSummaryNotificationEventArgs 關閉快速統計結果事件參數
    /// </summary>
    public class CloseSummaryNotificationEventArgs
    {
        /// <summary>
        /// CloseSummaryNotificationEventArgs 關閉快速統計結果事件
        /// </summary>
        /// <param name="questionGuid">問題ID</param>
        public CloseSummaryNotificationEventArgs(Guid questionGuid)
        {
            // Names the question whose quick-statistics result is closed. This type does not
            // derive from EventArgs.
            this.QuestionGuid = questionGuid;
        }

        /// <summary>
        /// 問題ID
        /// </summary>
        public Guid QuestionGuid { get; private set; }
    }
}
