using System;

namespace MelviNor.Client.MeetingController.EventArguments
{
    /// <summary>
    /// 結束問卷通知事件參數
    /// </summary>
    public class EndSurveyNotificationEventArgs
    {
        /// <summary>
        /// 結束問卷通知事件參數
        /// </summary>
        /// <param name="questionGuid">問題ID</param>
        public EndSurveyNotificationEventArgs(Guid questionGuid)
        {
            // Identifies the question whose survey ended. This type does not derive from
            // EventArgs.
            this.QuestionGuid = questionGuid;
        }

        /// <summary>
        /// 問題ID
        /// </summary>
        public Guid QuestionGuid { get; private set; }
    }
}
