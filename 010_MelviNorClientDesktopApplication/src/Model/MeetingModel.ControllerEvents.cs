/*
 * Connects the meeting-controller client's notifications to this model's handlers and turns the
 * incoming ones into participant, recording and video-control state changes. It also forwards
 * outgoing video, microphone, recording and TV-device requests to the client as awaitable calls.
 * CreateMCClient first drops the old subscriptions, then builds a new client and subscribes every
 * handler to it through RegisterEvent. Most participant handlers look the participant up by id in
 * Participants and return quietly when nothing matches. Two handlers move their work onto the WPF
 * dispatcher with BeginInvoke, while the rest change Participants on the thread that raised the
 * event. The voice control model is hooked up separately, and its setting-failure event is raised
 * again from this model.
 */
using NamedPipes;
using ProtoBuf.Message;
using ProtoBufMessages;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net.NetworkInformation;
using System.Runtime.CompilerServices;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MelviNor;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;
using Application = System.Windows.Application;
using log4net;
using MelviNor.Client.Desktop.Application.ViewModel;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.Model
{
    partial class MeetingModel : ModelBase, IAppShareModeEventListener, IDesktopCaptureEventListener, IFootnoteController, ILinkEventListener, ILocalRecordController, IWV2AudioRecordingController, ISurveyClientController, ICollaborationEventListener, INotePageItemsEventListener, IPageGuideController, IFileOperationModelEventListener, ISyncAllEventListener, IChangeMeetingModeEventListener, ITOPageViewListener, VoiceEventListener, MelviNor.Client.Desktop.Application.Model.Data.IMediaNavigateEventListener, MelviNor.Client.Desktop.Application.Model.Data.IUserOperateEventListener, ILaserPointerEventListener, MelviNor.Client.Desktop.Application.Model.Data.INavigateEventListener, MelviNor.Client.Desktop.Application.Model.Data.INoteImageItemEventListener, MelviNor.Client.Desktop.Application.Model.Data.INoteItemEventListener, MelviNor.Client.Desktop.Application.Model.Data.IContentEventListener, MelviNor.Client.Desktop.Application.Model.Data.INoteEventListener, MelviNor.Client.Desktop.Application.Model.Data.INotePageEventListener, MelviNor.Client.Desktop.Application.Model.Data.INoteTextItemEventListener, IToolbarController, IChatClientController, IBookmarkController
    {
        /// <summary>
        /// Subscribes this model's handlers to the given client's events; CreateMCClient calls it
        /// right after creating the client. Each += adds another delegate, so calling it twice on
        /// the same client would run every handler twice per notification.
        /// </summary>
        private void RegisterEvent(IMeetingControllerClient mc)
        {
            mc.LeaveNotificationReceived += MCClient_LeaveNotificationReceived;
            mc.Disconnected += MCClient_Disconnected;
            mc.TextOperationMessageReceived += MCClient_TextOperationMessageReceived;
            mc.ListOfFilesUpdated += MCClient_ListOfFilesUpdated;
            mc.ListOfParticipantsUpdated += MCClient_ListOfParticipantsUpdated;
            mc.MeetingStarted += mcClient_MeetingStarted;
            mc.MeetingEnded += mcClient_MeetingEnded;
            mc.NavigateNotificationReceived += MCClient_NavigateNotificationReceived;
            mc.MediaNavigateNotificationReceived += MCClient_MediaNavigateNotificationReceived;
            mc.JoinNotificationReceived += MCClient_JoinNotificationReceived;
            mc.KickNotifyDataReceived += MCClient_KickNotifyDataReceived;
            // The explicit EventHandler constructions below subscribe this model's repository_
            // methods and behave the same as the method-group form used for the other events.
            mc.CancelRaiseHandNotificationReceived += new EventHandler<CancelRaiseHandNotificationEventArgs>(this.repository_CancelRaiseHandNotification);
            mc.DirectNominatePresenterNotificationReceived += new EventHandler<DirectNominationNotificationEventArgs>(this.repository_DirectNominatePresenterNotification);
            mc.ApproveRaiseHandNotificationReceived += new EventHandler<ApproveRaiseHandNotificationEventArgs>(this.repository_ApproveRaiseHandNotification);
            mc.FinishPresenterRaiseHandNotificationReceived += new EventHandler<FinishPresenterRaiseHandNotificationEventArgs>(this.repository_FinishPresenterRaiseHandNotification);
            mc.StepBackNotificationReceived += new EventHandler<StepBackNotificationEventArgs>(this.repository_StepBackNotification);
            mc.StepInAsPresenterNotificationReceived += new EventHandler<StepInAsPresenterNotificationEventArgs>(this.repository_StepInAsPresenterNotification);
            mc.RaiseHandNotificationReceived += MCClient_RaiseHandNotificationReceived;
            mc.GuestJoinRequestNotificationReceived += MCClient_GuestJoinRequestNotificationReceived;
            mc.GuestJoinRequestCancelledNotificationReceived += MCClient_GuestJoinRequestCancelledNotificationReceived;
            mc.GuestAutoJoinSettingNotificationReceived += Mc_GuestAutoJoinSettingNotificationReceived;
            mc.AddNoteNotificationReceived += MCClient_AddNoteNotificationReceived;
            mc.UpdateNotePageItemsNotificationReceived += MCClient_UpdateNotePageItemsNotificationReceived;
            mc.PlaceLaserPointerNotificationReceived += MCClient_PlaceLaserPointerNotificationReceived;
            mc.StopLaserPointerNotificationReceived += MCClient_StopLaserPointerNotificationReceived;
            mc.CollaborateNotificationReceived += MCClient_CollaborateNotificationReceived;
            mc.UpdateNotePageListNotificationReceived += MCClient_UpdateNotePageListNotificationReceived;
            mc.DeleteNotePageNotificationReceived += MCClient_DeleteNotePageNotificationReceived;
            mc.SystemNotificationReceived += SystemNotificationReceived;
            mc.ChangeMeetingModeNotificationReceived += mc_ChangeMeetingModeNotificationReceived;
            mc.SyncAllNotificationReceived += mc_SyncAllNotificationReceived;
            mc.SetMicrophoneMuteNotificationReceived += mc_SetMicrophoneMuteNotificationReceived;
            mc.SetVideoChannelNotificationReceived += mc_SetVideoChannelNotificationReceived;
            mc.VideoControlModeChangedNotificationReceived += mc_VideoControlModeChangedNotificationReceived;
            mc.JoinVideoMeetingNotificationReceived += mc_JoinVideoMeetingNotificationReceived;
            mc.PresenterSyncModeNotificationReceived += mc_PresenterSyncModeNotificationReceived;
            mc.VideoAutoSwitchingNotificationReceived += Mc_VideoAutoSwitchingNotificationReceived;
            mc.VideoDisplayNumberForControlNotificationReceived += Mc_VideoDisplayNumberForControlNotificationReceived;
            mc.VideoDisplayNumberNotificationReceived += Mc_VideoDisplayNumberNotificationReceived;
            mc.DisconnectTVConferenceDeviceNotificationReceived += mc_DisconnectTVConferenceDeviceNotificationReceived;
            mc.RecordNotificationReceived += mc_RecordNotificationReceived;
            mc.TVConferenceDeviceMediaChannelStatusNotificationReceived += Mc_TVConferenceDeviceMediaChannelStatusNotificationReceived;

            // Handler names do not always match the event: ChatCreate goes to
            // mc_ChatInfoNotificationReceived, and ChatSendMessage goes to
            // mc_ChatMessageNotificationReceived.
            mc.ChatCreateNotificationReceived += mc_ChatInfoNotificationReceived;
            mc.ChatCreateStateChangedNotificationReceived += mc_ChatCreateStateChangedNotificationReceived;
            mc.ChatParticipantChangedNotificationReceived += mc_ChatParticipantChangedNotificationReceived;
            mc.ChatSendMessageNotificationReceived += mc_ChatMessageNotificationReceived;
            mc.ChatSendMessageStateChangedNotificationReceived += mc_ChatSendMessageStateChangedNotificationReceived;
            mc.ChatControlNotificationReceived += mc_ChatControlNotificationReceived;
            mc.ConferenceJoinControlNotificationReceived += mc_ConferenceJoinControlNotificationReceived;
            mc.MessageNotificationReceived += mc_MessageNotificationReceived;
            mc.OpenFootnoteNotificationReceived += mc_OpenFootnoteNotificationReceived;
            mc.CloseFootnoteNotificationReceived += mc_CloseFootnoteNotificationReceived;
            mc.ShowShareNoteNotificationReceived += mc_ShowShareNoteNotificationReceived;
            mc.HideShareNoteNotificationReceived += mc_HideShareNoteNotificationReceived;
            mc.PhotoshootNotificationReceived += mc_PhotoshootNotificationReceived;
            mc.PhotoshootResultNotificationReceived += mc_PhotoshootResultNotificationReceived;
            mc.ControlConferencingNotificationReceived += mc_ControlConferencingNotificationReceived;
            mc.ActionNotificationReceived += mc_ActionNotificationReceived;
            mc.DesktopCaptureNotificationReceived += mc_DesktopCaptureNotificationReceived;
            mc.DesktopCaptureResultNotificationReceived += mc_DesktopCaptureResultNotificationReceived;
            mc.StartSurveyNotificationReceived += Mc_StartSurveyNotificationReceived;
            mc.EndSurveyNotificationReceived += Mc_EndSurveyNotificationReceived;
            mc.ShowSummaryNotificationReceived += Mc_ShowSummaryNotificationReceived;
            mc.CloseSummaryNotificationReceived += Mc_CloseSummaryNotificationReceived;
            mc.LocalRecordStatusNotificationReceived += Mc_LocalRecordStatusNotificationReceived;
        }

        /// <summary>
        /// Applies a TV conference device's media channel status on the UI thread, and only when
        /// this client is the facilitator.
        /// </summary>
        private void Mc_TVConferenceDeviceMediaChannelStatusNotificationReceived(object sender, TVConferenceDeviceMediaChannelStatusNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A null result passes through the cast, but a matching participant that is not a
                // TVConferenceParticipant makes the cast throw inside the dispatcher callback.
                TVConferenceParticipant tv = (TVConferenceParticipant)Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantGuid);
                if (tv == null)
                {
                    return;
                }
                // Non-facilitators ignore the status, so their view of the device's channels is
                // not updated.
                if (!self.IsFacilitator)
                {
                    return;
                }
                // The protobuf channel type is converted to the client-side media channel type
                // before the update.
                UpdateTVConferenceMediaChannelStatus(tv, ProtoBufHelper.ToMediaChannelType(e.MediaChannelStatus.ChannelType), e.MediaChannelStatus.Status);
            }));
        }

        /// <summary>
        /// Removes a disconnected TV conference device from the participant list, on the thread
        /// that raised the event rather than through the dispatcher.
        /// </summary>
        private void mc_DisconnectTVConferenceDeviceNotificationReceived(object sender, DisconnectTVConferenceDeviceNotificationEventArgs e)
        {
            var tp = Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantGuid);
            if (tp != null)
            {
                Participants.Remove(tp);
                if (self.IsFacilitator)
                {
                    // Only the facilitator sees the disconnect message, which is filled in with
                    // the device participant's display name.
                    FireNotificationMessage(string.Format(Strings.TVConference_Disconnected_Message, tp.User.DisplayName));
                }
            }
            // Raised even when no participant matched the id, so listeners refresh on every
            // disconnect notification.
            FireParticipantsChanged();
        }

        /// <summary>
        /// Updates the recording state from the server. The profile is replaced only when recording
        /// starts, so after a stop RecordingProfile still holds the last profile used.
        /// </summary>
        private void mc_RecordNotificationReceived(object sender, RecordNotificationEventArgs e)
        {
            IsRecording = e.IsRecording;
            if (IsRecording == true)
            {
                RecordingProfile = e.Profile;
            }
            // A stop with cause None shows nothing. Among the real causes, only streaming-server
            // maintenance produces a user message, and any other cause stops recording silently.
            if (!e.IsRecording && e.Cause != RecordNotification.RecordStoppedCause.None)
            {
                if (e.Cause == RecordNotification.RecordStoppedCause.StreamingServerMaintenece)
                {
                    FireNotificationMessage(Strings.Video_Record_Is_Stopped_From_Server);
                }
            }
        }

        private void mc_PresenterSyncModeNotificationReceived(object sender, PresenterSyncModeNotificationEventArgs e)
        {
            // The server's presenter priority enum is stored as its integer value.
            VoiceControlModel.PresenterPriority = (int)e.PresenterPriority;
        }

        /// <summary>
        /// Records whether a participant joined the video meeting, applying the change on the UI
        /// thread.
        /// </summary>
        private void mc_JoinVideoMeetingNotificationReceived(object sender, JoinVideoMeetingNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                try
                {

                    // Any exception inside the callback is caught and logged, so it does not
                    // escape into the dispatcher.
                    var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantId);
                    if (participant == null)
                    {
                        return;
                    }
                    participant.JoinVideoMeeting = e.JoinVideoMeeting;
                    // The server-side camera and mic status is pushed only for this client's own
                    // participant, and only when its rules allow controlling video, mic and
                    // camera. The values come from the participant's current CameraOn and MicOn,
                    // not from the event.
                    if (Self.ParticipantId == e.ParticipantId && SelfParticipant.ParticipantRules.ControlVideoMicAndCamera)
                    {
                        VoiceControlModel.SetServerCameraStatus(participant.CameraOn);
                        VoiceControlModel.SetServerMicStatus(participant.MicOn);
                    }
                }
                catch (Exception ex)
                {
                    logger.Error(ex.Message, ex);
                }
            }));
        }

        /// <summary>
        /// Runs in a fixed order: the voice model switches mode first, subscribers are notified
        /// next, and then this client's current camera and mic state is sent again so the voice
        /// model matches the new mode.
        /// </summary>
        private void mc_VideoControlModeChangedNotificationReceived(object sender, VideoControlModeChangedNotificationEventArgs e)
        {
            VoiceControlModel.VideoControlModeChanged(e.VideoContorolMode);
            EventHandlerHelper.RaiseEvent(VideoControlModeChangedNotification, this, () => e.VideoContorolMode);
            VoiceControlModel.SetServerCameraStatus(Self.CameraOn);
            VoiceControlModel.SetServerMicStatus(Self.MicOn);
        }

        /// <summary>
        /// Applies a server-side camera change and display-priority change for one participant.
        /// Unknown ids are ignored.
        /// </summary>
        private void mc_SetVideoChannelNotificationReceived(object sender, SetVideoChannelNotificationEventArgs e)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantId);
            if (participant == null)
            {
                return;
            }
            // The camera state is written, the self status pushed and the event raised only when
            // the value actually changes, so repeated notifications do not raise duplicate events.
            if (participant.CameraOn != e.CameraOn)
            {
                participant.CameraOn = e.CameraOn;
                if (Self.ParticipantId == e.ParticipantId)
                {
                    VoiceControlModel.SetServerCameraStatus(e.CameraOn);
                }
                EventHandlerHelper.RaiseEvent(SetVideoChannelNotification, this, e);
            }
            // A positive priority is stored as it is, while zero is stored as 10000. For example,
            // a priority of 3 becomes 3 and a priority of 0 becomes 10000. The comparison uses the
            // raw value, so a 0 arriving for a participant already at 10000 writes 10000 again.
            if (participant.ShowCameraPriority != e.VideoDisplayPriority)
            {
                if (e.VideoDisplayPriority > 0)
                {
                    participant.ShowCameraPriority = (int)e.VideoDisplayPriority;
                }
                else
                {
                    participant.ShowCameraPriority = 10000;
                }
            }
        }

        /// <summary>
        /// Applies a server-side mic mute change. Unlike the camera handler, it writes the value
        /// and raises the event on every notification, even when MicOn is unchanged.
        /// </summary>
        private void mc_SetMicrophoneMuteNotificationReceived(object sender, SetMicrophoneMuteNotificationEventArgs e)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantId);
            if (participant == null)
            {
                return;
            }
            // Only this client's own mic change is forwarded to the voice model; other
            // participants only have their MicOn flag updated.
            participant.MicOn = e.MicOn;
            if (Self.ParticipantId == e.ParticipantId)
            {
                VoiceControlModel.SetServerMicStatus(e.MicOn);
            }
            EventHandlerHelper.RaiseEvent(SetMicrophoneMuteNotification, this, e);
        }

        /// <summary>
        /// Each Publish method awaits the matching call on the current MCClient and returns its
        /// response arguments, so exceptions from the client reach the caller. MCClient must
        /// already exist through CreateMCClient.
        /// </summary>
        public async Task<VideoControlModeChangedResponseEventArgs> PublishVideoControlModeChangeRequest(VideoControlMode videoControlMode)
        {
            return await MCClient.VideoControlModeChangedRequestAsync(videoControlMode);
        }

        public async Task<SetVideoChannelResponseEventArgs> PublishSetVideoChannelRequest(Guid participantId, bool cameraOn)
        {
            return await MCClient.SetVideoChannelRequestAsync(participantId, cameraOn);
        }

        public async Task<SetMicrophoneMuteResponseEventArgs> PublishSetMicrophoneMuteRequest(Guid participantId, bool micOn)
        {
            return await MCClient.SetMicrophoneMuteRequestAsync(participantId, micOn);
        }

        /// <summary>
        /// The list order is sent to the server as it is; the priorities that come back arrive
        /// through the SetVideoChannel notifications handled above.
        /// </summary>
        public async Task<SetVideoDisplayPriorityResponseEventArgs> PublishSetVideoDisplayPriorityRequest(List<Guid> participantList)
        {
            return await MCClient.SetVideoDisplayPriorityRequestAsync(participantList);
        }

        public async Task<PresenterSyncModeResponseEventArgs> PublishPresenterSyncModeRequest(uint number)
        {
            return await MCClient.PresenterSyncModeRequestAsync(number);
        }

        public async Task<RequestStartRecordResponseEventArgs> PublishStartRecordRequest(string profile)
        {
            return await MCClient.RequestStartRecordAsync(profile);
        }

        public async Task<RequestStopRecordResponseEventArgs> PublishStopRecordRequest()
        {
            return await MCClient.RequestStopRecordAsync();
        }

        public async Task<ConnectTVConferenceDeviceResponseEventArgs> PublishConnectTVConferenceDeviceRequest(string profileId, string deviceConnectString, string deviceDisplayName)
        {
            return await MCClient.ConnectTVConferenceDeviceRequestAsync(profileId, deviceConnectString, deviceDisplayName);
        }

        /// <summary>
        /// Unlike its neighbours, this method and the two after it carry the Async suffix, but they
        /// work in exactly the same way.
        /// </summary>
        public async Task<DisconnectTVConferenceDeviceResponseEventArgs> PublishDisconnectTVConferenceDeviceRequestAsync(Guid id)
        {
            return await MCClient.DisconnectTVConferenceDeviceRequestAsync(id);
        }

        public async Task<VideoAutoSwitchingResponseEventArgs> PublishVideoAutoSwitchingRequestAsync(VideoAutoSwitching videoAutoSwiching)
        {
            return await MCClient.VideoAutoSwitchingRequestAsync(videoAutoSwiching);
        }

        public async Task<SetVideoDisplayNumberResponseEventArgs> PublishSetVideoDisplayNumberRequestAsync(uint participantNumber, uint facilitatorNumber)
        {
            return await MCClient.SetVideoDisplayNumberRequestAsync(participantNumber, facilitatorNumber);
        }

        /// <summary>
        /// Subscribes to the voice model's message and setting-failure events; a null voice model
        /// is skipped.
        /// </summary>
        private void RegisterEvent(VoiceControlModel voice)
        {
            if (voice != null)
            {
                voice.OnMessageReceived += MCClient_VoicemeetingMessageReceived;
                voice.SettingFailedNotificationEvent += voice_SettingFailedNotificationEvent;
            }
        }

        /// <summary>
        /// Raises the voice model's setting failure again as this model's
        /// SettingFailedNotification, with the same event arguments.
        /// </summary>
        void voice_SettingFailedNotificationEvent(object sender, ViewModel.NotifyMessages.SettingFailedNotificationEventArgs e)
        {
            EventHandlerHelper.RaiseEvent(SettingFailedNotification, this, e);
        }

        /// <summary>
        /// Reverses RegisterEvent(VoiceControlModel) with the same null check, so both methods must
        /// list the same handlers.
        /// </summary>
        private void UnRegisterEvent(VoiceControlModel voice)
        {
            if (voice != null)
            {
                voice.OnMessageReceived -= MCClient_VoicemeetingMessageReceived;
                voice.SettingFailedNotificationEvent -= voice_SettingFailedNotificationEvent;
            }
        }

        /// <summary>
        /// Replaces the meeting-controller client. Old subscriptions are removed before the new
        /// instance is created and subscribed, and participantMode is then given the current
        /// meeting status. The isReconnect flag is passed to the client's constructor.
        /// </summary>
        private void CreateMCClient(bool isReconnect = false)
        {
            UnRegisterEvents();
            MCClient = new MeetingControllerClient(logger, isReconnect);
            RegisterEvent(MCClient);
            participantMode.ChangeMeetingStatus(MeetingStatus);
        }

        /// <summary>
        /// Backs out of a guest's pending join: the status is reset to None, then the model
        /// switches to end mode, and only then is the controller connection dropped.
        /// </summary>
        public void CancleGuestRequestJoinMeeting()
        {
            MeetingStatus = MeetingStatusType.None;
            ChangeToEndMode();
            DisconectMC();
        }

        /// <summary>
        /// Ignores cancellation ids that are not in Participants, and otherwise passes the guest's
        /// Guid on to subscribers.
        /// </summary>
        private void MCClient_GuestJoinRequestCancelledNotificationReceived(object sender, Guid e)
        {
            if (Participants.FirstOrDefault(p => p.ParticipantId == e) == null)
            {
                return;
            }
            EventHandlerHelper.RaiseEvent(GuestJoinRequestCancelledNotification, this, () => e);
        }

        /// <summary>
        /// Forwards a guest join request only when the requesting participant is already in
        /// Participants.
        /// </summary>
        private void MCClient_GuestJoinRequestNotificationReceived(object sender, GuestJoinRequestNotificationEventArgs e)
        {
            if (Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantId) == null)
            {
                return;
            }
            EventHandlerHelper.RaiseEvent(GuestJoinRequestNotification, this, () => e);
        }

        /// <summary>
        /// Hands the note-page deletion to the model's own DeleteNotePageNotificationReceived
        /// method.
        /// </summary>
        private void MCClient_DeleteNotePageNotificationReceived(object sender, DeleteNotePageNotificationEventArgs e)
        {
            DeleteNotePageNotificationReceived(e);
        }
    }
}
