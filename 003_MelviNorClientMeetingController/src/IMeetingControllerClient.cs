namespace MelviNor.Client.MeetingController {
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Threading.Tasks;
    using ProtoBuf.Message;
    using MelviNor.Client.Utilities;
    using MelviNor.Client.MeetingController.Data;
    using MelviNor.Client.MeetingController.EventArguments;
    using System.Runtime.CompilerServices;
    using System.Windows;
    using MeetingMode = ProtoBuf.Message.MeetingMode;
    using VideoControlMode = ProtoBuf.Message.VideoControlMode;
    using RaiseHandResult = MelviNor.Client.MeetingController.Data.RaiseHandResult;
    using CancelRaiseHandResult = MelviNor.Client.MeetingController.Data.CancelRaiseHandResult;
    using ApproveRaiseHandResult = MelviNor.Client.MeetingController.Data.ApproveRaiseHandResult;
    using DirectNominatePresenterResult = MelviNor.Client.MeetingController.Data.DirectNominatePresenterResult;
    using FinishPresenterRaiseHandResult = MelviNor.Client.MeetingController.Data.FinishPresenterRaiseHandResult;

    /// <summary>
    /// This interface represents a client for controlling meeting.
    /// </summary>
    public interface IMeetingControllerClient
    {
        /// <summary>
        /// Represents an event hansler to receive response for guest code query.
        /// </summary>
        event EventHandler<JoinResponseData> GuestRequestJoinMeetingResponseReceived;

        /// <summary>
        /// Represents an event handler to notify disconnection.
        /// </summary>
        event EventHandler Disconnected;

        /// <summary>
        /// Represents an event handler to notify meeting started.
        /// </summary>
        event EventHandler<StartMeetingNotificationEventArgs> MeetingStarted;

        /// <summary>
        /// Represents an event handler to notify meeting ended.
        /// </summary>
        event EventHandler<Guid> MeetingEnded;

        /// <summary>
        /// Represents an event handler to notify participant joined.
        /// </summary>
        event EventHandler<JoinNotificationEventArgs> JoinNotificationReceived;

        /// <summary>
        /// Represents an event hansler to notify a guest request to join meeting.
        /// </summary>
        event EventHandler<GuestJoinRequestNotificationEventArgs> GuestJoinRequestNotificationReceived;

        /// <summary>
        /// Represents an event hansler to notify a guest request to cancel join meeting.
        /// </summary>
        event EventHandler<Guid> GuestJoinRequestCancelledNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify participant kicked.
        /// </summary>
        event EventHandler<KickNotifyDataEventArgs> KickNotifyDataReceived;

        /// <summary>
        /// Represents an event handler to notify participant left.
        /// </summary>
        event EventHandler<Guid> LeaveNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify approve raisehand.
        /// </summary>
        event EventHandler<ApproveRaiseHandNotificationEventArgs> ApproveRaiseHandNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify cancel raisehand.
        /// </summary>
        event EventHandler<CancelRaiseHandNotificationEventArgs> CancelRaiseHandNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify finish presenter raisehand.
        /// </summary>
        event EventHandler<FinishPresenterRaiseHandNotificationEventArgs> FinishPresenterRaiseHandNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify raisehand.
        /// </summary>
        event EventHandler<RaiseHandNotificationEventArgs> RaiseHandNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify direct nominate.
        /// </summary>
        event EventHandler<DirectNominationNotificationEventArgs> DirectNominatePresenterNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify stepback.
        /// </summary>
        event EventHandler<StepBackNotificationEventArgs> StepBackNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify stepin as presenter notification.
        /// </summary>
        event EventHandler<StepInAsPresenterNotificationEventArgs> StepInAsPresenterNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify navigate.
        /// </summary>
        event EventHandler<NavigateNotificationEventArgs> NavigateNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify media navigate.
        /// </summary>
        event EventHandler<MediaNavigateNotificationEventArgs> MediaNavigateNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify addNote.
        /// </summary>
        event EventHandler<AddNoteNotificationEventArgs> AddNoteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify updateNotePageList.
        /// </summary>
        event EventHandler<UpdateNotePageListNotificationEventArgs> UpdateNotePageListNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify deleteNotePage.
        /// </summary>
        event EventHandler<DeleteNotePageNotificationEventArgs> DeleteNotePageNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify updateNotePageItems.
        /// </summary>
        event EventHandler<UpdateNotePageItemsNotificationEventArgs> UpdateNotePageItemsNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify collaborate.
        /// </summary>
        event EventHandler<bool> CollaborateNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify conference joined.
        /// </summary>
        event EventHandler<bool> ConferenceRequestJoinNotifyReceived;

        /// <summary>
        /// Represents an event handler to notify mute.
        /// </summary>
        event EventHandler<bool> MuteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify system message.
        /// </summary>
        event EventHandler<SystemNotificationEventArgs> SystemNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify invite melvinor conferences.
        /// </summary>
        event EventHandler<InviteTVConferenceResponseEventArgs> InviteTVConferenceResponseReceived;

        /// <summary>
        /// Represents an event handler to notify file list updated.
        /// </summary>
        event EventHandler<List<MeetingFile>> ListOfFilesUpdated;

        /// <summary>
        /// Represents an event handler to notify participant list updated.
        /// </summary>
        event EventHandler<List<Participant>> ListOfParticipantsUpdated;

        /// <summary>
        /// Represents an event handler to notify disconnect melvinor conferences.
        /// </summary>
        event EventHandler<DisconnectTVConferencesResponseEventArgs> DisconnectTVConferencesResponseReceived;

        /// <summary>
        /// Represents an event handler to notify disconnect videodevice.
        /// </summary>
        event EventHandler<DisconnectVideoDeviceResponseEventArgs> DisconnectVideoDeviceResponseReceived;

        /// <summary>
        /// Represents an event handler to notify mute mic.
        /// </summary>
        event EventHandler<MuteMicResponseEventArgs> MuteMicResponseReceived;

        /// <summary>
        /// Represents an event handler to notify unmute mic.
        /// </summary>
        event EventHandler<UnmuteMicResponseEventArgs> UnmuteMicResponseReceived;

        /// <summary>
        /// Represents an event handler for video device status message.
        /// </summary>
        event EventHandler<VideoDeviceStatusNotificationEventArgs> VideoDeviceStatusNotificationReceived;

        /// <summary>
        /// Represents an event handler for text operation message.
        /// </summary>
        event EventHandler<Handlable<TextOperationMessage>> TextOperationMessageReceived;

        /// <summary>
        /// Represents an event handler for StartApplicationSharing message.
        /// </summary>
        event EventHandler<StartAppSharingNotificationArgs> StartApplicationSharingNotificationReceived;

        /// <summary>
        /// Represents an event handler for StopApplicationSharing message.
        /// </summary>
        event EventHandler StopApplicationSharingNotificationReceived;

        /// <summary>
        /// Represents an event handler for SwitchAppSharing message.
        /// </summary>
        event EventHandler<SwitchAppSharingNotificationArgs> SwitchAppSharingNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify start laserpointer.
        /// </summary>
        event EventHandler<PlaceLaserPointerNotificationEventArgs> PlaceLaserPointerNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify stop laser pointer.
        /// </summary>
        event EventHandler<StopLaserPointerNotificationEventArgs> StopLaserPointerNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify change meeting mode.
        /// </summary>
        event EventHandler<ChangeMeetingModeNotificationEventArgs> ChangeMeetingModeNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify sync all.
        /// </summary>
        event EventHandler SyncAllNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify set video channel.
        /// </summary>
        event EventHandler<SetVideoChannelNotificationEventArgs> SetVideoChannelNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify set microphone mute.
        /// </summary>
        event EventHandler<SetMicrophoneMuteNotificationEventArgs> SetMicrophoneMuteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify change video mode.
        /// </summary>
        event EventHandler<VideoControlModeChangedNotificationEventArgs> VideoControlModeChangedNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify join video meeting.
        /// </summary>
        event EventHandler<JoinVideoMeetingNotificationEventArgs> JoinVideoMeetingNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify presenter sync mode
        /// </summary>
        event EventHandler<PresenterSyncModeNotificationEventArgs> PresenterSyncModeNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify record.
        /// </summary>
        event EventHandler<RecordNotificationEventArgs> RecordNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify disconnect TVConference device.
        /// </summary>
        event EventHandler<DisconnectTVConferenceDeviceNotificationEventArgs> DisconnectTVConferenceDeviceNotificationReceived;

        /// <summary>
        /// Represents an event handler for create chat notification.
        /// <summary>
        event EventHandler<ChatInfoNotificationEventArgs> ChatCreateNotificationReceived;

        /// <summary>
        /// Represents an event handler for update chat notification.
        /// <summary>
        event EventHandler<ChatMessageNotificationEventArgs> ChatSendMessageNotificationReceived;

        /// <summary>
        /// Represents an event handler for update chat create state notification.
        /// <summary>
        event EventHandler<ChatCreateStateNotificationEventArgs> ChatCreateStateChangedNotificationReceived;

        /// <summary>
        /// Represents an event handler for update chat send message state notification.
        /// <summary>
        event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangedNotificationReceived;

        /// <summary>
        /// Represents an event handler for update chat participants notification.
        /// <summary>
        event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangedNotificationReceived;

        /// <summary>
        /// Represents an event handler for update chat control notification.
        /// <summary>
        event EventHandler<ChatControlNotificationEventArgs> ChatControlNotificationReceived;

        /// <summary>
        /// Represents an event handler for set conference join control notification.
        /// <summary>
        event EventHandler<ConferenceJoinControlNotificationEventArgs> ConferenceJoinControlNotificationReceived;

        /// <summary>
        /// Represents an event handler for setting video screen size.
        /// <summary>
        event EventHandler<SetVideoScreenSizeNotificationEventArgs> SetVideoScreenSizeNotificationReceived;

        /// <summary>
        /// Represents an event handler for screensharing display change notification.
        /// <summary>
        event EventHandler<ScreenSharingDisplayChangeNotificationEventArgs> ScreenSharingDisplayChangeNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify message
        /// </summary>
        event EventHandler<MessageNotificationEventArgs> MessageNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify open footnote notification.
        /// </summary>
        event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify close footnote notification.
        /// </summary>
        event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify show share note notification.
        /// </summary>
        event EventHandler<ShowShareNoteNotificationEventArgs> ShowShareNoteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify hide share note notification.
        /// </summary>
        event EventHandler<HideShareNoteNotificationEventArgs> HideShareNoteNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify photoshoot notification
        /// </summary>
        event EventHandler<PhotoshootNotificationEventArgs> PhotoshootNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify photoshoot result notification
        /// </summary>
        event EventHandler<PhotoshootResultNotificationEventArgs> PhotoshootResultNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify control conferencing notification.
        /// <summary>
        event EventHandler<ControlConferencingNotificationEventArgs> ControlConferencingNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify action notification.
        /// <summary>
        event EventHandler<ActionNotificationEventArgs> ActionNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify desktop capture notification
        /// </summary>
        event EventHandler<DesktopCaptureNotificationEventArgs> DesktopCaptureNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify desktop capture result notification
        /// </summary>
        event EventHandler<DesktopCaptureResultNotificationEventArgs> DesktopCaptureResultNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify video auto switching notification.
        /// <summary>
        event EventHandler<VideoAutoSwitchingNotificationEventArgs> VideoAutoSwitchingNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify video display number for control notification.
        /// <summary>
        event EventHandler<VideoDisplayNumberForControlNotificationEventArgs> VideoDisplayNumberForControlNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify video display number notification.
        /// <summary>
        event EventHandler<VideoDisplayNumberNotificationEventArgs> VideoDisplayNumberNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify start survey notification.
        /// <summary>
        event EventHandler<StartSurveyNotificationEventArgs> StartSurveyNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify end survey notification.
        /// <summary>
        event EventHandler<EndSurveyNotificationEventArgs> EndSurveyNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify show summary notification.
        /// <summary>
        event EventHandler<ShowSummaryNotificationEventArgs> ShowSummaryNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify close summary notification.
        /// <summary>
        event EventHandler<CloseSummaryNotificationEventArgs> CloseSummaryNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify TVconferencedevice medias stream channel status notification.
        /// <summary>
        event EventHandler<TVConferenceDeviceMediaChannelStatusNotificationEventArgs> TVConferenceDeviceMediaChannelStatusNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify guest auto join setting notification.
        /// <summary>
        event EventHandler<GuestAutoJoinSettingNotificationEventArgs> GuestAutoJoinSettingNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify local record status change notification.
        /// <summary>
        event EventHandler<LocalRecordStatusNotificationEventArgs> LocalRecordStatusNotificationReceived;

        /// <summary>
        /// Represents an event handler to notify local websocket connect time out.
        /// <summary>
        event EventHandler SocketSendAsyncFailedOrPingTimeOut;

        /// <summary>
        /// Gets the session identifier.
        /// </summary>
        Guid SessionId { get; }

        /// <summary>
        /// Gets value whether meeting is being joined.
        /// </summary>
        bool IsJoining { get; set; }

        /// <summary>
        /// Connects to meeting server the specified tcp address.
        /// </summary>
        /// <param name="server">The meeting server address.</param>
        /// <param name="port">The meeting server port.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="credentials">The credentials used to authenticate proxy.</param>
        /// <param name="getCredentials">The callback function for user to provide credentials.</param>
        void Connect(string server, int port, Guid sessionId, ICredentials credentials = null,
            Func<ICredentials, bool, bool, int, ICredentials> getCredentials = null);

        /// <summary>
        /// Connects to meeting server via WebSocket
        /// </summary>
        /// <param name="server">The meeting server address.</param>
        /// <param name="port">The meeting server port.</param>
        /// <param name="sessionId">The session identifier.</param>
        /// <param name="credentials">The credentials used to authenticate proxy.</param>
        /// <param name="getCredentials">The callback function for user to provide credentials.</param>
        /// <param name="proxyURL">The proxy URL for webSocket connection.</param>
        /// <param name="meetingId">The meeting identifier.</param>
        /// <param name="encryptionkey">The key identifier.</param>
        Task<bool> ConnectToWebSocket(string server, int port, Guid sessionId, ICredentials credentials = null,
            Func<ICredentials, bool, bool, int, ICredentials> getCredentials = null, string proxyURL = null, Guid? meetingId = null, Guid? encryptionkey = null);

        /// <summary>
        /// Disconnects from meeting server.
        /// </summary>
        void Disconnect();

        /// <summary>
        /// Joins the meeting with specified information.
        /// </summary>
        /// <param name="meetingId">The meeting identifier.</param>
        /// <param name="clientId">The client identifier.</param>
        /// <param name="encryptionKey">The encryption key.</param>
        /// <param name="useConferencingInMultipleJoin">Whether have to use conference in multiple join.</param>  
        /// <param name="clientIDBeforeReconnection">Client Id before reconnection.</param>
        /// <param name="enableDesktopCapture">If true then local recording enable else no.</param>
        /// <param name="machineName">Machine name of local machine requesting to join.</param>
        /// <returns>Meeting join result.</returns>
        Task<JoinResponseData> JoinMeeting(Guid meetingId,
            string clientId,
            Guid encryptionKey,
            bool useConferencingInMultipleJoin = true,
            Guid? clientIDBeforeReconnection = null,
            bool enableDesktopCapture = false,
            string machineName = null);

        /// <summary>
        /// Leaves the meeting.
        /// </summary>
        void LeaveMeeting();

        /// <summary>
        /// Starts the meeting.
        /// </summary>
        void StartMeeting();

        /// <summary>
        /// Ends the meeting.
        /// </summary>
        /// <param name="isDeleteData">Whether meeting data is deleted from database.</param>
        /// <param name="isObsoleteData">Whether the meeting ended due to the data was obsolete.</param>
        void EndMeeting(bool isDeleteData = false, bool isObsoleteData = false);

        /// <summary>
        /// Accepts the guest to join the meeting.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        /// <param name="callback">The callback function.</param>
        void AcceptGuestJoin(Guid participantId, Action<bool> callback);

        /// <summary>
        /// Rejects the guest to join the meeting.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        /// <param name="callback">The callback function.</param>
        void RejectGuestJoin(Guid participantId, Action<bool> callback);

        /// <summary>
        /// Sends the specified navigation information to meeting sever.
        /// </summary>
        /// <param name="navigation">The navigation information.</param>
        /// <param name="isSync">The flag indicating whether to sync participant's navigation.</param>
        Task<NavigateResponseEventArgs> SendNavigationAsync(Navigation navigation, bool isSync);

        /// <summary>
        /// Sends the specified navigation information to meeting sever.
        /// </summary>
        /// <param name="navigation">The navigation information.</param>
        /// <param name="isSync">The flag indicating whether to sync participant's navigation.</param>
        /// <param name="callback">The callback function to receive response data.</param>
        void SendNavigation(Navigation navigation, bool isSync, Action<NavigateResponseEventArgs> callback = null);

        /// <summary>
        /// Sends the media navigation operation to meeting server.
        /// </summary>
        /// <param name="operation">The operation.</param>
        /// <param name="fileId">The file identifier.</param>
        /// <param name="position">The position.</param>
        void SendMediaNavigation(MediaOperation operation, Guid fileId, TimeSpan position);

        /// <summary>
        /// Sends the collaboration request to meeting server.
        /// </summary>
        /// <param name="collaborate">Whether to collaborate.</param>
        Task<RequestCollaborateResponseEventArgs> SendCollaborationAsync(bool collaborate);

        /// <summary>
        /// Sends the collaboration request to meeting server.
        /// </summary>
        /// <param name="collaborate">Whether to collaborate.</param>
        /// <param name="callback">The callback function.</param>
        void SendCollaboration(bool collaborate, Action<RequestCollaborateResponseEventArgs> callback = null);

        /// <summary>
        /// Sends the AddNote request to meeting server.
        /// </summary>
        /// <param name="title">The note title.</param>
        /// <param name="originalFileId">The original file identifier.</param>
        Task<AddNoteResponseEventArgs> AddNoteAsync(string title, Guid originalFileId);

        /// <summary>
        /// Sends the AddNote request to meeting server.
        /// </summary>
        /// <param name="title">The note title.</param>
        /// <param name="originalFileId">The original file identifier.</param>
        /// <param name="callback">The callback function.</param>
        void AddNote(string title, Guid originalFileId, Action<AddNoteResponseEventArgs> callback = null);

        /// <summary>
        /// Sends the AddNotePage request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        Task<AddNotePageResponseEventArgs> AddNotePageAsync(Guid noteId);

        /// <summary>
        /// Sends the AddNotePage request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        /// <param name="callback">The callback function.</param>
        void AddNotePage(Guid noteId, Action<AddNotePageResponseEventArgs> callback = null);

        /// <summary>
        /// Sends the DeleteNotePage request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        /// <param name="notePageId">The note page guid.</param>
        Task<DeleteNotePageResponseEventArgs> DeleteNotePageAsync(Guid noteId, Guid notePageId);

        /// <summary>
        /// Sends the DeleteNotePage request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        /// <param name="notePageId">The note page guid.</param>
        /// <param name="callback">The callback function.</param>
        void DeleteNotePage(Guid noteId, Guid notePageId, Action<DeleteNotePageResponseEventArgs> callback = null);

        /// <summary>
        /// Sends the UpdateNotePageItems request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        /// <param name="notePageId">The note page guid.</param>
        /// <param name="noteOperation">The note operation.</param>
        Task<UpdateNotePageItemsResponseEventArgs> UpdateNotePageItemsAsync(
                                Guid noteId,
                                Guid notePageId,
                                List<NoteOperation> noteOperation,
                                bool isSubView = false);

        /// <summary>
        /// Sends the UpdateNotePageItems request to meeting server.
        /// </summary>
        /// <param name="noteId">The note guid.</param>
        /// <param name="notePageId">The note page guid.</param>
        /// <param name="noteOperation">The note operation.</param>
        /// <param name="callback">The callback function.</param>
        void UpdateNotePageItems(
                                Guid noteId,
                                Guid notePageId,
                                List<NoteOperation> noteOperation,
                                Action<UpdateNotePageItemsResponseEventArgs> callback = null,
                                bool isSubView = false);

        /// <summary>
        /// Sends the undo request to meeting server asynchronously.
        /// </summary>
        Task UndoAsync(Guid noteId, Guid notePageId, bool isSubView = false);

        /// <summary>
        /// Send undo operation to meeting server.
        /// </summary>
        void Undo();

        /// <summary>
        /// Sends the redo request to meeting server.
        /// </summary>
        Task RedoAsync(Guid noteId, Guid notePageId, bool isSubView = false);

        /// <summary>
        /// Redoes an operation on the note pade.
        /// </summary>
        void Redo();

        /// <summary>
        /// Sends the Undo request on Screensharing to meeting server. asynchronously
        /// </summary>
        Task ScreenSharingUndoAsync();

        /// <summary>
        /// Send ScreenSharing undo operation to meeting server.
        /// </summary>
        void ScreenSharingUndo();

        /// <summary>
        /// Sends the Redo request on Screensharing to meeting server. asynchronously
        /// </summary>
        Task ScreenSharingRedoAsync();

        /// <summary>
        /// Send ScreenSharing redo operation to meeting server.
        /// </summary>
        void ScreenSharingRedo();

        /// <summary>
        /// Kicks the guest from meeting.
        /// </summary>
        /// <param name="guestParticipantId">The guest participant identifier to kick.</param>
        void KickGuest(Guid guestParticipantId);

        /// <summary>
        /// Forces the meeting client to reload data.
        /// </summary>
        Task ForceReloadAsync();

        /// <summary>
        /// Publishes the laser pointer placing.
        /// </summary>
        /// <param name="position">The position.</param>
        /// <param name="fileId">File Id.</param>
        /// <param name="pageId">Page Id.</param>
        Task PlaceLaserPointerAsync(Point position, Guid fileId, Guid pageId);

        /// <summary>
        /// Publishes the stop laser pointer event.
        /// </summary>
        /// <param name="fileId">File Id.</param>
        /// <param name="pageId">Page Id.</param>
        Task StopLaserPointerAsync(Guid fileId, Guid pageId);

        /// <summary>
        /// Sends the raise hand request to meeting server.
        /// </summary>
        Task<RaiseHandResult> RaiseHandAsync();

        /// <summary>
        /// Sends the raise hand request to meeting server.
        /// </summary>
        /// <param name="callback">The callback function.</param>
        void RaiseHand(Action<RaiseHandResult> callback = null);

        /// <summary>
        /// Publishes the invite vidyo.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        Task PublishInviteTVConferenceRequestAsync(string inviteId);

        /// <summary>
        /// Publishes the invite vidyo.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        void PublishInviteTVConferenceRequest(string inviteId);

        /// <summary>
        /// Publishes the disconnect vidyo conferences.
        /// </summary>
        Task PublishDisconnectTVConferencesRequestAsync();

        /// <summary>
        /// Publishes the disconnect vidyo conferences.
        /// </summary>
        void PublishDisconnectTVConferencesRequest();

        /// <summary>
        /// Publishes the mute mic.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        Task PublishMuteMicRequestAsync(int inviteId);

        /// <summary>
        /// Publishes the mute mic.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        void PublishMuteMicRequest(int inviteId);

        /// <summary>
        /// Publishes the unmute mic.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        Task PublishUnmuteMicRequestAsync(int inviteId);

        /// <summary>
        /// Publishes the unmute mic.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        void PublishUnmuteMicRequest(int inviteId);

        /// <summary>
        /// Publishes the disconnect video.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        Task PublishDisconnectVideoRequestAsync(int inviteId);

        /// <summary>
        /// Publishes the disconnect video.
        /// </summary>
        /// <param name="inviteId">The invite identifier.</param>
        void PublishDisconnectVideoRequest(int inviteId);

        /// <summary>
        /// Publishes the request join.
        /// </summary>
        Task PublishRequestJoinAsync();

        /// <summary>
        /// Publishes the request join.
        /// </summary>
        void PublishRequestJoin();

        /// <summary>
        /// Publishes the mute all.
        /// </summary>
        Task PublishMuteAllAsync();

        /// <summary>
        /// Publishes the mute all.
        /// </summary>
        void PublishMuteAll();

        /// <summary>
        /// Publishes the switch AppSharing.
        /// </summary>
        /// <param name="desktopWidth">The desktop width.</param>
        /// <param name="desktopHeight">The desktop height.</param>
        Task PublishSwitchAppSharingAsync(int desktopWidth, int desktopHeight);

        /// <summary>
        /// Publishes the switch AppSharing.
        /// </summary>
        /// <param name="desktopWidth">The desktop width.</param>
        /// <param name="desktopHeight">The desktop height.</param>
        void PublishSwitchAppSharing(int desktopWidth, int desktopHeight);

        /// <summary>
        /// Publishes the start application sharing.
        /// </summary>
        /// <param name="desktopWidth">The desktop width.</param>
        /// <param name="desktopHeight">The desktop height.</param>
        Task PublishStartApplicationSharingAsync(int desktopWidth, int desktopHeight);

        /// <summary>
        /// Publishes the start appsharing.
        /// </summary>
        /// <param name="desktopWidth">The desktop width.</param>
        /// <param name="desktopHeight">The desktop height.</param>
        void PublishStartApplicationSharing(int desktopWidth, int desktopHeight);

        /// <summary>
        /// Publishes the stop application sharing.
        /// </summary>
        Task PublishStopApplicationSharingAsync();

        /// <summary>
        /// Publishes the stop appsharing.
        /// </summary>
        void PublishStopApplicationSharing();

        /// <summary>
        /// Cancels the raise hand.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        Task<CancelRaiseHandResult> CancelRaiseHandAsync(Guid participantId);

        /// <summary>
        /// Cancels the raise hand.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        /// <param name="clientID">clientID to check if client's own message</param>
        void CancelRaiseHand(Guid participantId, Action<CancelRaiseHandResult> callback = null, Guid? clientID = null);

        /// <summary>
        /// Approves the raise hand.
        /// </summary>
        /// <param name="participantGuid">The participant global unique identifier.</param>
        Task<ApproveRaiseHandResult> ApproveRaiseHandAsync(Guid participantGuid);

        /// <summary>
        /// Approves the raise hand.
        /// </summary>
        /// <param name="participantGuid">The participant global unique identifier.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        /// <param name="clientID">clientID to check if client's own message</param>
        void ApproveRaiseHand(Guid participantGuid, Action<ApproveRaiseHandResult> callback = null, Guid? clientID = null);

        /// <summary>
        /// Directnominates the presenter.
        /// </summary>
        /// <param name="participantGuid">The participant unique identifier.</param>
        Task<DirectNominatePresenterResult> DirectNominateAsync(Guid participantGuid);

        /// <summary>
        /// Nominates the presenter.
        /// </summary>
        /// <param name="participantGuid">The participant unique identifier.</param>
        /// <param name="fileId">Unique Identifier of the File to be sync</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void DirectNominate(Guid participantGuid, Guid fileId, Action<DirectNominatePresenterResult> callback = null);

        /// <summary>
        /// Nominates the presenter.
        /// </summary>
        /// <param name="participantGuid">The participant unique identifier.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void DirectNominate(Guid participantGuid, Action<DirectNominatePresenterResult> callback = null);
        /// <summary>
        /// Finishes the presenter raise hand.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        Task<FinishPresenterRaiseHandResult> FinishPresenterRaiseHandAsync(Guid participantId);

        /// <summary>
        /// Finishes the presenter raise hand.
        /// </summary>
        /// <param name="participantId">The participant identifier.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void FinishPresenterRaiseHand(Guid participantId, Action<FinishPresenterRaiseHandResult> callback = null);

        /// <summary>
        /// Gets VidyoInformation
        /// </summary>
        Task<GetVidyoInformationResponseReceivedEventArgs> GetVidyoInformationAsync(string vidyoLocation);

        /// <summary>
        /// Gets VidyoInformation
        /// </summary>
        void GetVidyoInformation(string vidyoLocation, Action<GetVidyoInformationResponseReceivedEventArgs> callback = null);

        /// <summary>
        /// Gets VoiceMeeting Information
        /// </summary>
        Task<GetVoicemeetingInformationResponseReceivedEventArgs> GetVoicemeetingInformationAsync();

        /// <summary>
        /// Gets VoiceMeeting Information
        /// </summary>
        void GetVoicemeetingInformation(Action<GetVoicemeetingInformationResponseReceivedEventArgs> callback = null);

        /// <summary>
        /// Gets VoiceMeeting Tunnel Information
        /// </summary>
        Task<GetVoicemeetingTunnelInformationResponseReceivedEventArgs> GetVoicemeetingTunnelInformationAsync();

        /// <summary>
        /// Gets VoiceMeeting Tunnel Information
        /// </summary>
        void GetVoicemeetingTunnelInformation(Action<GetVoicemeetingTunnelInformationResponseReceivedEventArgs> callback = null);

        /// <summary>
        /// Sends the text operation message to the joined meeting.
        /// </summary>
        /// <param name="message">Message</param>
        Task SendTextOperationMessageAsync(TextOperationMessage message);

        /// <summary>
        /// Sends the text operation message to the joined meeting.
        /// </summary>
        /// <param name="message">Message</param>
        void SendTextOperationMessage(TextOperationMessage message);

        /// <summary>
        /// Changes meeting mode.
        /// </summary>
        /// <param name="meetingMode">The meetingMode</param>
        Task<RequestChangeMeetingModeResponseEventArgs> RequestChangeMeetingModeAsync(MeetingMode meetingMode);

        /// <summary>
        /// Sync all.
        /// </summary>
        Task<RequestSyncAllResponseEventArgs> RequestSyncAllAsync();

        /// <summary>
        /// Sets the video channel.
        /// </summary>
        /// <param name="participantId">ParticipantId</param>
        /// <param name="cameraOn">Camera</param>
        Task<SetVideoChannelResponseEventArgs> SetVideoChannelRequestAsync(Guid participantId, bool cameraOn);

        /// <summary>
        /// Sets the microphone mute
        /// </summary>
        /// <param name="participantId">ParticipantId</param>
        /// <param name="micOn">Mic On or Not</param>
        Task<SetMicrophoneMuteResponseEventArgs> SetMicrophoneMuteRequestAsync(Guid participantId, bool micOn);

        /// <summary>
        /// Changes the video control mode.
        /// </summary>
        /// <param name="videoControlMode">Video control mode.</param>
        Task<VideoControlModeChangedResponseEventArgs> VideoControlModeChangedRequestAsync(VideoControlMode videoControlMode);
    
        /// <summary>
        /// Mute all.
        /// </summary>
        Task ServerMuteAllAsync(ServerMuteAll message);

        /// <summary>
        /// Set Video Display Priority.
        /// </summary>
        Task<SetVideoDisplayPriorityResponseEventArgs> SetVideoDisplayPriorityRequestAsync(List<Guid> participantList);

        /// <summary>
        /// Presenter Sync Mode.
        /// </summary>
        Task<PresenterSyncModeResponseEventArgs> PresenterSyncModeRequestAsync(uint presenterpriority);

        /// <summary>
        /// Camera mute all.
        /// </summary>
        Task ServerCameraMuteAllAsync(ServerCameraMuteAll message);

        /// <summary>
        /// Start Record.
        /// </summary>
        Task<RequestStartRecordResponseEventArgs> RequestStartRecordAsync(string profile);

        /// <summary>
        /// Stop Record.
        /// </summary>
        Task<RequestStopRecordResponseEventArgs> RequestStopRecordAsync();

        /// <summary>
        /// Sends TVConference device connect request.
        /// </summary>
        Task<ConnectTVConferenceDeviceResponseEventArgs> ConnectTVConferenceDeviceRequestAsync(string profileId, string deviceConnectString, string deviceDisplayName);

        /// <summary>
        /// Sends TVConference device disconnect request.
        /// </summary>
        Task<DisconnectTVConferenceDeviceResponseEventArgs> DisconnectTVConferenceDeviceRequestAsync(Guid participantGuid);

        /// <summary>
        /// Sends create chat request.
        /// </summary>
        Task<ChatCreateResponseEventArgs> ChatCreateRequestAsync(List<Guid> participantList);

        /// <summary>
        /// Sends send message chat request.
        /// </summary>
        Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message);

        /// <summary>
        /// Sends create chat state changed request.
        /// </summary>
        Task<ChatCreateStateChangedResponseEventArgs> ChatCreateStateChangedRequestAsync(ChatCreateState chatCreateState);

        /// <summary>
        /// Sends send message chat state changed request.
        /// </summary>
        Task<ChatSendMessageStateChangedResponseEventArgs> ChatSendMessageStateChangedRequestAsync(Guid? chatId, ChatSendMessageState chatSendMessageState);

        /// <summary>
        ///  Sends Update chat read request.
        /// </summary>
        Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId);

        /// <summary>
        /// Sends set video screen size request.
        /// </summary>
        Task<SetVideoScreenSizeResponseEventArgs> SetVideoScreenSizeRequestAsync(Guid participantId, VideoScreenSizeType videoScreenSize);

        /// <summary>
        /// Sends chat control request.
        /// </summary>
        Task<ChatControlResponseEventArgs> ChatControlRequestAsync(ChatControlType chatControl, Guid participantId, Guid chatId);

        /// <summary>
        /// Sends conference join control request.
        /// </summary>
        Task<ConferenceJoinControlResponseEventArgs> ConferenceJoinControlRequestAsync(Guid participantId, ConferenceJoinControlType conferenceJoinControl);
        
        /// <summary>
        /// Sends screen sharing display change request.
        /// </summary>
        Task ScreenSharingDisplayChangeRequestAsync(int desktopWidth, int desktopHeight);

        /// <summary>
        /// Open footnote.
        /// </summary>
        Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid FootnoteId);

        /// <summary>
        /// Open footnote.
        /// </summary>
        /// <param name="FootnoteId">The FootnoteId.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestOpenFootnote(Guid FootnoteId, Action<RequestOpenFootnoteResponseEventArgs> callback = null);

        /// <summary>
        /// Close footnote.
        /// </summary>
        Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync();

        /// <summary>
        /// Close footnote.
        /// </summary>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestCloseFootnote(Action<RequestCloseFootnoteResponseEventArgs> callback = null);

        /// <summary>
        /// Show share note.
        /// </summary>
        Task<RequestShowShareNoteResponseEventArgs> RequestShowShareNoteAsync();

        /// <summary>
        /// Show share note.
        /// </summary>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestShowShareNote(Action<RequestShowShareNoteResponseEventArgs> callback = null);

        /// <summary>
        /// Hide share note.
        /// </summary>
        Task<RequestHideShareNoteResponseEventArgs> RequestHideShareNoteAsync();

        /// <summary>
        /// Hide share note.
        /// </summary>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestHideShareNote(Action<RequestHideShareNoteResponseEventArgs> callback = null);

        /// <summary>
        /// Send photoshoot request.
        /// </summary>
        Task<RequestPhotoshootResponseEventArgs> RequestPhotoshootAsync(Guid participantId);

        /// <summary>
        /// Send photoshoot request.
        /// </summary>
        /// <param name="participantId">Participant id.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestPhotoshoot(Guid participantId, Action<RequestPhotoshootResponseEventArgs> callback = null);

        /// <summary>
        /// Photoshoot result.
        /// </summary>
        Task PhotoshootResultAsync(Guid participantId, Guid fileGuid, PhotoshootNotificationResult operationResult);

        /// <summary>
        /// Photoshoot result.
        /// </summary>
        /// <param name="participantId">Participant id.</param>
        /// <param name="fileGuid">File guid.</param>
        /// <param name="operationResult">Operation result.</param>
        void PhotoshootResult(Guid participantId, Guid fileGuid, PhotoshootNotificationResult operationResult);

        /// <summary>
        /// Send action.
        /// </summary>
        Task<RequestActionResponseEventArgs> RequestActionAsync(string actionContent);

        /// <summary>
        /// Send action.
        /// </summary>
        /// <param name="actionContent">Action content.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestAction(string actionContent, Action<RequestActionResponseEventArgs> callback = null);

        /// <summary>
        /// Sends desktop capture request.
        /// </summary>
        Task<RequestDesktopCaptureResponseEventArgs> RequestDesktopCaptureAsync(Guid participantId, Guid clientId);

        /// <summary>
        /// Sends desktop capture request.
        /// </summary>
        /// <param name="participantId">The participant uniqueIdentifier.</param>
        /// <param name="callback">Callback called when operation is completed.</param>
        void RequestDesktopCapture(Guid participantId, Guid clientId, Action<RequestDesktopCaptureResponseEventArgs> callback = null);

        /// <summary>
        /// Publishes desktop capture result.
        /// </summary>
        Task DesktopCaptureResultAsync(Guid participantId, Guid fileGuid, DesktopCaptureNotificationResult operationResult);

        /// <summary>
        /// Publishes desktop capture result.
        /// </summary>
        /// <param name="participantId">Unique Identifier of the participant.</param>
        /// <param name="fileGuid">Unique identifier of the file</param>
        /// <param name="operationResult">Operation result.</param>
        void DesktopCaptureResult(Guid participantId, Guid fileGuid, DesktopCaptureNotificationResult operationResult);

        /// <summary>
        /// Sends video auto switching request.
        /// </summary>
        Task<VideoAutoSwitchingResponseEventArgs> VideoAutoSwitchingRequestAsync(VideoAutoSwitching videoAutoSwitching);

        /// <summary>
        /// Sends video auto switching request.
        /// </summary>
        /// <param name="callback">Callback called when operation is completed.</param>
        void VideoAutoSwitchingRequest(VideoAutoSwitching videoAutoSwitching, Action<VideoAutoSwitchingResponseEventArgs> callback = null);

        /// <summary>
        /// Sends video display number request.
        /// </summary>
        Task<SetVideoDisplayNumberResponseEventArgs> SetVideoDisplayNumberRequestAsync(uint participantNumber, uint facilitatorNumber);

        /// <summary>
        /// Sends video display number request.
        /// </summary>
        /// <param name="callback">Callback called when operation is completed.</param>
        void SetVideoDisplayNumberRequest(uint participantNumber, uint facilitatorNumber, Action<SetVideoDisplayNumberResponseEventArgs> callback = null);

        /// <summary>
        /// Sends start survey request.
        /// </summary>
        Task<StartSurveyResponseEventArgs> StartSurveyRequestAsync(Guid questionGuid);

        /// <summary>
        ///  Sends start survey request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void StartSurveyRequest(Guid questionGuid, Action<StartSurveyResponseEventArgs> callback = null);

        /// <summary>
        /// Sends end survey request.
        /// </summary>
        Task<EndSurveyResponseEventArgs> EndSurveyRequestAsync(Guid questionGuid);

        /// <summary>
        ///  Sends end survey request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void EndSurveyRequest(Guid questionGuid, Action<EndSurveyResponseEventArgs> callback = null);

        /// <summary>
        /// Sends show summary request.
        /// </summary>
        Task<ShowSummaryResponseEventArgs> ShowSummaryRequestAsync(Guid questionGuid);

        /// <summary>
        ///  Sends show summary request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void ShowSummaryRequest(Guid questionGuid, Action<ShowSummaryResponseEventArgs> callback = null);

        /// <summary>
        /// Sends close summary request.
        /// </summary>
        Task<CloseSummaryResponseEventArgs> CloseSummaryRequestAsync(Guid questionGuid);

        /// <summary>
        ///  Sends close summary request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void CloseSummaryRequest(Guid questionGuid, Action<CloseSummaryResponseEventArgs> callback = null);

        /// <summary>
        /// Sends guest auto join setting request.
        /// </summary>
        Task<GuestAutoJoinSettingResponseEventArgs> GuestAutoJoinSettingRequestAsync(bool guestAutoJoin);

        /// <summary>
        ///  Sends guest auto join setting request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void GuestAutoJoinSettingRequest(bool guestAutoJoin, Action<GuestAutoJoinSettingResponseEventArgs> callback = null);

        /// <summary>
        /// Sends start local record request.
        /// </summary>
        Task<StartLocalRecordResponseEventArgs> StartLocalRecordRequestAsync(bool isMeetingFile);

        /// <summary>
        ///  Sends start local record request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void StartLocalRecordRequest(bool isMeetingFile, Action<StartLocalRecordResponseEventArgs> callback = null);

        /// <summary>
        /// Sends stop local record request.
        /// </summary>
        Task<StopLocalRecordResponseEventArgs> StopLocalRecordRequestAsync();

        /// <summary>
        ///  Sends stop local record request.
        ///  </summary>
        ///  <param name="callback">Callback called when operation is completed.</param>
        void StopLocalRecordRequest(Action<StopLocalRecordResponseEventArgs> callback = null);
    }
}
