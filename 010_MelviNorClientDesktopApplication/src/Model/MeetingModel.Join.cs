using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State.PartcipantMode;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using JoinStatus = ProtoBuf.Message.JoinStatus;
using JoinResponseData = ProtoBuf.Message.JoinResponseData;
using MeetingFile = ProtoBuf.Message.MeetingFile;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// Joining and leaving: the meeting controller is reserved through the REST service, the
    /// client connects to it and joins, and the join response fills the model.
    /// </summary>
    internal partial class MeetingModel
    {
        /// <summary>
        /// The file a special contents viewer meeting carries its page definitions in.
        /// </summary>
        private const string SpecialContentsViewDefFileName = "SpecialContentsViewDef.conf";

        #region Join

        /// <summary>
        /// Joins the meeting as a user. A failure of the REST reservation or of the connection is
        /// handed to onException and reported as JoinError, so the caller can retry while the
        /// meeting controller is not ready yet (NotAcceptableException).
        /// </summary>
        public async Task<JoinStatus> JoinMeeting(Guid meetingId, bool isReconnect = false, bool useConferencingInMultipleJoin = true,
            Guid? clientIDBeforeReconnection = null, Action<Exception> onException = null, MeetingRoomType roomType = MeetingRoomType.SingleMeeting)
        {
            // Set before the first await, so they hold even when the join fails.
            MeetingId = meetingId;
            RoomType = roomType;
            // On a reconnect the status is left as it is, so the meeting does not go back to
            // Joining.
            if (!isReconnect)
            {
                MeetingStatus = MeetingStatusType.Joining;
            }

            // Fetched before the reservation, so the private notes are ready when the first file
            // list arrives.
            privateNotes = await FeachPrivateNoteList(meetingId);

            var reserved = await apiService.ReserveMeetingController(meetingId.ToString());
            if (reserved.HasError)
            {
                App.logger.ErrorFormat("JoinMeeting, ReserveMeetingController failed: {0}", reserved.DisplayErrorMessage);
                // The reservation's exception goes to onException, so the caller can tell why the
                // join failed.
                onException?.Invoke(reserved.Exception);
                return JoinStatus.JoinError;
            }

            var args = new JoinMeetingArgs
            {
                MeetingId = meetingId,
                EncryptionKey = new Guid(reserved.Result.EncryptionKey),
                Host = reserved.Result.Host,
                Port = reserved.Result.Port,
                ProxyURLMC = reserved.Result.ProxyUrl,
                UseConferencingInMultipleJoin = useConferencingInMultipleJoin,
                ClientIDBeforeReconnection = clientIDBeforeReconnection,
                EnableDesktopCaptureAtRemoteSide = ConfigModel.EnableDesktopCaptureAtRemoteSide,
                MachineName = Environment.MachineName,
            };

            return await ConnectAndJoin(args, new Guid(apiService.SessionID), isReconnect, onException);
        }

        /// <summary>
        /// Joins the meeting the guest logged in to, with the meeting controller the guest login
        /// returned.
        /// </summary>
        public Task<JoinStatus> GuestJoinMeeting()
        {
            return GuestJoinMeeting(false);
        }

        /// <summary>
        /// Joins again after the connection dropped. The meeting controller is reserved again
        /// first; its failure is thrown as a GuestLoginException so the caller can tell a server
        /// that is not ready from a session that is gone.
        /// </summary>
        public async Task<JoinStatus> GuestRejoinMeeting()
        {
            var guest = repository.ProfileModel.GuestProfile;
            var reserved = await apiService.ReserveMeetingController(guest.MeetingId);
            if (reserved.HasError)
            {
                throw new GuestLoginException(reserved.Exception, reserved.DisplayErrorMessage);
            }

            // GuestJoinMeeting reads host, port and key from the guest profile, so the new
            // reservation is handed to UpdateGuestDetail first.
            repository.UpdateGuestDetail(reserved.Result);
            return await GuestJoinMeeting(true);
        }

        private async Task<JoinStatus> GuestJoinMeeting(bool isReconnect)
        {
            var guest = repository.ProfileModel.GuestProfile;
            MeetingId = new Guid(guest.MeetingId);
            if (!isReconnect)
            {
                MeetingStatus = MeetingStatusType.Joining;
            }

            var args = new JoinMeetingArgs
            {
                MeetingId = MeetingId,
                EncryptionKey = new Guid(guest.EncryptionKey),
                Host = guest.MeetingServerName,
                Port = guest.MeetingServerPort,
                ProxyURLMC = guest.ProxyURLMC,
                UseConferencingInMultipleJoin = true,
                ClientIDBeforeReconnection = isReconnect ? OldClientID : (Guid?)null,
                EnableDesktopCaptureAtRemoteSide = ConfigModel.EnableDesktopCaptureAtRemoteSide,
                MachineName = Environment.MachineName,
            };

            // No onException for guests: failures come back only as JoinError.
            return await ConnectAndJoin(args, new Guid(guest.SessionId), isReconnect, null);
        }

        /// <summary>
        /// Creates the meeting controller client, connects it (TCP or WebSocket as configured)
        /// and joins. A guest that waits for the organizer's approval gets its real answer later
        /// through GuestRequestJoinMeetingResponseReceived, which this awaits.
        /// </summary>
        private async Task<JoinStatus> ConnectAndJoin(JoinMeetingArgs args, Guid sessionId, bool isReconnect, Action<Exception> onException)
        {
            if (isReconnect)
            {
                // The join response works out the mode again; until then nothing follows the
                // presenter.
                participantMode = new WaitMode(this);
            }

            // A new client is made before connecting; the handlers of a replaced one are removed
            // through UnRegisterEvents.
            CreateMCClient(isReconnect);
            JoinResponseData response;
            try
            {
                if (ConfigModel.MCConnectionType == MCConnectionType.WSS)
                {
                    // int.Parse throws on a port that is not a number; inside the try, that also
                    // ends as JoinError.
                    var connected = await MCClient.ConnectToWebSocket(args.Host, int.Parse(args.Port), sessionId, apiService.ProxyCredentials,
                        RestApiHelper.GetProxyCredentials, args.ProxyURLMC, args.MeetingId, args.EncryptionKey);
                    if (!connected)
                    {
                        // A false result from ConnectToWebSocket is turned into an exception, so
                        // it ends in the same catch as a thrown failure.
                        throw new System.Net.Sockets.SocketException((int)System.Net.Sockets.SocketError.NotConnected);
                    }
                }
                else
                {
                    MCClient.Connect(args.Host, int.Parse(args.Port), sessionId, apiService.ProxyCredentials, RestApiHelper.GetProxyCredentials);
                }

                // Subscribed before JoinMeeting is sent, so an answer that arrives before the
                // first response returns is not missed. TrySetResult lets later answers pass
                // without throwing.
                var guestAnswer = new TaskCompletionSource<JoinResponseData>();
                EventHandler<JoinResponseData> onGuestAnswer = (s, e) => guestAnswer.TrySetResult(e);
                MCClient.GuestRequestJoinMeetingResponseReceived += onGuestAnswer;
                try
                {
                    response = await MCClient.JoinMeeting(args.MeetingId, Guid.NewGuid().ToString(), args.EncryptionKey,
                        args.UseConferencingInMultipleJoin, args.ClientIDBeforeReconnection, args.EnableDesktopCaptureAtRemoteSide, args.MachineName);
                    if (response.StatusCode == JoinStatus.WaitingForOrganizerApproval)
                    {
                        // Nothing here limits this wait; it ends when the answer event is raised.
                        response = await guestAnswer.Task;
                    }
                }
                finally
                {
                    // Unsubscribed on every path, so a later answer cannot reach a finished join.
                    MCClient.GuestRequestJoinMeetingResponseReceived -= onGuestAnswer;
                }
            }
            catch (Exception ex)
            {
                App.logger.Error("JoinMeeting, connect failed", ex);
                // Any failure while connecting or joining closes the client before onException
                // runs and JoinError is returned.
                DisconectMC();
                onException?.Invoke(ex);
                return JoinStatus.JoinError;
            }

            // Any refusal (full, rejected, blocked and so on) closes the client and hands back the
            // server's own status, which JoinMeetingErrorMessage turns into text.
            if (response.StatusCode != JoinStatus.JoinSuccess)
            {
                App.logger.InfoFormat("JoinMeeting, JoinStatus: {0}", response.StatusCode);
                DisconectMC();
                return response.StatusCode;
            }

            // Loaded before JoinResponseReceived fills the model, so each file view finds the page
            // definitions.
            await LoadSpecialContentsViewDefinition(response.Files);
            await JoinResponseReceived(response, isReconnect);
            return JoinStatus.JoinSuccess;
        }

        /// <summary>
        /// In the special contents viewer mode the page definitions come from a file of the
        /// meeting; they are loaded before the files are, so each file view finds them.
        /// </summary>
        private async Task LoadSpecialContentsViewDefinition(IEnumerable<MeetingFile> files)
        {
            // Applies only in the special contents viewer mode; a missing file list means nothing
            // is loaded.
            if (!repository.LocalConfig.SpecialContentsViewerMode || files == null)
            {
                return;
            }

            // The first file whose title matches, ignoring case.
            var definition = files.FirstOrDefault(f => string.Equals(f.FileTitle, SpecialContentsViewDefFileName, StringComparison.InvariantCultureIgnoreCase));
            if (definition == null)
            {
                return;
            }

            await SpecialContentsViewerModel.LoadDefFile(apiService, MeetingId, FileBase.FromProtoBuf(definition, false, apiService, this));
        }

        public string JoinMeetingErrorMessage(JoinStatus joinStatus)
        {
            switch (joinStatus)
            {
                case JoinStatus.InvalidMeetingID:
                    return Strings.JoinStatus_InvalidMeetingID;
                case JoinStatus.Full:
                    return Strings.JoinStatus_Full;
                case JoinStatus.AlreadyJoined:
                    return Strings.JoinStatus_AlreadyJoined;
                case JoinStatus.DeviceBlocked:
                    return Strings.JoinStatus_DeviceBlocked;
                case JoinStatus.MeetingIsEnding:
                    return Strings.JoinStatus_MeetingIsEnding;
                case JoinStatus.WaitingForOrganizerApproval:
                    return Strings.JoinStatus_WaitingForOrganizerApproval;
                case JoinStatus.JoinRejected:
                    return Strings.JoinStatus_JoinRejected;
                case JoinStatus.JoinBlocked:
                    return Strings.JoinStatus_JoinBlocked;
                case JoinStatus.MeetingConcurrentConnectionLimitExceeded:
                    return Strings.JoinStatus_MeetingConcurrentConnectionLimitExceeded;
                case JoinStatus.TenantConcurrentConnectionLimitExceeded:
                    return Strings.JoinStatus_TenantConcurrentConnectionLimitExceeded;
                // Covers JoinError and every status not listed above.
                default:
                    return Strings.JoinStatus_JoinError;
            }
        }

        public async Task ShowDoCloseMeetingMessage(string message)
        {
            // InvokeAsync with an async lambda gives a DispatcherOperation of Task. Unwrap lets
            // the caller wait until the dialog is closed, not just until the lambda reaches its
            // first await.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                await DialogManager.ShowMessageAsync(message);
            }).Task.Unwrap();
        }

        #endregion

        #region Leave

        /// <summary>
        /// Leaves the meeting: the server is told, local state is cleared and the connection is
        /// closed.
        /// </summary>
        public async Task LeaveMeeting()
        {
            App.logger.Info("MeetingM, LeaveMeeting");
            // Set first, so handlers that run during the teardown can tell a leave from a drop.
            IsLeavingMeeting = true;
            MeetingStatus = MeetingStatusType.Leaving;
            if (MCClient != null)
            {
                // The server is told before the local teardown, while the connection is still
                // open.
                MCClient.LeaveMeeting();
            }

            await OnLeaveMeeting();
            // Disconnected last, after the local state has ended.
            DisconectMC();
        }

        /// <summary>
        /// The local side of leaving: the voice meeting is left, the participant mode ends and
        /// the meeting ends for this model.
        /// </summary>
        private async Task OnLeaveMeeting()
        {
            // Set here as well, because mcClient_MeetingEnded reaches this method without going
            // through LeaveMeeting.
            IsLeavingMeeting = true;
            // Awaited, so the status is Ended before the caller disconnects.
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(() =>
            {
                // The voice meeting is left only when the conference is a voice one.
                if (VoiceControlModel != null && ConferenceType == ConferenceType.Voice)
                {
                    VoiceControlModel.VoiceMeetingProcess(false, default(Rect));
                }

                ChangeToEndMode();
                MeetingStatus = MeetingStatusType.Ended;
            });
        }

        private void DisconectMC()
        {
            if (MCClient == null)
            {
                return;
            }

            // Handlers are removed before Disconnect, so MCClient_Disconnected does not run for a
            // disconnect this model asked for.
            UnRegisterEvents();
            MCClient.Disconnect();
        }

        /// <summary>
        /// Detaches this model from the current client, so a dropped or replaced client no longer
        /// reaches it.
        /// </summary>
        private void UnRegisterEvents()
        {
            if (MCClient == null)
            {
                return;
            }

            UnRegisterEvent(MCClient);
        }

        /// <summary>
        /// Each removal must name the same handler its registration used; one left out stays
        /// attached to the old client. An explicitly constructed EventHandler equals the method
        /// group, so either form removes it.
        /// </summary>
        private void UnRegisterEvent(IMeetingControllerClient mc)
        {
            mc.Disconnected -= MCClient_Disconnected;
            mc.LeaveNotificationReceived -= MCClient_LeaveNotificationReceived;
            mc.TextOperationMessageReceived -= MCClient_TextOperationMessageReceived;
            mc.ListOfFilesUpdated -= MCClient_ListOfFilesUpdated;
            mc.ListOfParticipantsUpdated -= MCClient_ListOfParticipantsUpdated;
            mc.MeetingStarted -= mcClient_MeetingStarted;
            mc.MeetingEnded -= mcClient_MeetingEnded;
            mc.NavigateNotificationReceived -= MCClient_NavigateNotificationReceived;
            mc.MediaNavigateNotificationReceived -= MCClient_MediaNavigateNotificationReceived;
            mc.JoinNotificationReceived -= MCClient_JoinNotificationReceived;
            mc.KickNotifyDataReceived -= MCClient_KickNotifyDataReceived;
            mc.CancelRaiseHandNotificationReceived -= new EventHandler<CancelRaiseHandNotificationEventArgs>(this.repository_CancelRaiseHandNotification);
            mc.DirectNominatePresenterNotificationReceived -= new EventHandler<DirectNominationNotificationEventArgs>(this.repository_DirectNominatePresenterNotification);
            mc.ApproveRaiseHandNotificationReceived -= new EventHandler<ApproveRaiseHandNotificationEventArgs>(this.repository_ApproveRaiseHandNotification);
            mc.FinishPresenterRaiseHandNotificationReceived -= new EventHandler<FinishPresenterRaiseHandNotificationEventArgs>(this.repository_FinishPresenterRaiseHandNotification);
            mc.StepBackNotificationReceived -= new EventHandler<StepBackNotificationEventArgs>(this.repository_StepBackNotification);
            mc.StepInAsPresenterNotificationReceived -= new EventHandler<StepInAsPresenterNotificationEventArgs>(this.repository_StepInAsPresenterNotification);
            mc.RaiseHandNotificationReceived -= MCClient_RaiseHandNotificationReceived;
            mc.GuestJoinRequestNotificationReceived -= MCClient_GuestJoinRequestNotificationReceived;
            mc.GuestJoinRequestCancelledNotificationReceived -= MCClient_GuestJoinRequestCancelledNotificationReceived;
            mc.GuestAutoJoinSettingNotificationReceived -= Mc_GuestAutoJoinSettingNotificationReceived;
            mc.AddNoteNotificationReceived -= MCClient_AddNoteNotificationReceived;
            mc.UpdateNotePageItemsNotificationReceived -= MCClient_UpdateNotePageItemsNotificationReceived;
            mc.PlaceLaserPointerNotificationReceived -= MCClient_PlaceLaserPointerNotificationReceived;
            mc.StopLaserPointerNotificationReceived -= MCClient_StopLaserPointerNotificationReceived;
            mc.CollaborateNotificationReceived -= MCClient_CollaborateNotificationReceived;
            mc.UpdateNotePageListNotificationReceived -= MCClient_UpdateNotePageListNotificationReceived;
            mc.DeleteNotePageNotificationReceived -= MCClient_DeleteNotePageNotificationReceived;
            mc.SystemNotificationReceived -= SystemNotificationReceived;
            mc.ChangeMeetingModeNotificationReceived -= mc_ChangeMeetingModeNotificationReceived;
            mc.SyncAllNotificationReceived -= mc_SyncAllNotificationReceived;
            mc.SetMicrophoneMuteNotificationReceived -= mc_SetMicrophoneMuteNotificationReceived;
            mc.SetVideoChannelNotificationReceived -= mc_SetVideoChannelNotificationReceived;
            mc.VideoControlModeChangedNotificationReceived -= mc_VideoControlModeChangedNotificationReceived;
            mc.JoinVideoMeetingNotificationReceived -= mc_JoinVideoMeetingNotificationReceived;
            mc.PresenterSyncModeNotificationReceived -= mc_PresenterSyncModeNotificationReceived;
            mc.VideoAutoSwitchingNotificationReceived -= Mc_VideoAutoSwitchingNotificationReceived;
            mc.VideoDisplayNumberForControlNotificationReceived -= Mc_VideoDisplayNumberForControlNotificationReceived;
            mc.VideoDisplayNumberNotificationReceived -= Mc_VideoDisplayNumberNotificationReceived;
            mc.DisconnectTVConferenceDeviceNotificationReceived -= mc_DisconnectTVConferenceDeviceNotificationReceived;
            mc.RecordNotificationReceived -= mc_RecordNotificationReceived;
            mc.TVConferenceDeviceMediaChannelStatusNotificationReceived -= Mc_TVConferenceDeviceMediaChannelStatusNotificationReceived;
            mc.ChatCreateNotificationReceived -= mc_ChatInfoNotificationReceived;
            mc.ChatCreateStateChangedNotificationReceived -= mc_ChatCreateStateChangedNotificationReceived;
            mc.ChatParticipantChangedNotificationReceived -= mc_ChatParticipantChangedNotificationReceived;
            mc.ChatSendMessageNotificationReceived -= mc_ChatMessageNotificationReceived;
            mc.ChatSendMessageStateChangedNotificationReceived -= mc_ChatSendMessageStateChangedNotificationReceived;
            mc.ChatControlNotificationReceived -= mc_ChatControlNotificationReceived;
            mc.ConferenceJoinControlNotificationReceived -= mc_ConferenceJoinControlNotificationReceived;
            mc.MessageNotificationReceived -= mc_MessageNotificationReceived;
            mc.OpenFootnoteNotificationReceived -= mc_OpenFootnoteNotificationReceived;
            mc.CloseFootnoteNotificationReceived -= mc_CloseFootnoteNotificationReceived;
            mc.ShowShareNoteNotificationReceived -= mc_ShowShareNoteNotificationReceived;
            mc.HideShareNoteNotificationReceived -= mc_HideShareNoteNotificationReceived;
            mc.PhotoshootNotificationReceived -= mc_PhotoshootNotificationReceived;
            mc.PhotoshootResultNotificationReceived -= mc_PhotoshootResultNotificationReceived;
            mc.ControlConferencingNotificationReceived -= mc_ControlConferencingNotificationReceived;
            mc.ActionNotificationReceived -= mc_ActionNotificationReceived;
            mc.DesktopCaptureNotificationReceived -= mc_DesktopCaptureNotificationReceived;
            mc.DesktopCaptureResultNotificationReceived -= mc_DesktopCaptureResultNotificationReceived;
            mc.StartSurveyNotificationReceived -= Mc_StartSurveyNotificationReceived;
            mc.EndSurveyNotificationReceived -= Mc_EndSurveyNotificationReceived;
            mc.ShowSummaryNotificationReceived -= Mc_ShowSummaryNotificationReceived;
            mc.CloseSummaryNotificationReceived -= Mc_CloseSummaryNotificationReceived;
            mc.LocalRecordStatusNotificationReceived -= Mc_LocalRecordStatusNotificationReceived;
        }

        #endregion

        #region Meeting start and end

        private void mcClient_MeetingStarted(object sender, StartMeetingNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Set before the nomination and the mode change, which may read it.
                PresenterParticipantId = e.PresenterId;
                DirectNominatePresenter(e.PresenterId, e.PresenterClientId);
                MeetingStatus = MeetingStatusType.Started;
                // The mode is settled first, because the check below depends on CanNavigate.
                ChangeToNormalMode();
                // The presenter leads the navigation itself; the others go where it starts.
                if (e.Navigation != null && !ParticipantMode.CanNavigate)
                {
                    OnNavigateNotificationReceived(e.Navigation);
                }

                // Raised only after the status, mode and starting place are set.
                EventHandlerHelper.RaiseEvent(StartedMeetingNotification, this);
                if (VoiceControlModel != null && VoiceControlModel.VideoAutoJoin)
                {
                    StartConference(false);
                }
            }));
        }

        private void mcClient_MeetingEnded(object sender, Guid e)
        {
            // The async lambda runs as async void; DisconectMC runs only after OnLeaveMeeting has
            // set the status to Ended.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
            {
                App.logger.Info("MeetingM, mcClient_MeetingEnded");
                await OnLeaveMeeting();
                DisconectMC();
            }));
        }

        /// <summary>
        /// Joins the voice/video conference of the meeting.
        /// </summary>
        private void StartConference(bool isReconnect)
        {
            if (VoiceControlModel == null)
            {
                return;
            }

            App.logger.InfoFormat("StartConference, isReconnect: {0}", isReconnect);
            // new Rect() is the same empty rect as default(Rect).
            VoiceControlModel.VoiceMeetingProcess(true, new Rect());
        }

        private void LocalRecordingReconnected()
        {
            // The recording of this user stopped with the connection; the view is told so it
            // can close the recording panel.
            EventHandlerHelper.RaiseEvent(LocalRecordingReconnectedStopped, this);
        }

        #endregion
    }
}
