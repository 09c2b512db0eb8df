using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model.Agent;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Utilities;
using MeetingMode = MelviNor.Client.MeetingController.Data.MeetingMode;
using VideoScreenSizeType = ProtoBuf.Message.VideoScreenSizeType;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The state of the joined meeting that the other parts read: the meeting, its participants
    /// and files, the local participant and its mode, and the events raised to the view models.
    /// </summary>
    internal partial class MeetingModel
    {
        private readonly IAPIService apiService;
        private MeetingMode meetingMode;
        private bool useConferencingInMultipleJoin;
        private bool canShowParticipants;
        private ConferenceType conferenceType;
        private VideoScreenSizeType initialVideoScreenSize;
        private ControlToRecord controlToRecord;
        private MediaPlayState presenterPlayState;
        private TimeSpan presenterPosition;
        private Data.Chat chat = new Data.Chat();
        private readonly List<DesktopShareCaptured> DesktopShareImageFileList = new List<DesktopShareCaptured>();
        private readonly Dictionary<Window, WindowState> TODWindowsLastState = new Dictionary<Window, WindowState>();

        public MeetingModel(IRepository repository, VoiceControlModel voiceControlModel, INotePageItemsEditListener notePageItemsEditListener)
        {
            this.repository = repository;
            this.apiService = repository.ApiService;
            this.VoiceControlModel = voiceControlModel;
            // Voice events come back to this model through the VoiceEventListener methods below,
            // which only pass them on as events to the view.
            voiceControlModel.SetVoiceEventListener(this);
            this.notePageItemsEditListener = notePageItemsEditListener;
            this.Participants = new ObservableCollection<ParticipantBase>();
            this.Files = new InterObservable<FileBase>();
            this.AddingFiles = new InterObservable<FileBase>();
            this.SpecialContentsViewerModel = new SpecialContentsViewerModel();
            // Only captures of part of the screen raise ScreenCaptureSuccess; desktop captures are
            // filtered out in the handler.
            repository.ScreenCaptureModel.Captured += ScreenCaptureModel_Captured;
        }

        /// <summary>
        /// A part of a screen captured with the capture tool during the meeting; a whole screen is
        /// told by DesktopShareScreenShotNotification when it is uploaded.
        /// </summary>
        private void ScreenCaptureModel_Captured(object sender, ImageFileArgs e)
        {
            if (!e.IsDesktop)
            {
                EventHandlerHelper.RaiseEvent(ScreenCaptureSuccess, this);
            }
        }

        #region Meeting

        public IMeetingControllerClient MCClient { get; private set; }

        public ConfigModel ConfigModel => repository.ConfigModel;

        public VoiceControlModel VoiceControlModel { get; private set; }

        public SpecialContentsViewerModel SpecialContentsViewerModel { get; private set; }

        public Guid MeetingId
        {
            get { return meetingId; }
            private set { SetProperty(ref meetingId, value); }
        }

        public Guid? RoomID
        {
            get { return roomId; }
            set { SetProperty(ref roomId, value); }
        }

        public Appointment Appointment
        {
            get { return appointment; }
            private set { SetProperty(ref appointment, value); }
        }

        public string SharedAccessCode
        {
            get { return sharedAccessCode; }
            private set { SetProperty(ref sharedAccessCode, value); }
        }

        /// <summary>
        /// The toolbar shows only in a started meeting, so CanShowToolbar changes with it; once
        /// started, IsMeetingStarted tells a rejoin that the meeting had begun.
        /// </summary>
        public MeetingStatusType MeetingStatus
        {
            get { return meetingStatus; }
            set
            {
                // SetProperty returns true only on a real change, so CanShowToolbar is re-notified
                // only when the status differs from the one it replaces.
                if (SetProperty(ref meetingStatus, value))
                {
                    OnPropertyChanged(nameof(CanShowToolbar));
                }

                // IsMeetingStarted is set on every assignment of Started, even a repeated one, and
                // nothing here sets it back to false.
                if (value == MeetingStatusType.Started)
                {
                    IsMeetingStarted = true;
                }
            }
        }

        public MeetingMode MeetingMode
        {
            get { return meetingMode; }
            private set { SetProperty(ref meetingMode, value); }
        }

        public bool CollabMode
        {
            get { return collabMode; }
            private set
            {
                // Edit rights depend on the collaboration mode as well as on the participant mode,
                // so both raise PageEditRightsChanged when they change.
                if (SetProperty(ref collabMode, value))
                {
                    EventHandlerHelper.RaiseEvent(PageEditRightsChanged, this);
                }
            }
        }

        public ConferenceType ConferenceType
        {
            get { return conferenceType; }
            private set { SetProperty(ref conferenceType, value); }
        }

        /// <summary>
        /// Returns the same value as ConferenceType; the two names differ only in case.
        /// </summary>
        public ConferenceType Conferencetype => ConferenceType;

        public bool EnableVideoRecord
        {
            get { return _enableVideoRecord; }
            private set { SetProperty(ref _enableVideoRecord, value); }
        }

        /// <summary>
        /// Returns the same value as EnableVideoRecord.
        /// </summary>
        public bool IsEnableVideoRecord => EnableVideoRecord;

        public bool EnableConnectTVConference
        {
            get { return _enableConnectTVConference; }
            private set { SetProperty(ref _enableConnectTVConference, value); }
        }

        public bool IsRecording
        {
            get { return _IsRecording; }
            set { SetProperty(ref _IsRecording, value); }
        }

        public string RecordingProfile
        {
            get { return _RecordingProfile; }
            private set { SetProperty(ref _RecordingProfile, value); }
        }

        public Guid? MultipleJoinClientID
        {
            get { return _MultipleJoinClientID; }
            private set { SetProperty(ref _MultipleJoinClientID, value); }
        }

        public bool UseConferencingInMultipleJoin
        {
            get { return useConferencingInMultipleJoin; }
            private set { SetProperty(ref useConferencingInMultipleJoin, value); }
        }

        public Guid OldClientID
        {
            get { return _OldClientID; }
            // Set without SetProperty, so no PropertyChanged is raised for a new value.
            private set { _OldClientID = value; }
        }

        public bool IsLeavingMeeting { get; private set; }

        #endregion

        #region Participants

        public ObservableCollection<ParticipantBase> Participants { get; private set; }

        /// <summary>
        /// Returns the same collection instance as Participants.
        /// </summary>
        public ObservableCollection<ParticipantBase> ParticipantList => Participants;

        public ParticipantBase Self
        {
            get { return self; }
            private set { SetProperty(ref self, value); }
        }

        public ParticipantBase SelfParticipant
        {
            get { return Self; }
            // Goes through the private setter of Self, so it raises the same change notification
            // for Self.
            set { Self = value; }
        }

        /// <summary>
        /// False while Self is null, for example before the local participant is known.
        /// </summary>
        public bool IsFacilitator => Self != null && Self.IsFacilitator;

        public bool IsFacilitatorRole => IsFacilitator;

        /// <summary>
        /// Recomputed only in FireParticipantsChanged, so it can lag behind changes made to the
        /// collection elsewhere.
        /// </summary>
        public int IsPresentCount
        {
            get { return isPresentCount; }
            private set { SetProperty(ref isPresentCount, value); }
        }

        public bool CanShowParticipants
        {
            get { return canShowParticipants; }
            private set { SetProperty(ref canShowParticipants, value); }
        }

        public ParticipantMode ParticipantMode
        {
            get { return participantMode; }
            private set
            {
                // The two updates and PageEditRightsChanged run only when SetProperty reports a
                // change of mode.
                if (SetProperty(ref participantMode, value))
                {
                    SetIsStretchViewbox();
                    SetFileOperationModelMode();
                    // Raised last, after the viewbox and file operation settings have followed the
                    // new mode.
                    EventHandlerHelper.RaiseEvent(PageEditRightsChanged, this);
                }
            }
        }

        /// <summary>
        /// The conference every participant of the meeting dials: the meeting's own id.
        /// </summary>
        public Guid TargetID => MeetingId;

        /// <summary>
        /// False while no mode is set yet.
        /// </summary>
        public bool CanMuteAll => ParticipantMode != null && ParticipantMode.CanMuteAll;

        /// <summary>
        /// Also true for a standby presenter, which uses PresenterLocalMode without IsActivated.
        /// </summary>
        public bool PresenterMode => ParticipantMode is PresenterLocalMode;

        #endregion

        #region Files

        public InterObservable<FileBase> Files { get; private set; }

        public InterObservable<FileBase> AddingFiles { get; private set; }

        #endregion

        #region Conference

        /// <summary>
        /// Goes false as soon as IsLeavingMeeting is set, and stays false from then on.
        /// </summary>
        public bool ShowDialogManager => !IsLeavingMeeting;

        /// <summary>
        /// ParticipantMode must be set before this is read; it is dereferenced without a null
        /// check.
        /// </summary>
        public bool CanStartAppShare => ParticipantMode.CanNavigate && MeetingStatus == MeetingStatusType.Started;

        public Size VideoConferenceWindowSize { get; set; }

        public Size VideoConferenceWindowMinSize { get; set; }

        /// <summary>
        /// Receivers get the toolbar only in collaboration mode.
        /// </summary>
        public bool CanReceiverDisplayToolbar => CollabMode;

        public uint? HLSWV2ProcessID { get; set; }

        #endregion

        #region Events

        public event EventHandler Disconnected;
        public event EventHandler JoinMeetingEvent;
        public event EventHandler StartedMeetingNotification;
        public event EventHandler StartReconnectNotification;
        public event EventHandler<string> MessageNotification;
        public event EventHandler<string> AlertMessageNotification;
        public event EventHandler<ParticipantBase> TalkingNotification;
        public event EventHandler<ParticipantBase> MeetingConcurrentConnectionLimitExceededNotification;
        public event EventHandler<ParticipantBase> TenantConcurrentConnectionLimitNotification;
        public event EventHandler<TimeSpan> WarningBeforeMeetingTimeLimitNotification;
        public event EventHandler<GuestJoinRequestNotificationEventArgs> GuestJoinRequestNotification;
        public event EventHandler<Guid> GuestJoinRequestCancelledNotification;
        public event EventHandler<MultipleJoinParticipantArgs> RaiseHandNotification;
        public event EventHandler<MultipleJoinParticipantArgs> CancelRaiseHandNotification;
        public event EventHandler<MultipleJoinParticipantArgs> PresenterChangedNotification;
        public event EventHandler<MultipleJoinParticipantArgs> FinishRaiseHandPresentingNotification;
        public event EventHandler<ChangeMeetingModeNotificationEventArgs> ChangeMeetingModeNotificationReceived;
        public event EventHandler<bool> CollaborateNotificationReceived;
        public event EventHandler<ProtoBuf.Message.VideoControlMode> VideoControlModeChangedNotification;
        public event EventHandler<SetVideoChannelNotificationEventArgs> SetVideoChannelNotification;
        public event EventHandler<SetMicrophoneMuteNotificationEventArgs> SetMicrophoneMuteNotification;
        public event EventHandler<SettingFailedNotificationEventArgs> SettingFailedNotification;
        public event EventHandler<NotConnectedDeviceType> NotConnectedDeviceNotification;
        public event EventHandler<bool> MuteAllNotification;
        public event EventHandler MuteAllConfirmNotification;
        public event EventHandler CloseMuteAllConfirmNotification;
        public event EventHandler SetProfilePictureFailedNotification;
        public event EventHandler<PhotoShootOperationResultFailed> PhotoShootFailedNotification;
        public event EventHandler<Guid> PhotoShootSuccessNotification;
        public event EventHandler<Guid> ShowPhotoShootFileEvent;
        public event EventHandler ClosePhotoShootEvent;
        public event EventHandler RequestPhotoshootResponseSuccessNotification;
        public event EventHandler ScreenCaptureSuccess;
        public event EventHandler MediaFileUpdateNotification;
        public event EventHandler<bool> RemovingFileNotification;
        public event EventHandler<bool> AddWhiteboardNotification;
        public event EventHandler RequestUpdateFreezePane;
        public event EventHandler<AnswerResultNotificationEventArgs> AnswerResultNotification;
        public event EventHandler<StartSurveyResponseEventArgs> StartSurveyErrorResponseNotification;
        public event EventHandler<EndSurveyResponseEventArgs> EndSurveyErrorResponseNotification;
        public event EventHandler<ShowSummaryResponseEventArgs> ShowSummaryErrorResponseNotification;
        public event EventHandler<CloseSummaryResponseEventArgs> CloseSummaryErrorResponseNotification;
        public event EventHandler<string> MaxSelectableOptionReachedNotification;

        #endregion

        #region Notifications to the view

        public void FireNotificationMessage(string message)
        {
            EventHandlerHelper.RaiseEvent(MessageNotification, this, message);
        }

        public void FireAlertNotificationMessage(string message)
        {
            EventHandlerHelper.RaiseEvent(AlertMessageNotification, this, message);
        }

        public void AddWhiteboardNotificationRaiseEvent(bool isAdded)
        {
            EventHandlerHelper.RaiseEvent(AddWhiteboardNotification, this, isAdded);
        }

        private void FireParticipantsChanged()
        {
            // Counts only participants marked present: 5 participants of whom 3 are present give
            // 3.
            IsPresentCount = Participants.Count(p => p.IsPresent);
            // The collection instance does not change, so this notification tells bindings that
            // derive values from its items to re-read them.
            OnPropertyChanged(nameof(Participants));
        }

        #endregion

        #region VoiceEventListener

        public void NoConnectedDeviceNotification(NotConnectedDeviceType deviceType)
        {
            EventHandlerHelper.RaiseEvent(NotConnectedDeviceNotification, this, deviceType);
        }

        public void ShowMuteAllConfirmNotification()
        {
            EventHandlerHelper.RaiseEvent(MuteAllConfirmNotification, this);
        }

        public void ExcuteCloseMuteAllConfirmNotification()
        {
            EventHandlerHelper.RaiseEvent(CloseMuteAllConfirmNotification, this);
        }

        /// <summary>
        /// Tells the view that everyone's microphone was muted.
        /// </summary>
        public void ShowMuteAllNotification()
        {
            // Always passes true; no caller shown here raises the unmuted case.
            EventHandlerHelper.RaiseEvent(MuteAllNotification, this, true);
        }

        public void ShowSetProfilePictureFailedNotification()
        {
            EventHandlerHelper.RaiseEvent(SetProfilePictureFailedNotification, this);
        }

        #endregion
    }
}
