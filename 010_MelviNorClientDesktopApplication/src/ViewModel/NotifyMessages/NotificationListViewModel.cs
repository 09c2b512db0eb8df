/*
 * Turns meeting, voice and device events into on-screen notices. Each handler picks a message,
 * icon and background, builds a notification view model, and queues work on the UI dispatcher.
 * That work wraps the view model in a notification window and adds it to one of the App's
 * notification hosts. Notices tied to a participant go into NotificationsParticipant, talking
 * notices into a dictionary keyed by participant id, and chat notices into their own list, so
 * later events can find, update or close them. Several other notices sit in single fields, and a
 * repeat closes or reuses the earlier one instead of stacking a second. The constructor hooks the
 * model events, and OnDispose unhooks them before closing the tracked notices.
 */
using System;
using System.Linq;
using System.Timers;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using Strings = MelviNor.Client.Desktop.Application.Resources.Strings;
using MelviNor.Client.MultimediaDeviceControl;
using MeetingModel = MelviNor.Client.Desktop.Application.Model.MeetingModel;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Utilities.Linq;
using MelviNor.Client.Desktop.Application.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    using Application = System.Windows.Application;

    /// <summary>
    /// Teardown happens in the OnDispose override. Until it runs, the meeting model, the voice
    /// model and the device control instance each hold delegates that point at this object, so they
    /// keep it alive and keep calling its handlers.
    /// </summary>
    class NotificationListViewModel : ModelBase
    {
        /// <summary>
        /// The meeting model is both the main event source and the target of the requests this
        /// class sends back, such as approving or cancelling a raised hand, mute and camera
        /// requests, and opening chat.
        /// </summary>
        public MeetingModel MeetingModel { get; private set; }

        /// <summary>
        /// Holds the instance returned by DeviceControl.GetInstance in the constructor, so that
        /// OnDispose detaches from that same instance.
        /// </summary>
        private DeviceControl deviceControl;

        private VoiceControlModel voiceControlModel;

        private DeviceStateNotifyMessageViewModel NotificationMuteAll;

        /// <summary>
        /// Created on the first profile-picture failure and then reused for later failures.
        /// </summary>
        private DeviceStateNotifyMessageViewModel profilePictureFailedNotification;

        /// <summary>
        /// The last meeting-mode notice shown. A new mode change closes it before replacing it.
        /// </summary>
        private NotifyMessageViewModel changeMeetingModeNotification;

        /// <summary>
        /// Creates the sync notice on first read and returns the same instance afterwards, so every
        /// sync event reshows one view model. The value 15 is passed as the format argument of the
        /// sync message.
        /// </summary>
        private NotifyMessageViewModel SyncAllNotification
        {
            get { return syncAllNotification = syncAllNotification ?? new NotifyMessageViewModel(string.Format(Strings.InformationMessage_SyncAll, 15)) { AutoClose = true }; }
        }
        /// <summary>
        /// The sync handler reads this backing field directly to decide whether there is anything
        /// to close; reading the property instead would create an instance just to close it.
        /// </summary>
        private NotifyMessageViewModel syncAllNotification;

        /// <summary>
        /// The last microphone mute or unmute notice. The next microphone state change closes it
        /// and stores its replacement.
        /// </summary>
        private DeviceStateNotifyMessageViewModel systemMicMuteStatusNotifyMessageViewModel;

        /// <summary>
        /// The last speaker mute or unmute notice. The next speaker state change closes it and
        /// stores its replacement.
        /// </summary>
        private DeviceStateNotifyMessageViewModel systemSpeakerMuteStatusNotifyMessageViewModel;

        /// <summary>
        /// Shared by local photo shoot success and remote desktop capture success, so a success
        /// notice of either kind replaces the other. ClearPhotoshootSuccessNotify is the only place
        /// that closes it, detaches it and sets it to null.
        /// </summary>
        private PhotoshootSuccessNotifyMessageViewModel photoshootSuccessNotifyMessageViewModel;

        /// <summary>
        /// The mute-all confirmation on screen, if any. While it is set, its Yes event is wired to
        /// muteAllConfirmNotification_YesInvokeEvent.
        /// </summary>
        private MuteAllConfirmNotifyMessageViewModel muteAllConfirmNotification;

        private readonly object notificationLock = new object();
        /// <summary>
        /// Pairs a participant id with the notice shown for it: raise hand, guest join, presenter
        /// changed, connection limit, or the time-limit warning keyed to the local participant.
        /// Entries are added and removed inside queued dispatcher work. The lookups compare ids as
        /// text.
        /// </summary>
        private ObservableCollection<ShownNotificationList> NotificationsParticipant = new ObservableCollection<ShownNotificationList>();

        /// <summary>
        /// At most one talking notice per participant id. A new talking event closes and removes
        /// the old entry before the new one is stored.
        /// </summary>
        private Dictionary<Guid, NotifyMessageViewModel> NotificationsTalkingParticipant = new Dictionary<Guid, NotifyMessageViewModel>();

        /// <summary>
        /// Chat-received notices. Each new chat message clears this list first, so normally at most
        /// one entry is on screen.
        /// </summary>
        private ObservableCollection<ShownNotificationList> NotificationChatMessageReceived = new ObservableCollection<ShownNotificationList>();

        /// <summary>
        /// The current device recommendation notice. Notification_OkInvokeEvent reads DeviceName
        /// from this field rather than from the event sender.
        /// </summary>
        private RecommendationDeviceNotifyMessageViewModel Notification;

        /// <summary>
        /// Every handler hooked here has a matching removal in OnDispose. Adding a subscription
        /// here therefore means adding its removal there too, or the model keeps this instance
        /// reachable after disposal.
        /// </summary>
        public NotificationListViewModel(MeetingModel meetingModel, VoiceControlModel voiceControlModel)
        {
            MeetingModel = meetingModel;
            this.voiceControlModel = voiceControlModel;
            this.voiceControlModel.OverVideoMaxCountEvent += voiceControlModel_OverVideoMaxCountEvent;
            this.voiceControlModel.DeviceNotOptimisationNotification += voiceControlModel_DeviceNotOptimisationNotification;
            voiceControlModel.LinphoneErrorMessageNotification += VoiceControlModel_LinphoneErrorMessageNotification;
            voiceControlModel.MaterSpeakerMuted += voiceControlModel_MaterSpeakerMuted;
            voiceControlModel.CurrentMicDeviceMuted += voiceControlModel_CurrentMicDeviceMuted;
            MeetingModel.StartedMeetingNotification += MeetingModel_StartedMeetingNotification;
            MeetingModel.GuestJoinRequestNotification += MeetingModel_GuestJoinRequestNotification;
            MeetingModel.GuestJoinRequestCancelledNotification += MeetingModel_GuestJoinRequestCancelledNotification;
            MeetingModel.RaiseHandNotification += MeetingModel_RaiseHandNotification;
            MeetingModel.CancelRaiseHandNotification += MeetingModel_CancelRaiseHandNotification;
            MeetingModel.PresenterChangedNotification += MeetingModel_PresenterChangedNotification;
            MeetingModel.TalkingNotification += MeetingModel_VoiceMeetingTalkingNotification;
            MeetingModel.FinishRaiseHandPresentingNotification += MeetingModel_FinishRaiseHandPresentingNotification;
            MeetingModel.MuteAllNotification += MeetingModel_MuteAllNotification;
            MeetingModel.MuteAllConfirmNotification += MeetingModel_MuteAllConfirmNotification;
            MeetingModel.CloseMuteAllConfirmNotification += MeetingModel_CloseMuteAllConfirmNotification;
            MeetingModel.NotConnectedDeviceNotification += MeetingModel_NotConnectedNotification;
            MeetingModel.MeetingConcurrentConnectionLimitExceededNotification += MeetingConcurrentConnectionLimitExceededNotification;
            MeetingModel.TenantConcurrentConnectionLimitNotification += TenantConcurrentConnectionLimitNotification;
            MeetingModel.WarningBeforeMeetingTimeLimitNotification += MeetingModel_WarningBeforeMeetingTimeLimitNotification;
            MeetingModel.ChangeMeetingModeNotificationReceived += MeetingModel_ChangeMeetingModeNotificationReceived;
            MeetingModel.SyncAllNotificationReceived += MeetingModel_SyncAllNotificationReceived;
            // The presenter who asked everyone to follow sees the same notice.
            MeetingModel.SyncNotification += MeetingModel_SyncAllNotificationReceived;
            MeetingModel.SettingFailedNotification += MeetingModel_SettingFailedNotification;
            MeetingModel.VideoControlModeChangedNotification += MeetingModel_VideoControlModeChangedNotification;
            MeetingModel.SetMicrophoneMuteNotification += MeetingModel_SetMicrophoneMuteNotification;
            MeetingModel.SetVideoChannelNotification += MeetingModel_SetVideoChannelNotification;
            MeetingModel.MessageNotification += MeetingModel_MessageNotification;
            MeetingModel.AlertMessageNotification += MeetingModel_AlertMessageNotification;
            MeetingModel.LanguageSpecificMessageNotification += MeetingModel_LanguageSpecificMessageNotification;
            MeetingModel.StartReconnectNotification += MeetingModel_StartReconnectNotification;
            MeetingModel.PhotoShootFailedNotification += MeetingModel_PhotoShootFailedNotification;
            MeetingModel.PhotoShootSuccessNotification += MeetingModel_PhotoShootSuccessNotification;
            MeetingModel.ClosePhotoShootEvent += MeetingModel_ClosePhotoShootEvent;
            MeetingModel.ScreenCaptureSuccess += MeetingModel_ScreenCaptureSuccess;
            MeetingModel.MultipleJoinVideoConferenceChangeNotification += MeetingModel_MultipleJoinVideoConferenceChangeNotification;
            MeetingModel.DesktopShareScreenShotNotification += MeetingModel_ScreenCaptureSuccess;
            MeetingModel.SetProfilePictureFailedNotification += MeetingModel_SetProfilePictureFailedNotification;
            MeetingModel.ChatMessageReceivedDisplayEvent += MeetingModel_ChatMessageReceivedNotification;
            MeetingModel.ChatPanelIsOpened += MeetingModel_ChatPanelIsOpened;
            MeetingModel.RemoteDesktopCaptureNotificationMessage += MeetingModel_RemoteDesktopCaptureNotificationMessage;
            MeetingModel.RemoteDesktopCaptureResultNotificationMessage += MeetingModel_RemoteDesktopCaptureResultNotificationMessage;
            MeetingModel.RemoteDesktopCaptureResultSuccess += MeetingModel_RemoteDesktopCaptureResultSuccess;
            MeetingModel.RequestPhotoshootResponseSuccessNotification += MeetingModel_RequestPhotoshootResponseSuccessNotification;
            MeetingModel.AnswerResultNotification += MeetingModel_AnswerResultNotification;
			MeetingModel.StartSurveyErrorResponseNotification += MeetingModel_StartSurveyErrorResponseNotification;
            MeetingModel.EndSurveyErrorResponseNotification += MeetingModel_EndSurveyErrorResponseNotification;
            MeetingModel.ShowSummaryErrorResponseNotification += MeetingModel_ShowSummaryErrorResponseNotification;
            MeetingModel.CloseSummaryErrorResponseNotification += MeetingModel_CloseSummaryErrorResponseNotification;
            MeetingModel.MaxSelectableOptionReachedNotification += MeetingModel_MaxSelectableOptionReachedNotification;
            MeetingModel.AddWhiteboardNotification += MeetingModel_AddWhiteboardNotification;
            MeetingModel.LocalRecordStoppedNotification += MeetingModel_LocalRecordStoppedNotification;
            MeetingModel.LocalRecordErrorNotification += MeetingModel_LocalRecordErrorNotification;
            // Device-level mute changes arrive here directly as booleans and also arrive through
            // the voice model's MaterSpeakerMuted and CurrentMicDeviceMuted events, which forward
            // with true.
            deviceControl = DeviceControl.GetInstance();
            deviceControl.OnSpeakerMuteChanged += deviceControl_OnSpeakerMuteChanged;
            deviceControl.OnMicMuteChanged += deviceControl_OnMicMuteChanged;
        }

        /// <summary>
        /// Closes whichever success notice occupies the photoshoot slot, including one from a
        /// remote desktop capture. The work is queued so that every access to that field happens
        /// inside dispatcher work.
        /// </summary>
        private void MeetingModel_ClosePhotoShootEvent(object sender, EventArgs e)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                ClearPhotoshootSuccessNotify();
            }));
        }

        /// <summary>
        /// Each failure reason selects its own message. All notices share the present icon and the
        /// grey background.
        /// </summary>
        void MeetingModel_PhotoShootFailedNotification(object sender, PhotoShootOperationResultFailed e)
        {
            string message = null;
            string icon = "/MelviNor;component/Resources/Menu/present.png";
            string backgroundColor = "#808080";
            // Any reason not listed falls to the generic PhotoShootFailed text, so every failure
            // produces a notice.
            if (e == PhotoShootOperationResultFailed.CameraOff)
            {
                message = Strings.PhotoShootFailedCameraOff;
            }
            else if (e == PhotoShootOperationResultFailed.NoUploadPrivilege)
            {
                message = Strings.PhotoShootFailedGuest;
            }
            else if (e == PhotoShootOperationResultFailed.OtherUploading)
            {
                message = Strings.PhotoShootFailedProcessing;
            }
            else if (e == PhotoShootOperationResultFailed.UploadFailed)
            {
                message = Strings.PhotoShootFailedUpload;
            }
            else if (e == PhotoShootOperationResultFailed.NotJoinConferencing)
            {
                message = Strings.PhotoShootFailedNoConferencing;
            }
            else
            {
                message = Strings.PhotoShootFailed;
            }

            if (message != null)
            {
                // The view model is built on the calling thread, but the window is built inside
                // the dispatcher action, because WPF controls must be created on the UI thread.
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);

                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// The Guid carried by the event goes into the view model and comes back through
        /// YesInvokeEvent, where it is handed to MeetingModel.ShowNewPhotoshoot.
        /// </summary>
        void MeetingModel_PhotoShootSuccessNotification(object sender, Guid e)
        {
            string message = Strings.PhotoShootSuccess;

            string background = "#1E8FA8";

            if (message != null)
            {
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    // Clearing first closes the earlier success notice and detaches its Yes
                    // handler before the field is overwritten. Without this, the old notice would
                    // stay up and its Yes button would still open a photo shoot.
                    ClearPhotoshootSuccessNotify();

                    photoshootSuccessNotifyMessageViewModel = new PhotoshootSuccessNotifyMessageViewModel(message, background, e);
                    photoshootSuccessNotifyMessageViewModel.YesInvokeEvent += photoshootSuccessNotifyMessageViewModel_YesInvokeEvent;

                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(photoshootSuccessNotifyMessageViewModel);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Only the instance stored in photoshootSuccessNotifyMessageViewModel is subscribed,
        /// because replaced instances are detached, so e is the id held by the current success
        /// notice.
        /// </summary>
        void photoshootSuccessNotifyMessageViewModel_YesInvokeEvent(object sender, Guid e)
        {
            MeetingModel.ShowNewPhotoshoot(e);
        }

        private void MeetingModel_CloseMuteAllConfirmNotification(object sender, EventArgs e)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                ClearMuteAllConfirmNotification();
            }));
        }

        /// <summary>
        /// A repeat confirmation request closes the earlier confirmation before showing the new
        /// one, so two confirmations are never open at once.
        /// </summary>
        private void MeetingModel_MuteAllConfirmNotification(object sender, EventArgs e)
        {
            string message = Strings.MuteAllConfirmMessage;
            string icon = "/MelviNor;component/Resources/mic_off.png";
            string background = "#1E8FA8";

            if (message != null)
            {
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    ClearMuteAllConfirmNotification();

                    muteAllConfirmNotification = new MuteAllConfirmNotifyMessageViewModel(message, icon, background);
                    // Accepting the confirmation triggers
                    // muteAllConfirmNotification_YesInvokeEvent. A later
                    // CloseMuteAllConfirmNotification event detaches it again through
                    // ClearMuteAllConfirmNotification.
                    muteAllConfirmNotification.YesInvokeEvent += muteAllConfirmNotification_YesInvokeEvent;

                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(muteAllConfirmNotification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Is called only from dispatcher actions. Detaching before nulling ensures a closed notice
        /// can no longer reach ShowNewPhotoshoot. Calling it when the field is already null does
        /// nothing.
        /// </summary>
        void ClearPhotoshootSuccessNotify()
        {
            if (photoshootSuccessNotifyMessageViewModel != null)
            {
                photoshootSuccessNotifyMessageViewModel.Close();
                photoshootSuccessNotifyMessageViewModel.YesInvokeEvent -= photoshootSuccessNotifyMessageViewModel_YesInvokeEvent;
                photoshootSuccessNotifyMessageViewModel = null;
            }
        }

        /// <summary>
        /// Same pattern as the photoshoot clear: close, detach the Yes handler, then forget the
        /// instance. It is safe to call when no confirmation is showing.
        /// </summary>
        void ClearMuteAllConfirmNotification()
        {
            if (muteAllConfirmNotification != null)
            {
                muteAllConfirmNotification.Close();
                muteAllConfirmNotification.YesInvokeEvent -= muteAllConfirmNotification_YesInvokeEvent;
                muteAllConfirmNotification = null;
            }
        }

        /// <summary>
        /// Calls PublishMuteAll and then DoMicMuteAll on the voice model, in that order.
        /// </summary>
        void muteAllConfirmNotification_YesInvokeEvent(object sender, EventArgs e)
        {
            voiceControlModel.PublishMuteAll();
            voiceControlModel.DoMicMuteAll();
        }


        void voiceControlModel_OverVideoMaxCountEvent(object sender, EventArgs e)
        {
            ShowOverVideoMaxCountNotification();
        }

        /// <summary>
        /// Builds a new notice on each call instead of keeping one in a field, so repeated
        /// over-limit events can stack several notices.
        /// </summary>
        void ShowOverVideoMaxCountNotification()
        {
            string backgroundColor = "#808080";
            string message = Strings.MaxVideoCountMessage;
            string icon = "/MelviNor;component/Resources/camera_on.png";

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Forwards as a mute of true through the device handler, so the same voice-conference and
        /// panel-state checks and the same replacement of the earlier speaker notice apply.
        /// </summary>
        void voiceControlModel_MaterSpeakerMuted(object sender, EventArgs e)
        {
            deviceControl_OnSpeakerMuteChanged(sender, true);
        }

        /// <summary>
        /// Forwards as a mute of true through the microphone handler, which shows the muted text
        /// with the mic_off icon when its checks pass.
        /// </summary>
        void voiceControlModel_CurrentMicDeviceMuted(object sender, EventArgs e)
        {
            deviceControl_OnMicMuteChanged(sender, true);
        }

        void deviceControl_OnSpeakerMuteChanged(object sender, bool e)
        {
            // Nothing is shown for a voice-type conference or while the voice panel is in any
            // state other than vStarted; both checks run before any work is queued.
            if (MeetingModel.ConferenceType == MelviNor.Client.Desktop.Application.Model.ConferenceType.Voice)
            {
                return;
            }

            if (voiceControlModel.VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                return;
            }

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                // With e true the notice uses the muted text, the sound_off icon and a Gold
                // background. With e false it uses the unmuted text, the sound_on icon and the
                // other color.
                string message = e ? Strings.Notification_SystemSpeakerMutedMessage : Strings.Notification_SystemSpeakerUnMutedMessage;
                string icon = e ? "/MelviNor;component/Resources/sound_off.png" : "/MelviNor;component/Resources/sound_on.png";
                string background = e ? "Gold" : "#0375b2";

                // Closing the stored notice before replacing it keeps a flurry of mute toggles
                // from stacking notices; only the latest state stays visible.
                if (systemSpeakerMuteStatusNotifyMessageViewModel != null)
                {
                    systemSpeakerMuteStatusNotifyMessageViewModel.Close();
                }

                systemSpeakerMuteStatusNotifyMessageViewModel = new DeviceStateNotifyMessageViewModel(message, icon, background);

                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(systemSpeakerMuteStatusNotifyMessageViewModel);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Mirrors the speaker handler, including its early returns, but uses the microphone field,
        /// the microphone messages and the mic icons.
        /// </summary>
        void deviceControl_OnMicMuteChanged(object sender, bool e)
        {
            if (MeetingModel.ConferenceType == MelviNor.Client.Desktop.Application.Model.ConferenceType.Voice)
            {
                return;
            }

            if (voiceControlModel.VoicePanelStatus != VoicePanelStatusType.vStarted)
            {
                return;
            }

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                string message = e ? Strings.Notification_SystemMicMutedMessage : Strings.Notification_SystemMicUnMutedMessage;
                string icon = e ? "/MelviNor;component/Resources/mic_off.png" : "/MelviNor;component/Resources/mic_on.png";
                string background = e ? "Gold" : "#0375b2";

                if (systemMicMuteStatusNotifyMessageViewModel != null)
                {
                    systemMicMuteStatusNotifyMessageViewModel.Close();
                }

                systemMicMuteStatusNotifyMessageViewModel = new DeviceStateNotifyMessageViewModel(message, icon, background);

                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(systemMicMuteStatusNotifyMessageViewModel);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Does two separate things. If the target is the local participant and the voice panel is
        /// started, it shows a camera-status notice. For any target, it updates the camera state on
        /// that participant's raise-hand notices.
        /// </summary>
        private void MeetingModel_SetVideoChannelNotification(object sender, SetVideoChannelNotificationEventArgs e)
        {
            if (MeetingModel.Self.ParticipantId == e.ParticipantId && MeetingModel.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
            {
                ShowCameraStatusChangedByServerNotification(e.CameraOn);
            }

            // Ids are compared through ToString, so the list entry and the event match by their
            // text form. The query runs lazily when the foreach below enumerates it.
            var items = NotificationsParticipant.Where(n =>
                    n.ParticipantID.ToString() == e.ParticipantId.ToString()
                    && n.NotifyMessageVM is RaiseHandNotifyMessageViewModel);

            foreach (ShownNotificationList notify in items)
            {
                RaiseHandNotifyMessageViewModel vm = notify.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                if (vm != null)
                {
                    // Both the displayed camera state and the checked state of the camera toggle
                    // are set, so the button in the raise-hand notice follows the server's
                    // decision.
                    vm.CameraOn = e.CameraOn;
                    vm.IsCameraButtonChecked = e.CameraOn;
                }
            }
        }

        /// <summary>
        /// The same split as the video handler: a self notice when the panel is started, then a
        /// MicOn update on every raise-hand notice for the participant.
        /// </summary>
        private void MeetingModel_SetMicrophoneMuteNotification(object sender, SetMicrophoneMuteNotificationEventArgs e)
        {
            if (MeetingModel.Self.ParticipantId == e.ParticipantId && MeetingModel.VoiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted)
            {
                ShowMicStatusChangedByServerNotification(e.MicOn);
            }

            var items = NotificationsParticipant.Where(n =>
                    n.ParticipantID.ToString() == e.ParticipantId.ToString()
                    && n.NotifyMessageVM is RaiseHandNotifyMessageViewModel);

            foreach (ShownNotificationList notify in items)
            {
                RaiseHandNotifyMessageViewModel vm = notify.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                if (vm != null)
                {
                    vm.MicOn = e.MicOn;
                }
            }
        }

        /// <summary>
        /// The mode-change notice is always attempted first. The loop then shows or hides the
        /// camera and microphone buttons on open raise-hand notices.
        /// </summary>
        void MeetingModel_VideoControlModeChangedNotification(object sender, ProtoBuf.Message.VideoControlMode e)
        {
            ShowVideoControlModeChangedNotification(e);

            var items = NotificationsParticipant.Where(n => n.NotifyMessageVM is RaiseHandNotifyMessageViewModel);
            // With no raise-hand notices open there is nothing to update, so the handler stops
            // after showing the mode notice.
            if (items.Count() == 0)
            {
                return;
            }

            bool IsControlByFacilitator = MeetingModel.Self.ParticipantRules.ControlVideoMicAndCamera;
            // The buttons are visible only when the local participant's rules allow controlling
            // video, mic and camera and the new mode is DesignateMode. For example, a permitted
            // facilitator switching to FollowTalkerMode gets Collapsed buttons. The same rule is
            // applied when a raise-hand notice is first created.
            bool Visible = IsControlByFacilitator && e == ProtoBuf.Message.VideoControlMode.DesignateMode;
            foreach (ShownNotificationList notify in items)
            {
                RaiseHandNotifyMessageViewModel vm = notify.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                if (vm != null)
                {
                    vm.CameraAndMicButtonVisibility = Visible ? Visibility.Visible : Visibility.Collapsed;
                }
            }
        }

        /// <summary>
        /// The message text is shown exactly as delivered by the event, as an auto-closing info
        /// notice.
        /// </summary>
        private void MeetingModel_LanguageSpecificMessageNotification(object sender, string message)
        {
            var guestRequestNotification = new NotifyInfoMessageViewModel(message) { AutoClose = true };

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(guestRequestNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        private void MeetingModel_StartReconnectNotification(object sender, EventArgs e)
        {
            string message = Strings.Notification_StartReconnectMessage;

            var guestRequestNotification = new NotifyInfoMessageViewModel(message) { AutoClose = true };

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(guestRequestNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Detaches from the same three sources the constructor hooked: the meeting model, the
        /// voice model and the device control instance.
        /// </summary>
        protected override void OnDispose()
        {
            MeetingModel.StartedMeetingNotification -= MeetingModel_StartedMeetingNotification;
            MeetingModel.GuestJoinRequestNotification -= MeetingModel_GuestJoinRequestNotification;
            MeetingModel.GuestJoinRequestCancelledNotification -= MeetingModel_GuestJoinRequestCancelledNotification;
            MeetingModel.RaiseHandNotification -= MeetingModel_RaiseHandNotification;
            MeetingModel.CancelRaiseHandNotification -= MeetingModel_CancelRaiseHandNotification;
            MeetingModel.PresenterChangedNotification -= MeetingModel_PresenterChangedNotification;
            MeetingModel.TalkingNotification -= MeetingModel_VoiceMeetingTalkingNotification;
            MeetingModel.FinishRaiseHandPresentingNotification -= MeetingModel_FinishRaiseHandPresentingNotification;
            MeetingModel.MuteAllNotification -= MeetingModel_MuteAllNotification;
            MeetingModel.MuteAllConfirmNotification -= MeetingModel_MuteAllConfirmNotification;
            MeetingModel.CloseMuteAllConfirmNotification -= MeetingModel_CloseMuteAllConfirmNotification;
            MeetingModel.NotConnectedDeviceNotification -= MeetingModel_NotConnectedNotification;
            MeetingModel.MeetingConcurrentConnectionLimitExceededNotification -= MeetingConcurrentConnectionLimitExceededNotification;
            MeetingModel.TenantConcurrentConnectionLimitNotification -= TenantConcurrentConnectionLimitNotification;
            MeetingModel.WarningBeforeMeetingTimeLimitNotification -= MeetingModel_WarningBeforeMeetingTimeLimitNotification;
            MeetingModel.ChangeMeetingModeNotificationReceived -= MeetingModel_ChangeMeetingModeNotificationReceived;
            MeetingModel.SyncAllNotificationReceived -= MeetingModel_SyncAllNotificationReceived;
            MeetingModel.SyncNotification -= MeetingModel_SyncAllNotificationReceived;
            MeetingModel.SettingFailedNotification -= MeetingModel_SettingFailedNotification;
            MeetingModel.VideoControlModeChangedNotification -= MeetingModel_VideoControlModeChangedNotification;
            MeetingModel.SetMicrophoneMuteNotification -= MeetingModel_SetMicrophoneMuteNotification;
            MeetingModel.SetVideoChannelNotification -= MeetingModel_SetVideoChannelNotification;
            MeetingModel.MessageNotification -= MeetingModel_MessageNotification;
            MeetingModel.AlertMessageNotification -= MeetingModel_AlertMessageNotification;
            MeetingModel.LanguageSpecificMessageNotification -= MeetingModel_LanguageSpecificMessageNotification;
            MeetingModel.StartReconnectNotification -= MeetingModel_StartReconnectNotification;
            MeetingModel.PhotoShootFailedNotification -= MeetingModel_PhotoShootFailedNotification;
            MeetingModel.PhotoShootSuccessNotification -= MeetingModel_PhotoShootSuccessNotification;
            MeetingModel.ClosePhotoShootEvent -= MeetingModel_ClosePhotoShootEvent;
            MeetingModel.ScreenCaptureSuccess -= MeetingModel_ScreenCaptureSuccess;
            MeetingModel.MultipleJoinVideoConferenceChangeNotification -= MeetingModel_MultipleJoinVideoConferenceChangeNotification;
            MeetingModel.DesktopShareScreenShotNotification -= MeetingModel_ScreenCaptureSuccess;
            MeetingModel.SetProfilePictureFailedNotification -= MeetingModel_SetProfilePictureFailedNotification;
            MeetingModel.ChatMessageReceivedDisplayEvent -= MeetingModel_ChatMessageReceivedNotification;
            MeetingModel.ChatPanelIsOpened -= MeetingModel_ChatPanelIsOpened;
            MeetingModel.RemoteDesktopCaptureNotificationMessage -= MeetingModel_RemoteDesktopCaptureNotificationMessage;
            MeetingModel.RemoteDesktopCaptureResultNotificationMessage -= MeetingModel_RemoteDesktopCaptureResultNotificationMessage;
            MeetingModel.RemoteDesktopCaptureResultSuccess -= MeetingModel_RemoteDesktopCaptureResultSuccess;
            MeetingModel.RequestPhotoshootResponseSuccessNotification -= MeetingModel_RequestPhotoshootResponseSuccessNotification;
            MeetingModel.AnswerResultNotification -= MeetingModel_AnswerResultNotification;
			MeetingModel.StartSurveyErrorResponseNotification -= MeetingModel_StartSurveyErrorResponseNotification;
            MeetingModel.EndSurveyErrorResponseNotification -= MeetingModel_EndSurveyErrorResponseNotification;
            MeetingModel.ShowSummaryErrorResponseNotification -= MeetingModel_ShowSummaryErrorResponseNotification;
            MeetingModel.CloseSummaryErrorResponseNotification -= MeetingModel_CloseSummaryErrorResponseNotification;
            MeetingModel.MaxSelectableOptionReachedNotification -= MeetingModel_MaxSelectableOptionReachedNotification;
            MeetingModel.AddWhiteboardNotification -= MeetingModel_AddWhiteboardNotification;
            voiceControlModel.DeviceNotOptimisationNotification -= voiceControlModel_DeviceNotOptimisationNotification;
            voiceControlModel.OverVideoMaxCountEvent -= voiceControlModel_OverVideoMaxCountEvent;
            voiceControlModel.LinphoneErrorMessageNotification -= VoiceControlModel_LinphoneErrorMessageNotification;
            voiceControlModel.MaterSpeakerMuted -= voiceControlModel_MaterSpeakerMuted;
            voiceControlModel.CurrentMicDeviceMuted -= voiceControlModel_CurrentMicDeviceMuted;
            MeetingModel.LocalRecordStoppedNotification -= MeetingModel_LocalRecordStoppedNotification;
            MeetingModel.LocalRecordErrorNotification -= MeetingModel_LocalRecordErrorNotification;
            deviceControl.OnSpeakerMuteChanged -= deviceControl_OnSpeakerMuteChanged;
            deviceControl.OnMicMuteChanged -= deviceControl_OnMicMuteChanged;

            // CloseAllNotifications only queues its work, so the tracked notices are closed after
            // OnDispose has returned, once the dispatcher runs the action.
            CloseAllNotifications();
            base.OnDispose();
        }

        /// <summary>
        /// A fresh auto-closing info notice is created per message, so several messages can be on
        /// screen together.
        /// </summary>
        private void MeetingModel_MessageNotification(object sender, string e)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyInfoMessageViewModel(e) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Same as the plain message handler, but it uses the alert notice type.
        /// </summary>
        private void MeetingModel_AlertMessageNotification(object sender, string e)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyAlertMessageViewModel(e) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// The event string is the device name. It fills the message format and is stored in the
        /// view model so that accepting the recommendation can pass it to SetCombinationDevice.
        /// </summary>
        void voiceControlModel_DeviceNotOptimisationNotification(object sender, string e)
        {
            string message = string.Format(Strings.DeviceNotOptimisationMessage, e);
            string icon = "/MelviNor;component/Resources/settings.png";
            string background = "#FF0000";
            if (message != null)
            {
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    if (Notification != null)
                    {
                        Notification.Close();
                        // Detaching the old instance matters because Notification_OkInvokeEvent
                        // reads the current field. An old notice left attached would apply the
                        // newer device name.
                        Notification.YesInvokeEvent -= Notification_OkInvokeEvent;
                        Notification = null;
                    }
                    Notification = new RecommendationDeviceNotifyMessageViewModel(message, icon, background, e);
                    Notification.YesInvokeEvent += Notification_OkInvokeEvent;
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        private void VoiceControlModel_LinphoneErrorMessageNotification(object sender, LinphoneErrorMessageNotificationEventArgs e)
        {
            // An http_401 status gets the access-denied notice, whose Open action leads to the
            // microphone privacy settings. The return keeps the generic error notice from also
            // appearing.
            if (e.CommonEventCode == VoiceDeviceProviderStatusCode.CommonEventCode.http_401)
            {
                DeviceAccessDenyNotifyMessageViewModel deviceAccessDenyNotification = new DeviceAccessDenyNotifyMessageViewModel(e.Message) { AutoClose = true };

                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(deviceAccessDenyNotification);
                    // The Open handler is attached inside the dispatcher action, before the window
                    // is added to the host.
                    deviceAccessDenyNotification.OpenInvokeEvent += DeviceAccessDenyNotification_OpenInvokeEvent;
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));

                return;
            }

            NotifyMessageViewModel linphoneErrorMessageNotification = new NotifyMessageViewModel(e.Message) { AutoClose = true };

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(linphoneErrorMessageNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// OpenMicrophonePrivacySettings is called on the VoiceControlModel type itself, not on the
        /// instance held by this class.
        /// </summary>
        private void DeviceAccessDenyNotification_OpenInvokeEvent(object sender, EventArgs e)
        {
            VoiceControlModel.OpenMicrophonePrivacySettings();
        }

        /// <summary>
        /// The sender is ignored. The field is used instead, and it is the one instance still
        /// subscribed after earlier recommendations are detached.
        /// </summary>
        void Notification_OkInvokeEvent(object sender, EventArgs e)
        {
            voiceControlModel.SetCombinationDevice(Notification.DeviceName);
        }

        /// <summary>
        /// Uses its own reused instance, separate from the mute-all notification.
        /// </summary>
        void MeetingModel_SetProfilePictureFailedNotification(object sender, EventArgs e)
        {
            if (profilePictureFailedNotification == null)
            {
                string message = Strings.Notification_SetProfilePictureFailed_Message;
                string icon = "/MelviNor;component/Resources/camera_on.png";
                string background = "#1E8FA8";

                profilePictureFailedNotification = new DeviceStateNotifyMessageViewModel(message, icon, background);
            }

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                // Calling Close first ends the earlier showing of this reused instance before a
                // new window is built around it.
                profilePictureFailedNotification.Close();

                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(profilePictureFailedNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Only the participant and client ids are copied. Because ClientID is passed along,
        /// RemoveNotification closes just the matching raise-hand notice when ClientID is set, and
        /// all of the participant's notices when it is null.
        /// </summary>
        void MeetingModel_FinishRaiseHandPresentingNotification(object sender, MultipleJoinParticipantArgs e)
        {
            MultipleJoinParticipantArgs args = new MultipleJoinParticipantArgs()
            {
                ParticipantID = e.ParticipantID,
                ClientID = e.ClientID
            };
            RemoveNotification(args);
        }

        /// <summary>
        /// When the meeting starts, the facilitator hears the raise-hand and guest sounds again if
        /// such notices are already waiting. Each sound plays at most once, however many notices of
        /// that kind are open.
        /// </summary>
        void MeetingModel_StartedMeetingNotification(object sender, EventArgs e)
        {
            if (!MeetingModel.Self.IsFacilitator)
            {
                return;
            }

            if (NotificationsParticipant.Any(x => x.NotifyMessageVM is RaiseHandNotifyMessageViewModel))
            {
                Utilities.AudioManager.PlaySound(new Uri("pack://application:,,,/MelviNor;Component/Resources/Audio/raise_hand.wav"));
            }
            if (NotificationsParticipant.Any(x => x.NotifyMessageVM is GuestJoinNotifyMessageViewModel))
            {
                Utilities.AudioManager.PlaySound(new Uri("pack://application:,,,/MelviNor;Component/Resources/Audio/guest.wav"));
            }
        }

        /// <summary>
        /// Any raise-hand notice for the new presenter is cleared first. The removal is queued
        /// before the new presenter notice is queued. If the removal ran later with no ClientID, it
        /// would close the new notice too, because both use the same participant id.
        /// </summary>
        void MeetingModel_PresenterChangedNotification(object sender, MultipleJoinParticipantArgs e)
        {
            MultipleJoinParticipantArgs args = new MultipleJoinParticipantArgs()
            {
                ParticipantID = e.ParticipantID,
                ClientID = e.ClientID,
                Participant = e.Participant
            };
            RemoveNotification(args);

            var notification = new PresenterChangedNotifyMessageViewModel(e.Participant);
            ShowNotification(e.ParticipantID, notification);
        }

        /// <summary>
        /// The removal is queued before the show, so the participant's previous talking notice is
        /// closed before the new one is added under the same id.
        /// </summary>
        private void MeetingModel_VoiceMeetingTalkingNotification(object sender, ParticipantBase participant)
        {
            RemoveTalkingNotification(participant.ParticipantId);
            var notification = new VoiceTalkingNotificationViewModel(participant);
            ShowTalkingNotification(participant.ParticipantId, notification);
        }

        /// <summary>
        /// The icon comes from the event arguments. A null message skips the notice entirely.
        /// </summary>
        private void MeetingModel_SettingFailedNotification(object sender, SettingFailedNotificationEventArgs e)
        {
            string message = e.message;

            string background = "#1E8FA8";

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, e.icon, background);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// NotificationMuteAll is created on first use with the mute-all message and icon; later
        /// calls reuse that instance.
        /// </summary>
        void MeetingModel_MuteAllNotification(object sender, bool e)
        {
            if (NotificationMuteAll == null)
            {
                string message = Strings.Notification_MuteAllMessage;
                string icon = "/MelviNor;component/Resources/mic_off.png";
                string background = "#1E8FA8";

                NotificationMuteAll = new DeviceStateNotifyMessageViewModel(message, icon, background);
            }

            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                // The reused instance is closed before being wrapped in a new window, so only its
                // latest showing remains.
                NotificationMuteAll.Close();

                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(NotificationMuteAll);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// The text depends on both the server's decision and the local camera. For example, the
        /// server turning the camera on while IsCameraOn is false gives Camera_Image_ClientMuted
        /// with the camera_off icon. The server turning it off always gives Camera_Image_Stopped.
        /// </summary>
        private void ShowCameraStatusChangedByServerNotification(bool cameraOn)
        {
            string backgroundColor = "#808080";
            string message;
            string icon;

            if (cameraOn)
            {
                if (MeetingModel.VoiceControlModel.IsCameraOn)
                {
                    message = Strings.Camera_Image_Started;
                    icon = "/MelviNor;component/Resources/camera_on.png";
                }
                else
                {
                    message = Strings.Camera_Image_ClientMuted;
                    icon = "/MelviNor;component/Resources/camera_off.png";
                }
            }
            else
            {
                message = Strings.Camera_Image_Stopped;
                icon = "/MelviNor;component/Resources/camera_off.png";
            }

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Only DesignateMode and FollowTalkerMode have messages. Any other mode leaves message
        /// null, and no notice appears.
        /// </summary>
        private void ShowVideoControlModeChangedNotification(ProtoBuf.Message.VideoControlMode videoControlMode)
        {
            string backgroundColor = "#808080";
            string message = null;
            var icon = "/MelviNor;component/Resources/Menu/present.png";

            if (videoControlMode == ProtoBuf.Message.VideoControlMode.DesignateMode)
            {
                message = Strings.VideoControlModeChangedToDesignated;
            }
            else if (videoControlMode == ProtoBuf.Message.VideoControlMode.FollowTalkerMode)
            {
                message = Strings.VideoControlModeChangedToFollowTalk;
            }

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Same decision table as the camera notice. Server on with the local mic on gives
        /// Voice_Started. Server on with the local mic off gives Voice_ClientMuted. Server off
        /// gives Voice_Stopped.
        /// </summary>
        private void ShowMicStatusChangedByServerNotification(bool micOn)
        {
            string backgroundColor = "#808080";
            string message;
            string icon;

            if (micOn)
            {
                if (MeetingModel.VoiceControlModel.IsMicOn)
                {
                    message = Strings.Voice_Started;
                    icon = "/MelviNor;component/Resources/mic_on.png";
                }
                else
                {
                    message = Strings.Voice_ClientMuted;
                    icon = "/MelviNor;component/Resources/mic_off.png";
                }
            }
            else
            {
                message = Strings.Voice_Stopped;
                icon = "/MelviNor;component/Resources/mic_off.png";
            }

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Camera, Mic and Speaker each select a text and an icon. Any other device type leaves
        /// message null, and nothing is shown.
        /// </summary>
        void MeetingModel_NotConnectedNotification(object sender, NotConnectedDeviceType type)
        {
            string message = null;
            string icon = null;
            string backgroundColor = "#808080";
            switch (type)
            {
                case NotConnectedDeviceType.Camera:
                    message = Strings.Notification_NotConnectedCameraMessage;
                    icon = "/MelviNor;component/Resources/camera_on.png";
                    break;
                case NotConnectedDeviceType.Mic:
                    message = Strings.Notification_NotConnectedMicMessage;
                    icon = "/MelviNor;component/Resources/mic_on.png";
                    break;
                case NotConnectedDeviceType.Speaker:
                    message = Strings.Notification_NotConnectedSpeakerMessage;
                    icon = "/MelviNor;component/Resources/sound_on.png";
                    break;
            }

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// The sender is expected to be a presenter-changed notice. Its participant's id is passed
        /// to RequestFinishRaiseHand.
        /// </summary>
        void notification_StopInvokeEvent(object sender, EventArgs e)
        {
            var notification = sender as PresenterChangedNotifyMessageViewModel;
            MeetingModel.RequestFinishRaiseHand(notification.Participant.ParticipantId);
        }

        void MeetingModel_CancelRaiseHandNotification(object sender, MultipleJoinParticipantArgs args)
        {
            RemoveNotification(args);
        }

        /// <summary>
        /// Only a facilitator receives raise-hand notices. The raising participant must already be
        /// in MeetingModel.Participants, or the event is dropped.
        /// </summary>
        void MeetingModel_RaiseHandNotification(object sender, MultipleJoinParticipantArgs args)
        {
            if (!MeetingModel.Self.IsFacilitator)
            {
                return;
            }

            ParticipantBase p = MeetingModel.Participants.FirstOrDefault(item => item.ParticipantId == args.ParticipantID);
            if (p == null)
            {
                return;
            }

            // A notice already found for this participant (and, in multi-join, this client) stops
            // a second one from being created.
            if (GetRaiseHandNotification(args) != null)
            {
                return;
            }

            var notification = new RaiseHandNotifyMessageViewModel(p, args.ClientID);
            // The four button events send approve, cancel, camera and microphone requests for this
            // participant and client back through the meeting model.
            notification.AcceptRaiseHandRequestInvokeEvent += notification_AcceptRaiseHandRequestInvokeEvent;
            notification.CancelInvokeEvent += notification_CancelInvokeEvent;
            notification.CameraButtonInvokeEvent += notification_CameraButtonInvokeEvent;
            notification.MicButtonInvokeEvent += notification_MicButtonInvokeEvent;

            bool isControlByFacilitator = MeetingModel.Self.ParticipantRules.ControlVideoMicAndCamera;
            bool isDesignated = MeetingModel.VoiceControlModel.VideoControlMode == ProtoBuf.Message.VideoControlMode.DesignateMode;
            // Button visibility uses the same rule as the mode-change handler. With
            // ControlVideoMicAndCamera true and the mode DesignateMode the buttons show; if either
            // is false they collapse.
            bool visible = isControlByFacilitator && isDesignated;
            notification.CameraAndMicButtonVisibility = visible ? Visibility.Visible : Visibility.Collapsed;
            ShowNotification(p.ParticipantId, notification);

            // The sound plays only after a new notice was queued. Duplicates and unknown
            // participants return earlier, so they stay silent.
            Utilities.AudioManager.PlaySound(new Uri("pack://application:,,,/MelviNor;Component/Resources/Audio/raise_hand.wav"));
        }

        /// <summary>
        /// The offending participant's display name fills the message. The notice is tracked under
        /// that participant's id, so clearing that participant's notices closes it as well.
        /// </summary>
        private void MeetingConcurrentConnectionLimitExceededNotification(object sender, ParticipantBase e)
        {
            string meetingConcurrentConnectionLimitExceededMessage = string.Format(Strings.SystemNotification_MeetingConcurrentConnectionLimitExceeded, e.User.DisplayName);
            ParticipantBaseSystemNotifyMessageViewModel meetingConcurrentConnectionLimitExceededNotification = new ParticipantBaseSystemNotifyMessageViewModel(e, meetingConcurrentConnectionLimitExceededMessage, true, null);
            ShowNotification(e.ParticipantId, meetingConcurrentConnectionLimitExceededNotification);
        }

        /// <summary>
        /// Built the same way as the meeting-level limit notice, with the tenant-level message
        /// format.
        /// </summary>
        private void TenantConcurrentConnectionLimitNotification(object sender, ParticipantBase e)
        {
            string tenantConcurrentConnectionLimitMessage = string.Format(Strings.SystemNotification_TenantConcurrentConnectionLimitExceeded, e.User.DisplayName);
            ParticipantBaseSystemNotifyMessageViewModel tenantConcurrentConnectionLimitNotification = new ParticipantBaseSystemNotifyMessageViewModel(e, tenantConcurrentConnectionLimitMessage, true, null);
            ShowNotification(e.ParticipantId, tenantConcurrentConnectionLimitNotification);
        }

        /// <summary>
        /// The remaining time is formatted with ToHMSString into the warning text. The notice is
        /// tracked under the local participant's id.
        /// </summary>
        private void MeetingModel_WarningBeforeMeetingTimeLimitNotification(object sender, TimeSpan e)
        {
            NotifyMessageViewModel warningBeforeMeetingTimeLimitNotification = new NotifyMessageViewModel(String.Format(Strings.WarningMessageBeforeMeetingTimeLimit, e.ToHMSString())) { AutoClose = true };
            ShowNotification(MeetingModel.Self.ParticipantId, warningBeforeMeetingTimeLimitNotification);
        }

        private void MeetingModel_ChangeMeetingModeNotificationReceived(object sender, ChangeMeetingModeNotificationEventArgs e)
        {
            string message = "";
            // Normal and Seminar have their own texts. Any other mode gets a fixed fallback text,
            // so a notice still appears.
            switch (e.MeetingMode)
            {
                case MeetingMode.Normal:
                    {
                        message = Strings.InformationMessage_ChangedToNormalMode;
                        break;
                    }

                case MeetingMode.Seminar:
                    {
                        message = Strings.InformationMessage_ChangedToSeminarMode;
                        break;
                    }
                default:
                    {
                        message = "Unknow MeetingMode";
                        break;
                    }
            }

            // Only the newest mode notice stays: the stored one is closed, then the field takes
            // the new instance.
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                if (changeMeetingModeNotification != null)
                {
                    changeMeetingModeNotification.Close();
                }

                changeMeetingModeNotification = new NotifyMessageViewModel(message) { AutoClose = true };
                MeetingNotificationWindow modeNotificationWindow = new MeetingNotificationWindow(changeMeetingModeNotification);
                ((App)Application.Current).notificationWindow.AddNotification(modeNotificationWindow);
            }));
        }

        /// <summary>
        /// The one lazily created sync notice is closed if it exists and then reshown in a new
        /// window each time either sync event fires.
        /// </summary>
        private void MeetingModel_SyncAllNotificationReceived(object sender, EventArgs e)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                if (syncAllNotification != null)
                {
                    syncAllNotification.Close();
                }

                MeetingNotificationWindow modeNotificationWindow = new MeetingNotificationWindow(SyncAllNotification);
                ((App)Application.Current).notificationWindow.AddNotification(modeNotificationWindow);
            }));
        }

        /// <summary>
        /// The talking notice goes to the App's separate talking host, not to the general
        /// notification host.
        /// </summary>
        private void ShowTalkingNotification(Guid id, VoiceTalkingNotificationViewModel notification)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                VoiceTalkingNotificationWindow notificationWindow = new VoiceTalkingNotificationWindow(notification);

                // The indexer overwrites any entry already stored for the id, where Add would
                // throw on a duplicate key.
                NotificationsTalkingParticipant[id] = notification;
                ((App)Application.Current).talkingNotificationWindow.AddNotification(notificationWindow);
            }));
        }

        /// <summary>
        /// The list entry and the window are added in the same dispatcher action, so the tracked
        /// list matches what has been put on screen.
        /// </summary>
        private void ShowNotification(Guid id, NotifyMessageViewModel notification)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow notificationWindow = new MeetingNotificationWindow(notification);

                ShownNotificationList items = new ShownNotificationList()
                {
                    ParticipantID = id,
                    NotifyMessageVM = notification
                };

                NotificationsParticipant.Add(items);
                ((App)Application.Current).notificationWindow.AddNotification(notificationWindow);
            }));

        }

        /// <summary>
        /// The sender must be a raise-hand notice; its participant id and ClientID identify which
        /// raised hand to cancel.
        /// </summary>
        void notification_CancelInvokeEvent(object sender, EventArgs e)
        {
            RaiseHandNotifyMessageViewModel vm = sender as RaiseHandNotifyMessageViewModel;
            MeetingModel.RequestCancelRaiseHand(vm.Participant.ParticipantId,vm.ClientID);
        }

        /// <summary>
        /// Approval is sent with the same participant and client pair the notice was created with.
        /// </summary>
        void notification_AcceptRaiseHandRequestInvokeEvent(object sender, EventArgs e)
        {
            RaiseHandNotifyMessageViewModel vm = sender as RaiseHandNotifyMessageViewModel;
            MeetingModel.RequestApproveRaiseHand(vm.Participant.ParticipantId, vm.ClientID);
        }

        /// <summary>
        /// An async void event handler: the request is awaited, and the button is enabled again
        /// once it completes.
        /// </summary>
        async internal void notification_MicButtonInvokeEvent(object sender, EventArgs e)
        {
            RaiseHandNotifyMessageViewModel notification = sender as RaiseHandNotifyMessageViewModel;

            // The request toggles the current state. A participant with MicOn true is sent mute
            // true, and one with MicOn false is sent mute false.
            bool mute = !notification.Participant.MicOn;

            var ParticipantOperationResult = await MeetingModel.PublishSetMicrophoneMuteRequest(notification.Participant.ParticipantId, mute);

            // When MultipleJoinClientID is set, the participant can have several raise-hand
            // notices, one per client, and all of them get the button back. Otherwise only the
            // notice that raised the event does.
            if (MeetingModel.MultipleJoinClientID != null)
            {
                var items = NotificationsParticipant.Where(l =>
                {
                    if (l.NotifyMessageVM is RaiseHandNotifyMessageViewModel)
                    {
                        return l.ParticipantID.ToString()
                            == notification.Participant.ParticipantId.ToString();
                    }
                    else
                    { return false; }
                });

                foreach (ShownNotificationList item in items)
                {
                    RaiseHandNotifyMessageViewModel vm = item.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                    if (vm != null)
                    {
                        vm.IsMicButtonEnable = true;
                    }
                }
                return;
            }
            notification.IsMicButtonEnable = true;
            return;
        }
        async internal void notification_CameraButtonInvokeEvent(object sender, EventArgs e)
        {
            RaiseHandNotifyMessageViewModel notification = sender as RaiseHandNotifyMessageViewModel;
            // Toggles the camera the same way: CameraOn true sends a request to turn it off, and
            // false sends one to turn it on.
            bool cameraOn = !notification.Participant.CameraOn;

            var ParticipantOperationResult = await MeetingModel.PublishSetVideoChannelRequest(notification.Participant.ParticipantId, cameraOn);

            // The same multi-join rule as the microphone button: every raise-hand notice for the
            // participant is re-enabled, otherwise only the sender.
            if (MeetingModel.MultipleJoinClientID != null)
            {
                var items = NotificationsParticipant.Where(l =>
                {
                    if (l.NotifyMessageVM is RaiseHandNotifyMessageViewModel)
                    {
                        return l.ParticipantID.ToString()
                            == notification.Participant.ParticipantId.ToString();
                    }
                    else
                    { return false; }
                });
                foreach (ShownNotificationList item in items)
                {
                    RaiseHandNotifyMessageViewModel vm = item.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                    if (vm != null)
                    {
                        vm.IsCameraButtonEnable = true;
                    }
                }
                return;
            }
            notification.IsCameraButtonEnable = true;
            return;
        }

        void MeetingModel_GuestJoinRequestNotification(object sender, GuestJoinRequestNotificationEventArgs e)
        {
            // A guest request for someone missing from MeetingModel.Participants is ignored.
            ParticipantBase p = MeetingModel.Participants.FirstOrDefault(item => item.ParticipantId == e.ParticipantId);
            if (p == null) return;

            MultipleJoinParticipantArgs args = new MultipleJoinParticipantArgs()
            {
                ParticipantID = p.ParticipantId
            };
            // With no ClientID set, the removal closes every notice tracked for this participant,
            // including an earlier guest request, before the new one is added.
            RemoveNotification(args);

            var notifycation = new GuestJoinNotifyMessageViewModel(p as GuestParticipant, e.GuestName);
            notifycation.AcceptInvokeEvent += notification_AcceptInvokeEvent;
            notifycation.RejectInvokeEvent += notification_RejectInvokeEvent;

            ShowNotification(p.ParticipantId, notifycation);
            // The guest sound plays for each request that reaches this point.
            Utilities.AudioManager.PlaySound(new Uri("pack://application:,,,/MelviNor;Component/Resources/Audio/guest.wav"));
        }

        void notification_RejectInvokeEvent(object sender, EventArgs e)
        {
            var notification = sender as GuestJoinNotifyMessageViewModel;
            // The result arrives through the callback, so the failure message box is marshalled to
            // the application dispatcher. The notice is removed whether or not the rejection
            // succeeded.
            MeetingModel.MCClient.RejectGuestJoin(notification.Participant.ParticipantId,
                (result) =>
                {
                    if (!result)
                    {
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, (Action)(() =>
                        {
                            MessageBox.Show("Reject Guest Request Error for " + notification.Participant.Guest.Email);
                        }));
                    }

                    var args = new MultipleJoinParticipantArgs()
                    {
                        ParticipantID = notification.Participant.ParticipantId
                    };
                    RemoveNotification(args);
                });
        }

        void notification_AcceptInvokeEvent(object sender, EventArgs e)
        {
            var notification = sender as GuestJoinNotifyMessageViewModel;

            // No callback is passed, so the notice is removed at once without waiting for the
            // result of the accept.
            MeetingModel.MCClient.AcceptGuestJoin(notification.Participant.ParticipantId, null);
            MultipleJoinParticipantArgs args = new MultipleJoinParticipantArgs()
            {
                ParticipantID = notification.Participant.ParticipantId
            };
            RemoveNotification(args);
        }

        /// <summary>
        /// The Guid is the participant id. Without a ClientID, all of that participant's tracked
        /// notices are closed.
        /// </summary>
        void MeetingModel_GuestJoinRequestCancelledNotification(object sender, Guid e)
        {
            MultipleJoinParticipantArgs args = new MultipleJoinParticipantArgs()
            {
                ParticipantID = e
            };
            RemoveNotification(args);
        }

        /// <summary>
        /// Also handles DesktopShareScreenShotNotification, so both events show the same
        /// screen-capture text.
        /// </summary>
        void MeetingModel_ScreenCaptureSuccess(object sender, EventArgs e)
        {
            string msg = Strings.Notification_ScreenCaptureTaken;
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyInfoMessageViewModel(msg) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        void MeetingModel_MultipleJoinVideoConferenceChangeNotification(object sender, bool e)
        {
            // The boolean selects the on or off text for the multi-join video conference change.
            string msg = e ? Strings.MultipleJoin_VideoConferenceChangedToOn : Strings.MultipleJoin_VideoConferenceChangedToOff;
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyInfoMessageViewModel(msg) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Earlier chat notices are cleared first, so a burst of messages leaves only the newest
        /// one on screen.
        /// </summary>
        private void MeetingModel_ChatMessageReceivedNotification(object sender, ChatMessageReceivedNotificationShowArgs e)
        {
            RemoveChatMessageReceivedNotification();

            var Notification = new ChatMessageReceiveNotifyMessageViewModel(e.Participant, e.ChatMessage.Message, e.ChatID, true);
            Notification.OpenMessageEvent += Notification_OpenMessageEvent;

            ShowChatMessageReceiveNotifiation(e.Participant.ParticipantId, Notification);
        }

        /// <summary>
        /// Clearing the chat notices before opening the chat means the notice that was clicked
        /// closes together with any others.
        /// </summary>
        void Notification_OpenMessageEvent(object sender, object[] chatMessageObj)
        {
            RemoveChatMessageReceivedNotification();

            MeetingModel.OpenChatMessageReceived(chatMessageObj);
        }

        /// <summary>
        /// Chat notices go to the App's chat host and are tracked only in
        /// NotificationChatMessageReceived, apart from participant notices.
        /// </summary>
        private void ShowChatMessageReceiveNotifiation(Guid id, ChatMessageReceiveNotifyMessageViewModel notification)
        {
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                ChatReceivedMessageNotificationWindow notifycationWindow = new ChatReceivedMessageNotificationWindow(notification);

                ShownNotificationList items = new ShownNotificationList()
                {
                    ParticipantID = id,
                    NotifyMessageVM = notification
                };

                NotificationChatMessageReceived.Add(items);
                ((App)Application.Current).chatMessageReceivedWindow.AddNotification(notifycationWindow);
            }));
        }

        /// <summary>
        /// Opening the chat panel dismisses pending chat notices.
        /// </summary>
        void MeetingModel_ChatPanelIsOpened(object sender, EventArgs e)
        {
            RemoveChatMessageReceivedNotification();
        }

        void MeetingModel_RemoteDesktopCaptureNotificationMessage(object sender, ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult e)
        {
            string msg = string.Empty;
            // Any result other than Success shows the generic remote-capture failure text.
            if (e == ProtoBuf.Message.RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Success)
            {
                msg = Strings.DesktopCapture_OngoingMeeting_RemoteCapture;
            }
            else
            {
                msg = Strings.DesktopCapture_OngoingMeeting_RemoteCapture_Failed;
            }
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyInfoMessageViewModel(msg) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        void MeetingModel_RemoteDesktopCaptureResultNotificationMessage(object sender, DesktopCaptureResultNotificationEventArgs e)
        {
            string message = null;
            string icon = "/MelviNor;component/Resources/Menu/present.png";
            string backgroundColor = "#808080";

            // Four failure results share one text, and upload failure, another upload in progress
            // and cancellation each have their own. A result not listed leaves message null, and
            // no notice is shown.
            switch (e.OperationResult)
            {
                case ProtoBuf.Message.DesktopCaptureNotificationResult.Unknown:
                case ProtoBuf.Message.DesktopCaptureNotificationResult.DesktopCaptureFailed:
                case ProtoBuf.Message.DesktopCaptureNotificationResult.NoRights:
                case ProtoBuf.Message.DesktopCaptureNotificationResult.OtherError:
                    message = Strings.DesktopCapture_OngoingMeeting_RemoteCapture_Failed;
                    break;
                case ProtoBuf.Message.DesktopCaptureNotificationResult.UploadFailed:
                    message = Strings.DesktopCapture_OngoingMeeting_RemoteCapture_Failed_Upload;
                    break;
                case ProtoBuf.Message.DesktopCaptureNotificationResult.OtherUploading:
                    message = Strings.DesktopCapture_OngoingMeeting_RemoteCapture_Failed_OtherUploading;
                    break;
                case ProtoBuf.Message.DesktopCaptureNotificationResult.Canceled:
                    message = Strings.DesktopCapture_OngoingMeeting_RequestCancelled;
                    break;
            }

            if (message != null)
            {
                var Notification = new DeviceStateNotifyMessageViewModel(message, icon, backgroundColor);

                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(Notification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// Uses the photoshoot success slot and its Yes handler, so accepting this notice also
        /// calls ShowNewPhotoshoot with the event's Guid.
        /// </summary>
        void MeetingModel_RemoteDesktopCaptureResultSuccess(object sender, Guid e)
        {
            string message = Strings.DesktopCapture_OngoingMeeting_RemoteCapture_Success;

            string background = "#1E8FA8";

            if (message != null)
            {
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    ClearPhotoshootSuccessNotify();

                    photoshootSuccessNotifyMessageViewModel = new PhotoshootSuccessNotifyMessageViewModel(message, background, e);
                    photoshootSuccessNotifyMessageViewModel.YesInvokeEvent += photoshootSuccessNotifyMessageViewModel_YesInvokeEvent;

                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(photoshootSuccessNotifyMessageViewModel);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        void MeetingModel_RequestPhotoshootResponseSuccessNotification(object sender, EventArgs e)
        {
            string msg = Strings.PhotoShoot_Request_Success;
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(new NotifyInfoMessageViewModel(msg) { AutoClose = true });
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// A successful answer shows an info notice, and a failed one shows the plain notice type;
        /// both carry the message from the event.
        /// </summary>
        void MeetingModel_AnswerResultNotification(object sender, AnswerResultNotificationEventArgs args)
        {
            if (!args.IsSuccess)
            {
                var answerNotification = new NotifyMessageViewModel(args.Message) { AutoClose = true };
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(answerNotification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
            else
            {
                var answerNotification = new NotifyInfoMessageViewModel(args.Message) { AutoClose = true };
                this.GetDispatcher().BeginInvoke((Action)(() =>
                {
                    MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(answerNotification);
                    ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
                }));
            }
        }

        /// <summary>
        /// The four survey handlers below differ only in the text. Each builds a new auto-closing
        /// notice per error.
        /// </summary>
        void MeetingModel_StartSurveyErrorResponseNotification(object sender, MeetingController.EventArguments.StartSurveyResponseEventArgs e)
        {
            string msg = Strings.Survey_Start_Err;
            var startSurveyErrorNotification = new NotifyMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(startSurveyErrorNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        void MeetingModel_EndSurveyErrorResponseNotification(object sender, MeetingController.EventArguments.EndSurveyResponseEventArgs e)
        {
            string msg = Strings.Survey_End_Err;
            var endSurveyErrorNotification = new NotifyMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(endSurveyErrorNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }
        void MeetingModel_ShowSummaryErrorResponseNotification(object sender, MeetingController.EventArguments.ShowSummaryResponseEventArgs e)
        {
            string msg = Strings.Survey_Summary_Err_Open;

            var showSummaryErrorResponseNotification = new NotifyMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(showSummaryErrorResponseNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }
        void MeetingModel_CloseSummaryErrorResponseNotification(object sender, MeetingController.EventArguments.CloseSummaryResponseEventArgs e)
        {
            string msg = Strings.Survey_Summary_Err_Close;

            var closeSummaryErrorResponseNotification = new NotifyMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(closeSummaryErrorResponseNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// The event string is shown as the notice text.
        /// </summary>
        void MeetingModel_MaxSelectableOptionReachedNotification(object sender, string e)
        {
            var maxSelectableOptionReachedNotification = new NotifyMessageViewModel(e) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(maxSelectableOptionReachedNotification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Does nothing if no talking notice is stored for the id. Otherwise it closes the notice
        /// and drops the entry.
        /// </summary>
        void RemoveTalkingNotification(Guid e)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                NotifyMessageViewModel viewModel;
                if (NotificationsTalkingParticipant.TryGetValue(e, out viewModel))
                {
                    viewModel.Close();
                    NotificationsTalkingParticipant.Remove(e);
                }

            }));
        }

        /// <summary>
        /// Closes and forgets participant notifications. With a ClientID, only the first raise-hand
        /// notification whose ClientID matches is closed and removed, and the method returns right
        /// after it. Without a ClientID, every entry for the participant is closed and taken out
        /// of the list. Ids are compared as strings,
        /// so Guids and other id types match by their text form.
        /// </summary>
        void RemoveNotification(MultipleJoinParticipantArgs args)
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                if (args.ClientID != null)
                {
                    var items = NotificationsParticipant.Where(n =>
                            n.ParticipantID.ToString() == args.ParticipantID.ToString()
                            && n.NotifyMessageVM is RaiseHandNotifyMessageViewModel);
                    foreach (ShownNotificationList item in items)
                    {
                        RaiseHandNotifyMessageViewModel vm = item.NotifyMessageVM as RaiseHandNotifyMessageViewModel;
                        if (vm != null && vm.ClientID != null && vm.ClientID.ToString() == args.ClientID.ToString())
                        {
                            vm.Close();
                            NotificationsParticipant.Remove(item);
                            return;
                        }
                    }
                }
                else if (NotificationsParticipant.Any(n =>
                    n.ParticipantID.ToString() == args.ParticipantID.ToString()))
                {
                    // ToList takes a snapshot of the matching entries before any Close call runs.
                    foreach (ShownNotificationList item in NotificationsParticipant.Where(n =>
                           n.ParticipantID.ToString() == args.ParticipantID.ToString()).ToList())
                    {
                        item.NotifyMessageVM.Close();
                    }
                    // Removes all entries matching the predicate, each closed above.
                    NotificationsParticipant.Remove(n => n.ParticipantID.ToString() == args.ParticipantID.ToString());
                }
            }));
        }

        /// <summary>
        /// Closes and empties the participant list, the talking dictionary and the chat list, in
        /// that order, inside one dispatcher action.
        /// </summary>
        void CloseAllNotifications()
        {
            Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
             {
                 foreach (ShownNotificationList notification in NotificationsParticipant)
                 {
                     notification.NotifyMessageVM.Close();
                 }
                 NotificationsParticipant.Clear();

                 foreach (NotifyMessageViewModel notification in NotificationsTalkingParticipant.Values)
                 {
                     notification.Close();
                 }
                 NotificationsTalkingParticipant.Clear();

                 foreach (ShownNotificationList notification in NotificationChatMessageReceived)
                 {
                     notification.NotifyMessageVM.Close();
                 }
                 NotificationChatMessageReceived.Clear();
             }));
        }

        /// <summary>
        /// Closes every tracked chat notice, then empties the list.
        /// </summary>
        void RemoveChatMessageReceivedNotification()
        {
            Application.Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                foreach (ShownNotificationList notification in NotificationChatMessageReceived)
                {
                    notification.NotifyMessageVM.Close();
                }
                NotificationChatMessageReceived.Clear();
            }));
        }

        /// <summary>
        /// Returns the first guest-join notice tracked for the id, or null when none is tracked.
        /// </summary>
        private GuestJoinNotifyMessageViewModel GetGuestNotification(Guid id)
        {
            ShownNotificationList item =
                NotificationsParticipant.FirstOrDefault(
                    n => n.ParticipantID.ToString() == id.ToString()
                        && n.NotifyMessageVM is GuestJoinNotifyMessageViewModel);
            if (item != null)
            {
                return (GuestJoinNotifyMessageViewModel)(item.NotifyMessageVM);
            }
            return null;
        }

        /// <summary>
        /// Only the first raise-hand entry for the participant is inspected. Without multi-join it
        /// is returned as is. With multi-join it is returned only when args carries a ClientID that
        /// matches the entry's ClientID as text, and otherwise the result is null.
        /// </summary>
        private RaiseHandNotifyMessageViewModel GetRaiseHandNotification(MultipleJoinParticipantArgs args)
        {
            ShownNotificationList item = NotificationsParticipant.FirstOrDefault(
                    n => n.ParticipantID.ToString() == args.ParticipantID.ToString()
                        && n.NotifyMessageVM is RaiseHandNotifyMessageViewModel);
            if (item != null)
            {
                if (MeetingModel.MultipleJoinClientID != null)
                {
                    RaiseHandNotifyMessageViewModel vm = (RaiseHandNotifyMessageViewModel)(item.NotifyMessageVM);
                    if (args.ClientID != null && vm != null) {
                        if (vm.ClientID.ToString() == args.ClientID.ToString())
                        {
                            return vm;
                        }
                    }
                }
                else
                {
                    return (RaiseHandNotifyMessageViewModel)(item.NotifyMessageVM);
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first presenter-changed notice tracked for the id, or null.
        /// </summary>
        private PresenterChangedNotifyMessageViewModel GetRaiseHandPresentingNotification(Guid id)
        {
            ShownNotificationList item =
                NotificationsParticipant.FirstOrDefault(
                    n => n.ParticipantID.ToString() == id.ToString()
                        && n.NotifyMessageVM is PresenterChangedNotifyMessageViewModel);
            if (item != null)
            {
                return (PresenterChangedNotifyMessageViewModel)(item.NotifyMessageVM);
            }
            return null;
        }

        /// <summary>
        /// A successful add shows an info notice; a failure shows the plain notice type with the
        /// error text.
        /// </summary>
        void MeetingModel_AddWhiteboardNotification(object sender, bool isAdded)
        {
            string msg = isAdded ? Strings.AddWhiteboard_Message_Added 
                : Strings.AddWhiteboard_Message_Error;
            
            NotifyMessageViewModel notification = isAdded
                ? new NotifyInfoMessageViewModel(msg) { AutoClose = true }
                : new NotifyMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                MeetingNotificationWindow MeetingNotificationWindow = new MeetingNotificationWindow(notification);
                ((App)Application.Current).notificationWindow.AddNotification(MeetingNotificationWindow);
            }));
        }

        /// <summary>
        /// Shown as an auto-closing info notice.
        /// </summary>
        void MeetingModel_LocalRecordStoppedNotification(object sender, EventArgs e)
        {
            string message = Strings.LocalRecord_RecordingStopped;
            NotifyMessageViewModel localRecordStoppedNotification = new NotifyInfoMessageViewModel(message) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                var window = new MeetingNotificationWindow(localRecordStoppedNotification);
                ((App)Application.Current).notificationWindow.AddNotification(window);
            }));
        }

        /// <summary>
        /// The error text from the event is shown as an auto-closing alert.
        /// </summary>
        void MeetingModel_LocalRecordErrorNotification(object sender, string msg)
        {
            var localRecordErrorNotification = new NotifyAlertMessageViewModel(msg) { AutoClose = true };
            this.GetDispatcher().BeginInvoke((Action)(() =>
            {
                var window = new MeetingNotificationWindow(localRecordErrorNotification);
                ((App)Application.Current).notificationWindow.AddNotification(window);
            }));
        }
    }
}
