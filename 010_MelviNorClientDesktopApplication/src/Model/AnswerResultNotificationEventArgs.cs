using System;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The outcome of answering a survey question and the message to show for it.
    /// </summary>
    public class AnswerResultNotificationEventArgs : EventArgs
    {
        public bool IsSuccess { get; set; }
        public string Message { get; set; }

        public AnswerResultNotificationEventArgs()
        {
        }

        public AnswerResultNotificationEventArgs(bool isSuccess, string message)
        {
            IsSuccess = isSuccess;
            Message = message;
        }
    }
}
