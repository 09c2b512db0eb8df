using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 開始問卷通知事件參數
    /// </summary>
    public class StartSurveyNotificationEventArgs
    {
        /// <summary>
        /// 開始問卷通知事件參數
        /// </summary>
        /// <param name="questionGuid">問題ID</param>
        public StartSurveyNotificationEventArgs(Guid questionGuid)
        {
            // Names the question whose survey started. This type does not derive from EventArgs.
            this.QuestionGuid = questionGuid;
        }

        /// <summary>
        /// 問題ID
        /// </summary>
        public Guid QuestionGuid { get; private set; }
    }
}
