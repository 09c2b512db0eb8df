using System;
using System.Collections.ObjectModel;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using ProtoBuf.Message;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Voice and video conference state and prompts for the UI.
    /// </summary>
    public interface VoiceEventListener
    {
        void NoConnectedDeviceNotification(NotConnectedDeviceType deviceType);

        /// <summary>
        /// Member casing Conferencetype is as used elsewhere.
        /// </summary>
        ConferenceType Conferencetype { get; }
        bool ShowDialogManager { get; }
        /// <summary>
        /// Id of the conference target.
        /// </summary>
        Guid TargetID { get; }
        bool PresenterMode { get; }
        bool CanStartAppShare { get; }
        /// <summary>
        /// This participant may mute everyone (the facilitator).
        /// </summary>
        bool CanMuteAll { get; }
        void ShowMuteAllConfirmNotification();
        /// <summary>
        /// Method spelling Excute is as used elsewhere.
        /// </summary>
        void ExcuteCloseMuteAllConfirmNotification();
        void ShowMuteAllNotification();
        /// <summary>
        /// Settable; the local participant may be swapped.
        /// </summary>
        ParticipantBase SelfParticipant { get; set; }

        /// <summary>
        /// Observable, so the UI follows joins and leaves.
        /// </summary>
        ObservableCollection<ParticipantBase> ParticipantList { get; }

        /// <summary>
        /// Settable recording flag.
        /// </summary>
        bool IsRecording { get; set; }

        /// <summary>
        /// This returns the expected Width and Height of the meeting view / air window
        /// </summary>
        Size VideoConferenceWindowSize { get; set; }

        /// <summary>
        /// This returns the minimum Width and Height required by the meeting view / air window
        /// </summary>
        Size VideoConferenceWindowMinSize { get; set; }

        /// <summary>
        /// Denotes whether the meeting screen is enabled for input control
        /// </summary>
        bool IsMeetingScreenControlEnable { get; }

        /// <summary>
        /// Video size to use when the panel first opens.
        /// </summary>
        VideoScreenSizeType InitialVideoScreenSize { get; set; }
        /// <summary>
        /// Whether receivers may show the toolbar.
        /// </summary>
        bool CanReceiverDisplayToolbar { get; }
        bool IsEnableVideoRecord { get; }
        /// <summary>
        /// Leaving state, also found on ILocalRecordController.
        /// </summary>
        bool IsLeavingMeeting { get; }
        /// <summary>
        /// Prompt for a failed profile picture update.
        /// </summary>
        void ShowSetProfilePictureFailedNotification();
    }
}
