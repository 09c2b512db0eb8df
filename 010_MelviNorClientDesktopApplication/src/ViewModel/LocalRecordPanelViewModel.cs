using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The local recording state of the joined meeting as the conference panel shows it: whether
    /// this user records, and whether anyone does. It follows the meeting's local record
    /// controller.
    /// </summary>
    class LocalRecordPanelViewModel : ModelBase
    {
        private readonly ILocalRecordController localRecordController;

        public LocalRecordPanelViewModel(ILocalRecordController localRecordController, Appointment appointment)
        {
            this.localRecordController = localRecordController;
            Appointment = appointment;
            localRecordController.LocalRecordStatusNotificationReceived += LocalRecordController_LocalRecordStatusNotificationReceived;
        }

        /// <summary>
        /// The meeting being recorded.
        /// </summary>
        public Appointment Appointment { get; private set; }

        /// <summary>
        /// This user records the meeting.
        /// </summary>
        public bool IsUserRecording
        {
            get { return localRecordController.IsUserLocalRecording; }
        }

        /// <summary>
        /// Someone in the meeting records it.
        /// </summary>
        public bool IsRecording
        {
            get { return localRecordController.IsLocalRecording; }
        }

        /// <summary>
        /// After a reconnect the meeting's record status was read again: the panel shows it.
        /// </summary>
        public void OnReConnectedToMeeting()
        {
            OnPropertyChanged("IsRecording");
            OnPropertyChanged("IsUserRecording");
        }

        private void LocalRecordController_LocalRecordStatusNotificationReceived(object sender, LocalRecordStatusNotificationEventArgs e)
        {
            OnPropertyChanged("IsRecording");
        }

        protected override void OnDispose()
        {
            localRecordController.LocalRecordStatusNotificationReceived -= LocalRecordController_LocalRecordStatusNotificationReceived;
            base.OnDispose();
        }
    }
}
