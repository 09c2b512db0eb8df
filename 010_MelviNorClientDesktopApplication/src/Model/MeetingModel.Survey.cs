using System;
using System.Threading.Tasks;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.Utilities;
using MelviNor.Client.VoicemeetingManaged;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Surveys of the meeting (requests and notifications keyed by question id), and the local
    /// recording messages and the WebView2 player's audio in a local recording.
    /// </summary>
    internal partial class MeetingModel
    {
        #region ISurveyClientController

        public event EventHandler<Guid> StartSurveyNotification;
        public event EventHandler<Guid> EndSurveyNotification;
        public event EventHandler<Guid> ShowSummaryNotification;
        public event EventHandler<Guid> CloseSummaryNotification;

        /// <summary>
        /// A room id, when set, wins over the meeting id. IsFromRoom follows the same test.
        /// </summary>
        public string MeetingOrRoomID => RoomID.HasValue ? RoomID.ToString() : MeetingId.ToString();

        public bool IsFromRoom => RoomID.HasValue;

        /// <summary>
        /// A room with a meeting going on is open.
        /// </summary>
        public bool IsClosedRoom => false;

        /// <summary>
        /// The controller's task is returned unawaited, so its result and any failure reach the
        /// caller directly.
        /// </summary>
        public Task<StartSurveyResponseEventArgs> StartSurveyRequestAsync(Guid questionId)
        {
            return MCClient.StartSurveyRequestAsync(questionId);
        }

        public Task<EndSurveyResponseEventArgs> EndSurveyRequestAsync(Guid questionId)
        {
            return MCClient.EndSurveyRequestAsync(questionId);
        }

        public Task<ShowSummaryResponseEventArgs> ShowSummaryRequestAsync(Guid questionId)
        {
            return MCClient.ShowSummaryRequestAsync(questionId);
        }

        public Task<CloseSummaryResponseEventArgs> CloseSummaryRequestAsync(Guid questionId)
        {
            return MCClient.CloseSummaryRequestAsync(questionId);
        }

        /// <summary>
        /// These Raise methods fire on the caller's own thread, unlike the four survey
        /// notifications, which are moved to the dispatcher.
        /// </summary>
        public void RaiseAnswerNotification(AnswerResultNotificationEventArgs args)
        {
            EventHandlerHelper.RaiseEvent(AnswerResultNotification, this, args);
        }

        public void RaiseStartSurveyErrorResponseNotification(StartSurveyResponseEventArgs args)
        {
            EventHandlerHelper.RaiseEvent(StartSurveyErrorResponseNotification, this, args);
        }

        public void RaiseEndSurveyErrorResponseNotification(EndSurveyResponseEventArgs args)
        {
            EventHandlerHelper.RaiseEvent(EndSurveyErrorResponseNotification, this, args);
        }

        public void RaiseShowSummaryErrorResponseNotification(ShowSummaryResponseEventArgs args)
        {
            EventHandlerHelper.RaiseEvent(ShowSummaryErrorResponseNotification, this, args);
        }

        public void RaiseCloseSummaryErrorResponseNotification(CloseSummaryResponseEventArgs args)
        {
            EventHandlerHelper.RaiseEvent(CloseSummaryErrorResponseNotification, this, args);
        }

        public void RaiseMaxSelectableOptionReachedNotification(string msg)
        {
            EventHandlerHelper.RaiseEvent(MaxSelectableOptionReachedNotification, this, msg);
        }

        private void Mc_StartSurveyNotificationReceived(object sender, StartSurveyNotificationEventArgs e)
        {
            RaiseOnDispatcher(StartSurveyNotification, e.QuestionGuid);
        }

        private void Mc_EndSurveyNotificationReceived(object sender, EndSurveyNotificationEventArgs e)
        {
            RaiseOnDispatcher(EndSurveyNotification, e.QuestionGuid);
        }

        private void Mc_ShowSummaryNotificationReceived(object sender, ShowSummaryNotificationEventArgs e)
        {
            RaiseOnDispatcher(ShowSummaryNotification, e.QuestionGuid);
        }

        private void Mc_CloseSummaryNotificationReceived(object sender, CloseSummaryNotificationEventArgs e)
        {
            RaiseOnDispatcher(CloseSummaryNotification, e.QuestionGuid);
        }

        private void RaiseOnDispatcher(EventHandler<Guid> handler, Guid questionId)
        {
            // Handlers run on the WPF UI thread whatever thread the controller raised on.
            // BeginInvoke queues the call and returns at once, so the controller's thread is not
            // held while the UI reacts.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(handler, this, questionId);
            }));
        }

        #endregion

        #region ILocalRecordController, IWV2AudioRecordingController

        /// <summary>
        /// A stop because of a lost connection, an error, or a plain notice, each shown as its
        /// own notification.
        /// </summary>
        public void ShowLocalRecordMessageNotification(bool isDisconnected = false, string errorMessage = null, string notifyMessage = null)
        {
            // The three checks are independent, so one call may raise a stop, an error and a
            // notice together. A null or empty message raises nothing.
            if (isDisconnected)
            {
                EventHandlerHelper.RaiseEvent(LocalRecordStoppedNotification, this);
            }

            if (!string.IsNullOrEmpty(errorMessage))
            {
                EventHandlerHelper.RaiseEvent(LocalRecordErrorNotification, this, errorMessage);
            }

            if (!string.IsNullOrEmpty(notifyMessage))
            {
                FireNotificationMessage(notifyMessage);
            }
        }

        /// <summary>
        /// The media player's WebView2 process plays its own audio; it is captured into the local
        /// recording.
        /// </summary>
        public void StartWV2AudioRecording()
        {
            // Without a known process id this does nothing, while the stop below is always passed
            // on, so a stop without a start still calls into the capture.
            if (HLSWV2ProcessID.HasValue)
            {
                VoiceMeeting.GetInstance(App.logger).StartAppAudioCaptureForRecording(HLSWV2ProcessID.Value);
            }
        }

        public void StopWV2AudioRecording()
        {
            VoiceMeeting.GetInstance(App.logger).StopAppAudioCaptureForRecording();
        }

        #endregion
    }
}
