using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using ProtoBuf.Message;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.Utilities;
using MelviNor.Utilities;

[assembly: InternalsVisibleTo("MelviNor.Client.MeetingController.Tests")]

namespace MelviNor.Client.MeetingController
{
    /// <summary>
    /// The client of the meeting controller. Each request builds its protobuf message and sends it
    /// through MessageClient; a request that has a response carries a MessageNo and its task
    /// completes when the response with that number arrives. Every received notification raises
    /// the matching event.
    /// </summary>
    public class MeetingControllerClient : IMeetingControllerClient
    {
        private readonly ILog logger;
        private readonly bool isReconnect;
        /// <summary>
        /// The key is the MessageNo of a request that is still waiting. Each entry is removed
        /// exactly once, either by Respond with the reply or by OnDisconnected with null.
        /// </summary>
        private readonly ConcurrentDictionary<uint, Action<object>> pendingResponses = new ConcurrentDictionary<uint, Action<object>>();
        private MessageClient messageClient;
        /// <summary>
        /// This holds the task of the latest JoinMeeting. It is replaced on every call and stays
        /// set after it completes, so later join responses can be told apart.
        /// </summary>
        private TaskCompletionSource<JoinResponseData> joinCompletion;
        private string clientId;
        /// <summary>
        /// The counter is an int so Interlocked can update it. It is read only through
        /// NextMessageNo.
        /// </summary>
        private int messageNo;
        /// <summary>
        /// 0 while connected or connecting, 1 once OnDisconnected has run for the current
        /// connection. It is kept as an int for Interlocked and Volatile.
        /// </summary>
        private int disconnected;

        public MeetingControllerClient(ILog logger, bool isReconnect = false)
        {
            this.logger = logger;
            // Every MessageClient created by Connect or ConnectToWebSocket is given this flag.
            this.isReconnect = isReconnect;
        }

        #region Events

        public event EventHandler<JoinResponseData> GuestRequestJoinMeetingResponseReceived;
        public event EventHandler Disconnected;
        public event EventHandler<StartMeetingNotificationEventArgs> MeetingStarted;
        public event EventHandler<Guid> MeetingEnded;
        public event EventHandler<JoinNotificationEventArgs> JoinNotificationReceived;
        public event EventHandler<GuestJoinRequestNotificationEventArgs> GuestJoinRequestNotificationReceived;
        public event EventHandler<Guid> GuestJoinRequestCancelledNotificationReceived;
        public event EventHandler<KickNotifyDataEventArgs> KickNotifyDataReceived;
        public event EventHandler<Guid> LeaveNotificationReceived;
        public event EventHandler<ApproveRaiseHandNotificationEventArgs> ApproveRaiseHandNotificationReceived;
        public event EventHandler<CancelRaiseHandNotificationEventArgs> CancelRaiseHandNotificationReceived;
        public event EventHandler<FinishPresenterRaiseHandNotificationEventArgs> FinishPresenterRaiseHandNotificationReceived;
        public event EventHandler<RaiseHandNotificationEventArgs> RaiseHandNotificationReceived;
        public event EventHandler<DirectNominationNotificationEventArgs> DirectNominatePresenterNotificationReceived;
        public event EventHandler<StepBackNotificationEventArgs> StepBackNotificationReceived;
        public event EventHandler<StepInAsPresenterNotificationEventArgs> StepInAsPresenterNotificationReceived;
        public event EventHandler<NavigateNotificationEventArgs> NavigateNotificationReceived;
        public event EventHandler<MediaNavigateNotificationEventArgs> MediaNavigateNotificationReceived;
        public event EventHandler<AddNoteNotificationEventArgs> AddNoteNotificationReceived;
        public event EventHandler<UpdateNotePageListNotificationEventArgs> UpdateNotePageListNotificationReceived;
        public event EventHandler<DeleteNotePageNotificationEventArgs> DeleteNotePageNotificationReceived;
        public event EventHandler<UpdateNotePageItemsNotificationEventArgs> UpdateNotePageItemsNotificationReceived;
        public event EventHandler<bool> CollaborateNotificationReceived;
        public event EventHandler<bool> ConferenceRequestJoinNotifyReceived;
        public event EventHandler<bool> MuteNotificationReceived;
        public event EventHandler<SystemNotificationEventArgs> SystemNotificationReceived;
        public event EventHandler<InviteTVConferenceResponseEventArgs> InviteTVConferenceResponseReceived;
        public event EventHandler<List<MeetingFile>> ListOfFilesUpdated;
        public event EventHandler<List<Participant>> ListOfParticipantsUpdated;
        public event EventHandler<DisconnectTVConferencesResponseEventArgs> DisconnectTVConferencesResponseReceived;
        public event EventHandler<DisconnectVideoDeviceResponseEventArgs> DisconnectVideoDeviceResponseReceived;
        public event EventHandler<MuteMicResponseEventArgs> MuteMicResponseReceived;
        public event EventHandler<UnmuteMicResponseEventArgs> UnmuteMicResponseReceived;
        public event EventHandler<VideoDeviceStatusNotificationEventArgs> VideoDeviceStatusNotificationReceived;
        public event EventHandler<Handlable<TextOperationMessage>> TextOperationMessageReceived;
        public event EventHandler<StartAppSharingNotificationArgs> StartApplicationSharingNotificationReceived;
        public event EventHandler StopApplicationSharingNotificationReceived;
        public event EventHandler<SwitchAppSharingNotificationArgs> SwitchAppSharingNotificationReceived;
        public event EventHandler<PlaceLaserPointerNotificationEventArgs> PlaceLaserPointerNotificationReceived;
        public event EventHandler<StopLaserPointerNotificationEventArgs> StopLaserPointerNotificationReceived;
        public event EventHandler<ChangeMeetingModeNotificationEventArgs> ChangeMeetingModeNotificationReceived;
        public event EventHandler SyncAllNotificationReceived;
        public event EventHandler<SetVideoChannelNotificationEventArgs> SetVideoChannelNotificationReceived;
        public event EventHandler<SetMicrophoneMuteNotificationEventArgs> SetMicrophoneMuteNotificationReceived;
        public event EventHandler<VideoControlModeChangedNotificationEventArgs> VideoControlModeChangedNotificationReceived;
        public event EventHandler<JoinVideoMeetingNotificationEventArgs> JoinVideoMeetingNotificationReceived;
        public event EventHandler<PresenterSyncModeNotificationEventArgs> PresenterSyncModeNotificationReceived;
        public event EventHandler<RecordNotificationEventArgs> RecordNotificationReceived;
        public event EventHandler<DisconnectTVConferenceDeviceNotificationEventArgs> DisconnectTVConferenceDeviceNotificationReceived;
        public event EventHandler<ChatInfoNotificationEventArgs> ChatCreateNotificationReceived;
        public event EventHandler<ChatMessageNotificationEventArgs> ChatSendMessageNotificationReceived;
        public event EventHandler<ChatCreateStateNotificationEventArgs> ChatCreateStateChangedNotificationReceived;
        public event EventHandler<ChatSendMessageStateNotificationEventArgs> ChatSendMessageStateChangedNotificationReceived;
        public event EventHandler<ChatParticipantsNotificationEventArgs> ChatParticipantChangedNotificationReceived;
        public event EventHandler<ChatControlNotificationEventArgs> ChatControlNotificationReceived;
        public event EventHandler<ConferenceJoinControlNotificationEventArgs> ConferenceJoinControlNotificationReceived;
        public event EventHandler<SetVideoScreenSizeNotificationEventArgs> SetVideoScreenSizeNotificationReceived;
        public event EventHandler<ScreenSharingDisplayChangeNotificationEventArgs> ScreenSharingDisplayChangeNotificationReceived;
        public event EventHandler<MessageNotificationEventArgs> MessageNotificationReceived;
        public event EventHandler<OpenFootnoteNotificationEventArgs> OpenFootnoteNotificationReceived;
        public event EventHandler<CloseFootnoteNotificationEventArgs> CloseFootnoteNotificationReceived;
        public event EventHandler<ShowShareNoteNotificationEventArgs> ShowShareNoteNotificationReceived;
        public event EventHandler<HideShareNoteNotificationEventArgs> HideShareNoteNotificationReceived;
        public event EventHandler<PhotoshootNotificationEventArgs> PhotoshootNotificationReceived;
        public event EventHandler<PhotoshootResultNotificationEventArgs> PhotoshootResultNotificationReceived;
        public event EventHandler<ControlConferencingNotificationEventArgs> ControlConferencingNotificationReceived;
        public event EventHandler<ActionNotificationEventArgs> ActionNotificationReceived;
        public event EventHandler<DesktopCaptureNotificationEventArgs> DesktopCaptureNotificationReceived;
        public event EventHandler<DesktopCaptureResultNotificationEventArgs> DesktopCaptureResultNotificationReceived;
        public event EventHandler<VideoAutoSwitchingNotificationEventArgs> VideoAutoSwitchingNotificationReceived;
        public event EventHandler<VideoDisplayNumberForControlNotificationEventArgs> VideoDisplayNumberForControlNotificationReceived;
        public event EventHandler<VideoDisplayNumberNotificationEventArgs> VideoDisplayNumberNotificationReceived;
        public event EventHandler<StartSurveyNotificationEventArgs> StartSurveyNotificationReceived;
        public event EventHandler<EndSurveyNotificationEventArgs> EndSurveyNotificationReceived;
        public event EventHandler<ShowSummaryNotificationEventArgs> ShowSummaryNotificationReceived;
        public event EventHandler<CloseSummaryNotificationEventArgs> CloseSummaryNotificationReceived;
        public event EventHandler<TVConferenceDeviceMediaChannelStatusNotificationEventArgs> TVConferenceDeviceMediaChannelStatusNotificationReceived;
        public event EventHandler<GuestAutoJoinSettingNotificationEventArgs> GuestAutoJoinSettingNotificationReceived;
        public event EventHandler<LocalRecordStatusNotificationEventArgs> LocalRecordStatusNotificationReceived;
        public event EventHandler SocketSendAsyncFailedOrPingTimeOut;

        #endregion

        #region Properties

        public Guid SessionId { get; private set; }

        /// <summary>
        /// True from JoinMeeting until the join response arrives; MessageClient sends nothing else
        /// meanwhile.
        /// </summary>
        public bool IsJoining { get; set; }

        #endregion

        #region Connection

        public void Connect(string server, int port, Guid sessionId, ICredentials credentials = null,
            Func<ICredentials, bool, bool, int, ICredentials> getCredentials = null)
        {
            SessionId = sessionId;
            // The flag is reset before the new MessageClient exists, so its close can raise
            // Disconnected again even when an earlier connection already did.
            disconnected = 0;
            messageClient = new MessageClient(logger, this, isReconnect);
            // The handler is attached before connecting, so messages received while Connect is
            // still running are not missed.
            messageClient.MessageReceived += MessageClient_MessageReceived;

            // The session id serves both as the connection identity here and as the SecurityToken
            // of a later JoinMeeting.
            if (!messageClient.Connect(server, port, sessionId.ToByteArray(), credentials, getCredentials, OnDisconnected))
            {
                // A failed connect surfaces as a SocketException with NotConnected rather than as
                // a false return value.
                throw new SocketException((int)SocketError.NotConnected);
            }
        }

        public Task<bool> ConnectToWebSocket(string server, int port, Guid sessionId, ICredentials credentials = null,
            Func<ICredentials, bool, bool, int, ICredentials> getCredentials = null, string proxyURL = null, Guid? meetingId = null, Guid? encryptionkey = null)
        {
            SessionId = sessionId;
            // The flag is reset here for the same reason as in Connect.
            disconnected = 0;
            messageClient = new MessageClient(logger, this, isReconnect);
            messageClient.MessageReceived += MessageClient_MessageReceived;

            return messageClient.ConnectToWebSocket(server, port, sessionId.ToByteArray(), credentials, getCredentials, OnDisconnected,
                proxyURL, meetingId.GetValueOrDefault().ToByteArray(), encryptionkey.GetValueOrDefault().ToByteArray());
        }

        public void Disconnect()
        {
            // Connect or ConnectToWebSocket must have run first; before that messageClient is
            // null.
            messageClient.Disconnect();
        }

        /// <summary>
        /// The method is internal, so only this assembly and the test assembly named in
        /// InternalsVisibleTo can raise the event.
        /// </summary>
        internal void OnSocketSendAsyncFailedOrPingTimeOut()
        {
            SocketSendAsyncFailedOrPingTimeOut.RaiseEvent(this);
        }

        /// <summary>
        /// Called by MessageClient once the socket is closed. Requests still waiting for a response
        /// are cancelled, and Disconnected is raised once per connection.
        /// </summary>
        private void OnDisconnected()
        {
            // Exchange makes the cancel-and-notify work happen once per connection, even if
            // MessageClient reports the close more than once or from several threads. Connect and
            // ConnectToWebSocket reset the flag to 0 for the next connection.
            if (Interlocked.Exchange(ref disconnected, 1) == 1)
            {
                return;
            }

            // This clears the flag so that MessageClient is not left holding back other messages
            // after a join that can never be answered.
            IsJoining = false;
            // TrySetCanceled does nothing when the join task has already completed, so a join that
            // has succeeded stays successful.
            joinCompletion?.TrySetCanceled();
            // The keys are copied to a list so that Request and Respond can keep adding and
            // removing entries while this loop runs.
            foreach (var messageNo in pendingResponses.Keys.ToList())
            {
                Action<object> complete;
                // TryRemove decides the race with Respond: whichever removes the entry first
                // completes it, so a request is never both answered and cancelled.
                if (pendingResponses.TryRemove(messageNo, out complete))
                {
                    complete(null);
                }
            }

            // Disconnected is raised only after every pending task has been cancelled, so handlers
            // see no request still waiting.
            Disconnected.RaiseEvent(this);
        }

        #endregion

        #region Meeting

        public Task<JoinResponseData> JoinMeeting(Guid meetingId,
            string clientId,
            Guid encryptionKey,
            bool useConferencingInMultipleJoin = true,
            Guid? clientIDBeforeReconnection = null,
            bool enableDesktopCapture = false,
            string machineName = null)
        {
            // The stored client id is sent by LeaveMeeting, StartMeeting and EndMeeting. It stays
            // null until JoinMeeting has run.
            this.clientId = clientId;
            var data = new JoinData
            {
                DataId = NextMessageNo(),
                ClientID = clientId,
                MeetingId = meetingId.ToProtoGuid(),
                SecurityToken = SessionId.ToProtoGuid(),
                MultipleJoin = new MultipleJoin { UseConferencingInMultipleJoin = useConferencingInMultipleJoin },
                ClientIDBeforeReconnection = clientIDBeforeReconnection.ToProtoGuid(),
                EnableDesktopCapture = enableDesktopCapture,
                MachineName = machineName,
            };
            // Every join announces support for operational transformation, whatever the caller
            // passes.
            data.Features.Add(Feature.OperationalTransformation);

            // The completion source is created before Join is called, so a join response that
            // arrives at once already finds it.
            joinCompletion = new TaskCompletionSource<JoinResponseData>(TaskCreationOptions.RunContinuationsAsynchronously);
            // IsJoining is set before the join message is handed to MessageClient, so nothing else
            // is sent ahead of it.
            IsJoining = true;
            messageClient.Join(data, encryptionKey);
            return joinCompletion.Task;
        }

        public void LeaveMeeting()
        {
            // DataId uses the same counter as MessageNo, but no entry is registered, so nothing
            // waits for a reply to this message.
            Send(new LeaveData { DataId = NextMessageNo(), ClientID = clientId });
        }

        public void StartMeeting()
        {
            Send(new StartMeetingData { DataId = NextMessageNo(), ClientID = clientId });
        }

        public void EndMeeting(bool isDeleteData = false, bool isObsoleteData = false)
        {
            Send(new EndMeetingData { DataId = NextMessageNo(), ClientID = clientId, IsDeleteData = isDeleteData, IsObsoleteData = isObsoleteData });
        }

        public void AcceptGuestJoin(Guid participantId, Action<bool> callback)
        {
            Callback(Request(new AcceptJoin { ParticipantId = participantId.ToProtoGuid() },
                (AcceptJoinResponse r) => r.IsSuccessful), callback);
        }

        public void RejectGuestJoin(Guid participantId, Action<bool> callback)
        {
            Callback(Request(new RejectJoin { ParticipantId = participantId.ToProtoGuid() },
                (RejectJoinResponse r) => r.IsSuccessful), callback);
        }

        public void KickGuest(Guid guestParticipantId)
        {
            Send(new KickGuest { ParticipantId = guestParticipantId.ToProtoGuid() });
        }

        public Task ForceReloadAsync()
        {
            return SendAsync(new RequestReload());
        }

        public Task<RequestChangeMeetingModeResponseEventArgs> RequestChangeMeetingModeAsync(MeetingMode meetingMode)
        {
            return Request(new RequestChangeMeetingMode { Mode = meetingMode },
                (RequestChangeMeetingModeResponse r) => new RequestChangeMeetingModeResponseEventArgs(r.RequestResult.ToLocalType()));
        }

        public Task<RequestSyncAllResponseEventArgs> RequestSyncAllAsync()
        {
            return Request(new RequestSyncAll(),
                (RequestSyncAllResponse r) => new RequestSyncAllResponseEventArgs(r.RequestResult.ToLocalType()));
        }

        #endregion

        #region Navigation and notes

        public Task<NavigateResponseEventArgs> SendNavigationAsync(Navigation navigation, bool isSync)
        {
            return Request(new RequestNavigate { Navigation = navigation, sync = isSync },
                (RequestNavigateResponse r) => new NavigateResponseEventArgs(r.OperationResult));
        }

        public void SendNavigation(Navigation navigation, bool isSync, Action<NavigateResponseEventArgs> callback = null)
        {
            Callback(SendNavigationAsync(navigation, isSync), callback);
        }

        public void SendMediaNavigation(MediaOperation operation, Guid fileId, TimeSpan position)
        {
            Send(new MediaStreamingControl { Operation = operation.ToProto(), FileID = fileId.ToProtoGuid(), Position = position.GetBclTimeSpan() });
        }

        public Task<RequestCollaborateResponseEventArgs> SendCollaborationAsync(bool collaborate)
        {
            return Request(new RequestCollaborate { Collaborate = collaborate },
                (RequestCollaborateResponse r) => new RequestCollaborateResponseEventArgs(r.OperationResult.ToLocalType()));
        }

        public void SendCollaboration(bool collaborate, Action<RequestCollaborateResponseEventArgs> callback = null)
        {
            Callback(SendCollaborationAsync(collaborate), callback);
        }

        public Task<AddNoteResponseEventArgs> AddNoteAsync(string title, Guid originalFileId)
        {
            return Request(new AddNote { Title = title, OriginalFileId = originalFileId.ToProtoGuid() },
                (AddNoteResponse r) => new AddNoteResponseEventArgs(r.OperationResult.ToLocalType(), r.NoteId.ToGuid()));
        }

        public void AddNote(string title, Guid originalFileId, Action<AddNoteResponseEventArgs> callback = null)
        {
            Callback(AddNoteAsync(title, originalFileId), callback);
        }

        public Task<AddNotePageResponseEventArgs> AddNotePageAsync(Guid noteId)
        {
            return Request(new AddNotePage { NoteId = noteId.ToProtoGuid() },
                (AddNotePageResponse r) => new AddNotePageResponseEventArgs(r.OperationResult.ToLocalType(), r.NotePageId.ToGuid(), r.PageList.Select(p => p.ToGuid()).ToList()));
        }

        public void AddNotePage(Guid noteId, Action<AddNotePageResponseEventArgs> callback = null)
        {
            Callback(AddNotePageAsync(noteId), callback);
        }

        public Task<DeleteNotePageResponseEventArgs> DeleteNotePageAsync(Guid noteId, Guid notePageId)
        {
            return Request(new DeleteNotePage { NoteId = noteId.ToProtoGuid(), NotePageId = notePageId.ToProtoGuid() },
                (DeleteNotePageResponse r) => new DeleteNotePageResponseEventArgs(r.OperationResult.ToLocalType()));
        }

        public void DeleteNotePage(Guid noteId, Guid notePageId, Action<DeleteNotePageResponseEventArgs> callback = null)
        {
            Callback(DeleteNotePageAsync(noteId, notePageId), callback);
        }

        public Task<UpdateNotePageItemsResponseEventArgs> UpdateNotePageItemsAsync(Guid noteId, Guid notePageId, List<NoteOperation> noteOperation, bool isSubView = false)
        {
            var message = new UpdateNotePageItems { NoteId = noteId.ToProtoGuid(), NotePageId = notePageId.ToProtoGuid(), IsSubView = isSubView };
            message.NoteOperation.AddRange(noteOperation);
            return Request(message,
                (UpdateNotePageItemsResponse r) => new UpdateNotePageItemsResponseEventArgs(r.OperationResult.ToLocalType(), r.Delta));
        }

        public void UpdateNotePageItems(Guid noteId, Guid notePageId, List<NoteOperation> noteOperation,
            Action<UpdateNotePageItemsResponseEventArgs> callback = null, bool isSubView = false)
        {
            Callback(UpdateNotePageItemsAsync(noteId, notePageId, noteOperation, isSubView), callback);
        }

        public Task UndoAsync(Guid noteId, Guid notePageId, bool isSubView = false)
        {
            return SendAsync(new RequestUndo { NoteId = noteId.ToProtoGuid(), NotePageId = notePageId.ToProtoGuid(), IsSubView = isSubView });
        }

        public void Undo()
        {
            // The undo request is sent with none of its ids set, unlike UndoAsync.
            Send(new RequestUndo());
        }

        public Task RedoAsync(Guid noteId, Guid notePageId, bool isSubView = false)
        {
            return SendAsync(new RequestRedo { NoteId = noteId.ToProtoGuid(), NotePageId = notePageId.ToProtoGuid(), IsSubView = isSubView });
        }

        public void Redo()
        {
            // The redo request is sent with none of its ids set, unlike RedoAsync.
            Send(new RequestRedo());
        }

        public Task ScreenSharingUndoAsync()
        {
            return SendAsync(new ScreenSharingRequestUndo());
        }

        public void ScreenSharingUndo()
        {
            Send(new ScreenSharingRequestUndo());
        }

        public Task ScreenSharingRedoAsync()
        {
            return SendAsync(new ScreenSharingRequestRedo());
        }

        public void ScreenSharingRedo()
        {
            Send(new ScreenSharingRequestRedo());
        }

        public Task PlaceLaserPointerAsync(Point position, Guid fileId, Guid pageId)
        {
            return SendAsync(new PlaceLaserPointer { Position = position.ToProtoPoint(), FileId = fileId.ToProtoGuid(), PageId = pageId.ToProtoGuid() });
        }

        public Task StopLaserPointerAsync(Guid fileId, Guid pageId)
        {
            return SendAsync(new StopLaserPointer { FileId = fileId.ToProtoGuid(), PageId = pageId.ToProtoGuid() });
        }

        public Task SendTextOperationMessageAsync(TextOperationMessage message)
        {
            return SendAsync(message);
        }

        public void SendTextOperationMessage(TextOperationMessage message)
        {
            Send(message);
        }

        public Task<RequestOpenFootnoteResponseEventArgs> RequestOpenFootnoteAsync(Guid FootnoteId)
        {
            return Request(new RequestOpenFootnote { FootnoteId = FootnoteId.ToProtoGuid() },
                (RequestOpenFootnoteResponse r) => new RequestOpenFootnoteResponseEventArgs(r.OperationResult));
        }

        public void RequestOpenFootnote(Guid FootnoteId, Action<RequestOpenFootnoteResponseEventArgs> callback = null)
        {
            Callback(RequestOpenFootnoteAsync(FootnoteId), callback);
        }

        public Task<RequestCloseFootnoteResponseEventArgs> RequestCloseFootnoteAsync()
        {
            return Request(new RequestCloseFootnote(),
                (RequestCloseFootnoteResponse r) => new RequestCloseFootnoteResponseEventArgs(r.OperationResult));
        }

        public void RequestCloseFootnote(Action<RequestCloseFootnoteResponseEventArgs> callback = null)
        {
            Callback(RequestCloseFootnoteAsync(), callback);
        }

        public Task<RequestShowShareNoteResponseEventArgs> RequestShowShareNoteAsync()
        {
            return Request(new RequestShowShareNote(),
                (RequestShowShareNoteResponse r) => new RequestShowShareNoteResponseEventArgs(r.OperationResult));
        }

        public void RequestShowShareNote(Action<RequestShowShareNoteResponseEventArgs> callback = null)
        {
            Callback(RequestShowShareNoteAsync(), callback);
        }

        public Task<RequestHideShareNoteResponseEventArgs> RequestHideShareNoteAsync()
        {
            return Request(new RequestHideShareNote(),
                (RequestHideShareNoteResponse r) => new RequestHideShareNoteResponseEventArgs(r.OperationResult));
        }

        public void RequestHideShareNote(Action<RequestHideShareNoteResponseEventArgs> callback = null)
        {
            Callback(RequestHideShareNoteAsync(), callback);
        }

        public Task<RequestActionResponseEventArgs> RequestActionAsync(string actionContent)
        {
            return Request(new RequestAction { ActionContent = actionContent },
                (RequestActionResponse r) => new RequestActionResponseEventArgs(r.ActionResult));
        }

        public void RequestAction(string actionContent, Action<RequestActionResponseEventArgs> callback = null)
        {
            Callback(RequestActionAsync(actionContent), callback);
        }

        #endregion

        #region Raise hand and presenter

        public Task<Data.RaiseHandResult> RaiseHandAsync()
        {
            return Request(new PresenterRaiseHand(),
                (RaiseHandResponse r) => r.OperationResult.ToLocalType());
        }

        public void RaiseHand(Action<Data.RaiseHandResult> callback = null)
        {
            Callback(RaiseHandAsync(), callback);
        }

        public Task<Data.CancelRaiseHandResult> CancelRaiseHandAsync(Guid participantId)
        {
            // A null client id is sent, which is the same request as CancelRaiseHand without a
            // clientID.
            return CancelRaiseHandRequest(participantId, null);
        }

        public void CancelRaiseHand(Guid participantId, Action<Data.CancelRaiseHandResult> callback = null, Guid? clientID = null)
        {
            Callback(CancelRaiseHandRequest(participantId, clientID), callback);
        }

        private Task<Data.CancelRaiseHandResult> CancelRaiseHandRequest(Guid participantId, Guid? clientID)
        {
            return Request(new CancelRaiseHand { ParticipantID = participantId.ToProtoGuid(), ClientID = clientID.ToProtoGuid() },
                (CancelRaiseHandResponse r) => r.OperationResult.ToLocalType());
        }

        public Task<Data.ApproveRaiseHandResult> ApproveRaiseHandAsync(Guid participantGuid)
        {
            // A null client id is sent, which is the same request as ApproveRaiseHand without a
            // clientID.
            return ApproveRaiseHandRequest(participantGuid, null);
        }

        public void ApproveRaiseHand(Guid participantGuid, Action<Data.ApproveRaiseHandResult> callback = null, Guid? clientID = null)
        {
            Callback(ApproveRaiseHandRequest(participantGuid, clientID), callback);
        }

        private Task<Data.ApproveRaiseHandResult> ApproveRaiseHandRequest(Guid participantGuid, Guid? clientID)
        {
            return Request(new ApproveRaiseHand { ParticipantID = participantGuid.ToProtoGuid(), ClientID = clientID.ToProtoGuid() },
                (ApproveRaiseHandResponse r) => r.OperationResult.ToLocalType());
        }

        public Task<Data.DirectNominatePresenterResult> DirectNominateAsync(Guid participantGuid)
        {
            // No file id is sent, which is the same request as the DirectNominate overload without
            // one.
            return DirectNominateRequest(participantGuid, null);
        }

        public void DirectNominate(Guid participantGuid, Guid fileId, Action<Data.DirectNominatePresenterResult> callback = null)
        {
            Callback(DirectNominateRequest(participantGuid, fileId), callback);
        }

        public void DirectNominate(Guid participantGuid, Action<Data.DirectNominatePresenterResult> callback = null)
        {
            Callback(DirectNominateRequest(participantGuid, null), callback);
        }

        private Task<Data.DirectNominatePresenterResult> DirectNominateRequest(Guid participantGuid, Guid? fileId)
        {
            return Request(new DirectNominatePresenter { ParticipantID = participantGuid.ToProtoGuid(), FileID = fileId.ToProtoGuid() },
                (DirectNominatePresenterResponse r) => r.OperationResult.ToLocalType());
        }

        public Task<Data.FinishPresenterRaiseHandResult> FinishPresenterRaiseHandAsync(Guid participantId)
        {
            return Request(new FinishPresenterRaiseHand { ParticipantID = participantId.ToProtoGuid() },
                (FinishPresenterRaiseHandResponse r) => r.OperationResult.ToLocalType());
        }

        public void FinishPresenterRaiseHand(Guid participantId, Action<Data.FinishPresenterRaiseHandResult> callback = null)
        {
            Callback(FinishPresenterRaiseHandAsync(participantId), callback);
        }

        #endregion

        #region Conference and voice

        public Task PublishInviteTVConferenceRequestAsync(string inviteId)
        {
            return SendAsync(new InviteTVConferenceRequest { InviteID = inviteId });
        }

        public void PublishInviteTVConferenceRequest(string inviteId)
        {
            Send(new InviteTVConferenceRequest { InviteID = inviteId });
        }

        public Task PublishDisconnectTVConferencesRequestAsync()
        {
            return SendAsync(new DisconnectTVConferencesRequest());
        }

        public void PublishDisconnectTVConferencesRequest()
        {
            Send(new DisconnectTVConferencesRequest());
        }

        public Task PublishMuteMicRequestAsync(int inviteId)
        {
            return SendAsync(new MuteMicRequest { InviteID = inviteId });
        }

        public void PublishMuteMicRequest(int inviteId)
        {
            Send(new MuteMicRequest { InviteID = inviteId });
        }

        public Task PublishUnmuteMicRequestAsync(int inviteId)
        {
            return SendAsync(new UnmuteMicRequest { InviteID = inviteId });
        }

        public void PublishUnmuteMicRequest(int inviteId)
        {
            Send(new UnmuteMicRequest { InviteID = inviteId });
        }

        public Task PublishDisconnectVideoRequestAsync(int inviteId)
        {
            return SendAsync(new DisconnectVideoDeviceRequest { InviteID = inviteId });
        }

        public void PublishDisconnectVideoRequest(int inviteId)
        {
            Send(new DisconnectVideoDeviceRequest { InviteID = inviteId });
        }

        public Task PublishRequestJoinAsync()
        {
            return SendAsync(new ConferenceRequestJoin());
        }

        public void PublishRequestJoin()
        {
            Send(new ConferenceRequestJoin());
        }

        public Task PublishMuteAllAsync()
        {
            // MuteAll is numbered but sent without registering an entry, so any reply carrying
            // this number falls through Respond to the switch.
            return SendAsync(new MuteAll { MessageNo = NextMessageNo() });
        }

        public void PublishMuteAll()
        {
            // This sends the same numbered, unregistered message as PublishMuteAll above.
            Send(new MuteAll { MessageNo = NextMessageNo() });
        }

        public Task<GetVidyoInformationResponseReceivedEventArgs> GetVidyoInformationAsync(string vidyoLocation)
        {
            return Request(new GetVidyoInformation { VidyoLocation = vidyoLocation },
                (GetVidyoInformationResponse r) => new GetVidyoInformationResponseReceivedEventArgs(r.Successful, r.VidyoInfo));
        }

        public void GetVidyoInformation(string vidyoLocation, Action<GetVidyoInformationResponseReceivedEventArgs> callback = null)
        {
            Callback(GetVidyoInformationAsync(vidyoLocation), callback);
        }

        public Task<GetVoicemeetingInformationResponseReceivedEventArgs> GetVoicemeetingInformationAsync()
        {
            return Request(new GetVoiceMeetingInformation(),
                (GetVoiceMeetingInformationResponse r) => new GetVoicemeetingInformationResponseReceivedEventArgs(r.Successful, r.VoiceInfo));
        }

        public void GetVoicemeetingInformation(Action<GetVoicemeetingInformationResponseReceivedEventArgs> callback = null)
        {
            Callback(GetVoicemeetingInformationAsync(), callback);
        }

        public Task<GetVoicemeetingTunnelInformationResponseReceivedEventArgs> GetVoicemeetingTunnelInformationAsync()
        {
            return Request(new GetVoiceMeetingTunnelInformation(),
                (GetVoiceMeetingTunnelInformationResponse r) => new GetVoicemeetingTunnelInformationResponseReceivedEventArgs(r.Successful, r.VoiceTunnelInfo));
        }

        public void GetVoicemeetingTunnelInformation(Action<GetVoicemeetingTunnelInformationResponseReceivedEventArgs> callback = null)
        {
            Callback(GetVoicemeetingTunnelInformationAsync(), callback);
        }

        public Task<SetVideoChannelResponseEventArgs> SetVideoChannelRequestAsync(Guid participantId, bool cameraOn)
        {
            return Request(new SetVideoChannelRequest { ParticipantID = participantId.ToProtoGuid(), CameraOn = cameraOn },
                (SetVideoChannelResponse r) => new SetVideoChannelResponseEventArgs(r.ParticipantID.ToGuid(), r.IsSuccessful));
        }

        public Task<SetMicrophoneMuteResponseEventArgs> SetMicrophoneMuteRequestAsync(Guid participantId, bool micOn)
        {
            return Request(new SetMicrophoneMuteRequest { ParticipantID = participantId.ToProtoGuid(), MicOn = micOn },
                (SetMicrophoneMuteResponse r) => new SetMicrophoneMuteResponseEventArgs(r.ParticipantID.ToGuid(), r.IsSuccessful));
        }

        public Task<VideoControlModeChangedResponseEventArgs> VideoControlModeChangedRequestAsync(VideoControlMode videoControlMode)
        {
            return Request(new VideoControlModeChangedRequest { VideoControlMode = videoControlMode },
                (VideoControlModeChangedResponse r) => new VideoControlModeChangedResponseEventArgs(r.IsSuccessful));
        }

        public Task ServerMuteAllAsync(ServerMuteAll message)
        {
            return SendAsync(message);
        }

        public Task<SetVideoDisplayPriorityResponseEventArgs> SetVideoDisplayPriorityRequestAsync(List<Guid> participantList)
        {
            var message = new SetVideoDisplayPriorityRequest();
            // A null list throws ArgumentNullException from Select before anything is registered
            // or sent. An empty list sends an empty priority list.
            message.VideoDisplayPriorityList.AddRange(participantList.Select(p => p.ToProtoGuid()));
            return Request(message,
                (SetVideoDisplayPriorityResponse r) => new SetVideoDisplayPriorityResponseEventArgs(r.IsSuccessful, r.VideoDisplayPriorityList.Select(p => p.ToGuid()).ToList()));
        }

        public Task<PresenterSyncModeResponseEventArgs> PresenterSyncModeRequestAsync(uint presenterpriority)
        {
            return Request(new PresenterSyncModeRequest { PresenterPriority = presenterpriority },
                (PresenterSyncModeResponse r) => new PresenterSyncModeResponseEventArgs(r.IsSuccessful));
        }

        public Task ServerCameraMuteAllAsync(ServerCameraMuteAll message)
        {
            return SendAsync(message);
        }

        public Task<RequestStartRecordResponseEventArgs> RequestStartRecordAsync(string profile)
        {
            return Request(new RequestStartRecord { Profile = profile },
                (RequestStartRecordResponse r) => new RequestStartRecordResponseEventArgs(r.OperationResult, r.Profile));
        }

        public Task<RequestStopRecordResponseEventArgs> RequestStopRecordAsync()
        {
            return Request(new RequestStopRecord(),
                (RequestStopRecordResponse r) => new RequestStopRecordResponseEventArgs(r.OperationResult));
        }

        public Task<ConnectTVConferenceDeviceResponseEventArgs> ConnectTVConferenceDeviceRequestAsync(string profileId, string deviceConnectString, string deviceDisplayName)
        {
            return Request(new ConnectTVConferenceDeviceRequest { ProfileId = profileId, DeviceConnectString = deviceConnectString, DeviceDisplayName = deviceDisplayName },
                (ConnectTVConferenceDeviceResponse r) => new ConnectTVConferenceDeviceResponseEventArgs(r.OperationResult, r.TVConferenceAllMediaChannelsReady));
        }

        public Task<DisconnectTVConferenceDeviceResponseEventArgs> DisconnectTVConferenceDeviceRequestAsync(Guid participantGuid)
        {
            return Request(new DisconnectTVConferenceDeviceRequest { ParticipantGuid = participantGuid.ToProtoGuid() },
                (DisconnectTVConferenceDeviceResponse r) => new DisconnectTVConferenceDeviceResponseEventArgs(r.OperationResult));
        }

        public Task<SetVideoScreenSizeResponseEventArgs> SetVideoScreenSizeRequestAsync(Guid participantId, VideoScreenSizeType videoScreenSize)
        {
            return Request(new SetVideoScreenSizeRequest { ParticipantId = participantId.ToProtoGuid(), VideoScreenSize = videoScreenSize },
                (SetVideoScreenSizeResponse r) => new SetVideoScreenSizeResponseEventArgs(r.IsSuccessful));
        }

        public Task<ConferenceJoinControlResponseEventArgs> ConferenceJoinControlRequestAsync(Guid participantId, ConferenceJoinControlType conferenceJoinControl)
        {
            return Request(new ConferenceJoinControlRequest { ParticipantId = participantId.ToProtoGuid(), ConferenceJoinControl = conferenceJoinControl },
                (ConferenceJoinControlResponse r) => new ConferenceJoinControlResponseEventArgs(r.IsSuccessful));
        }

        public Task<VideoAutoSwitchingResponseEventArgs> VideoAutoSwitchingRequestAsync(VideoAutoSwitching videoAutoSwitching)
        {
            return Request(new VideoAutoSwitchingRequest { VideoAutoSwitching = videoAutoSwitching },
                (VideoAutoSwitchingResponse r) => new VideoAutoSwitchingResponseEventArgs(r.IsSuccessful));
        }

        public void VideoAutoSwitchingRequest(VideoAutoSwitching videoAutoSwitching, Action<VideoAutoSwitchingResponseEventArgs> callback = null)
        {
            Callback(VideoAutoSwitchingRequestAsync(videoAutoSwitching), callback);
        }

        public Task<SetVideoDisplayNumberResponseEventArgs> SetVideoDisplayNumberRequestAsync(uint participantNumber, uint facilitatorNumber)
        {
            return Request(new SetVideoDisplayNumberRequest { ParticipantNumber = participantNumber, FacilitatorNumber = facilitatorNumber },
                (SetVideoDisplayNumberResponse r) => new SetVideoDisplayNumberResponseEventArgs(r.IsSuccessful));
        }

        public void SetVideoDisplayNumberRequest(uint participantNumber, uint facilitatorNumber, Action<SetVideoDisplayNumberResponseEventArgs> callback = null)
        {
            Callback(SetVideoDisplayNumberRequestAsync(participantNumber, facilitatorNumber), callback);
        }

        #endregion

        #region Application sharing, photoshoot and desktop capture

        public Task PublishSwitchAppSharingAsync(int desktopWidth, int desktopHeight)
        {
            return SendAsync(new SwitchAppSharing { DesktopWidth = desktopWidth, DesktopHeight = desktopHeight });
        }

        public void PublishSwitchAppSharing(int desktopWidth, int desktopHeight)
        {
            Send(new SwitchAppSharing { DesktopWidth = desktopWidth, DesktopHeight = desktopHeight });
        }

        public Task PublishStartApplicationSharingAsync(int desktopWidth, int desktopHeight)
        {
            return SendAsync(new StartAppSharing { DesktopWidth = desktopWidth, DesktopHeight = desktopHeight });
        }

        public void PublishStartApplicationSharing(int desktopWidth, int desktopHeight)
        {
            Send(new StartAppSharing { DesktopWidth = desktopWidth, DesktopHeight = desktopHeight });
        }

        public Task PublishStopApplicationSharingAsync()
        {
            return SendAsync(new StopAppSharing());
        }

        public void PublishStopApplicationSharing()
        {
            Send(new StopAppSharing());
        }

        public Task ScreenSharingDisplayChangeRequestAsync(int desktopWidth, int desktopHeight)
        {
            return SendAsync(new ScreenSharingDisplayChangeRequest { DesktopWidth = desktopWidth, DesktopHeight = desktopHeight });
        }

        public Task<RequestPhotoshootResponseEventArgs> RequestPhotoshootAsync(Guid participantId)
        {
            return Request(new RequestPhotoshoot { TargetParticipantId = participantId.ToProtoGuid() },
                (RequestPhotoshootResponse r) => new RequestPhotoshootResponseEventArgs(r.OperationResult));
        }

        public void RequestPhotoshoot(Guid participantId, Action<RequestPhotoshootResponseEventArgs> callback = null)
        {
            Callback(RequestPhotoshootAsync(participantId), callback);
        }

        public Task PhotoshootResultAsync(Guid participantId, Guid fileGuid, PhotoshootNotificationResult operationResult)
        {
            return SendAsync(new PhotoshootResult { SenderParticipantId = participantId.ToProtoGuid(), FileGuid = fileGuid.ToProtoGuid(), OperationResult = operationResult });
        }

        public void PhotoshootResult(Guid participantId, Guid fileGuid, PhotoshootNotificationResult operationResult)
        {
            Send(new PhotoshootResult { SenderParticipantId = participantId.ToProtoGuid(), FileGuid = fileGuid.ToProtoGuid(), OperationResult = operationResult });
        }

        public Task<RequestDesktopCaptureResponseEventArgs> RequestDesktopCaptureAsync(Guid participantId, Guid clientId)
        {
            return Request(new RequestDesktopCapture { TargetParticipantId = participantId.ToProtoGuid(), TargetClientId = clientId.ToProtoGuid() },
                (RequestDesktopCaptureResponse r) => new RequestDesktopCaptureResponseEventArgs(r.OperationResult));
        }

        public void RequestDesktopCapture(Guid participantId, Guid clientId, Action<RequestDesktopCaptureResponseEventArgs> callback = null)
        {
            Callback(RequestDesktopCaptureAsync(participantId, clientId), callback);
        }

        public Task DesktopCaptureResultAsync(Guid participantId, Guid fileGuid, DesktopCaptureNotificationResult operationResult)
        {
            return SendAsync(new DesktopCaptureResult { SenderParticipantId = participantId.ToProtoGuid(), FileGuid = fileGuid.ToProtoGuid(), OperationResult = operationResult });
        }

        public void DesktopCaptureResult(Guid participantId, Guid fileGuid, DesktopCaptureNotificationResult operationResult)
        {
            Send(new DesktopCaptureResult { SenderParticipantId = participantId.ToProtoGuid(), FileGuid = fileGuid.ToProtoGuid(), OperationResult = operationResult });
        }

        #endregion

        #region Chat

        public Task<ChatCreateResponseEventArgs> ChatCreateRequestAsync(List<Guid> participantList)
        {
            var message = new ChatCreateRequest();
            // A null list throws ArgumentNullException from Select before anything is registered
            // or sent. An empty list is sent as is.
            message.ParticipantIds.AddRange(participantList.Select(p => p.ToProtoGuid()));
            return Request(message,
                (ChatCreateResponse r) => new ChatCreateResponseEventArgs(r.OperationResult));
        }

        public Task<ChatSendMessageResponseEventArgs> ChatSendMessageRequestAsync(Guid chatId, string message)
        {
            return Request(new ChatSendMessageRequest { ChatId = chatId.ToProtoGuid(), Message = message },
                (ChatSendMessageResponse r) => new ChatSendMessageResponseEventArgs(r.OperationResult));
        }

        public Task<ChatCreateStateChangedResponseEventArgs> ChatCreateStateChangedRequestAsync(ChatCreateState chatCreateState)
        {
            return Request(new ChatCreateStateChangedRequest { CreateState = chatCreateState },
                (ChatCreateStateChangedResponse r) => new ChatCreateStateChangedResponseEventArgs(r.OperationResult));
        }

        public Task<ChatSendMessageStateChangedResponseEventArgs> ChatSendMessageStateChangedRequestAsync(Guid? chatId, ChatSendMessageState chatSendMessageState)
        {
            return Request(new ChatSendMessageStateChangedRequest { ChatId = chatId.ToProtoGuid(), SendMessageState = chatSendMessageState },
                (ChatSendMessageStateChangedResponse r) => new ChatSendMessageStateChangedResponseEventArgs(r.OperationResult));
        }

        public Task<UpdateChatReadResponseEventArgs> UpdateChatReadRequestAsync(Guid messageId)
        {
            return Request(new UpdateChatReadRequest { MessageId = messageId.ToProtoGuid() },
                (UpdateChatReadResponse r) => new UpdateChatReadResponseEventArgs(r.IsSuccessful, r.ChatId.ToGuid(), r.MessageId.ToGuid()));
        }

        public Task<ChatControlResponseEventArgs> ChatControlRequestAsync(ChatControlType chatControl, Guid participantId, Guid chatId)
        {
            return Request(new ChatControlRequest { ChatControl = chatControl, ParticipantId = participantId.ToProtoGuid(), ChatId = chatId.ToProtoGuid() },
                (ChatControlResponse r) => new ChatControlResponseEventArgs(r.IsSuccessful));
        }

        #endregion

        #region Survey, summary and recording

        public Task<StartSurveyResponseEventArgs> StartSurveyRequestAsync(Guid questionGuid)
        {
            return Request(new StartSurveyRequest { QuestionGuid = questionGuid.ToProtoGuid() },
                (StartSurveyResponse r) => new StartSurveyResponseEventArgs(r.OperationResult));
        }

        public void StartSurveyRequest(Guid questionGuid, Action<StartSurveyResponseEventArgs> callback = null)
        {
            Callback(StartSurveyRequestAsync(questionGuid), callback);
        }

        public Task<EndSurveyResponseEventArgs> EndSurveyRequestAsync(Guid questionGuid)
        {
            return Request(new EndSurveyRequest { QuestionGuid = questionGuid.ToProtoGuid() },
                (EndSurveyResponse r) => new EndSurveyResponseEventArgs(r.OperationResult));
        }

        public void EndSurveyRequest(Guid questionGuid, Action<EndSurveyResponseEventArgs> callback = null)
        {
            Callback(EndSurveyRequestAsync(questionGuid), callback);
        }

        public Task<ShowSummaryResponseEventArgs> ShowSummaryRequestAsync(Guid questionGuid)
        {
            return Request(new ShowSummaryRequest { QuestionGuid = questionGuid.ToProtoGuid() },
                (ShowSummaryResponse r) => new ShowSummaryResponseEventArgs(r.OperationResult));
        }

        public void ShowSummaryRequest(Guid questionGuid, Action<ShowSummaryResponseEventArgs> callback = null)
        {
            Callback(ShowSummaryRequestAsync(questionGuid), callback);
        }

        public Task<CloseSummaryResponseEventArgs> CloseSummaryRequestAsync(Guid questionGuid)
        {
            return Request(new CloseSummaryRequest { QuestionGuid = questionGuid.ToProtoGuid() },
                (CloseSummaryResponse r) => new CloseSummaryResponseEventArgs(r.OperationResult));
        }

        public void CloseSummaryRequest(Guid questionGuid, Action<CloseSummaryResponseEventArgs> callback = null)
        {
            Callback(CloseSummaryRequestAsync(questionGuid), callback);
        }

        public Task<GuestAutoJoinSettingResponseEventArgs> GuestAutoJoinSettingRequestAsync(bool guestAutoJoin)
        {
            return Request(new GuestAutoJoinSettingRequest { GuestAutoJoin = guestAutoJoin },
                (GuestAutoJoinSettingResponse r) => new GuestAutoJoinSettingResponseEventArgs(r.GuestAutoJoin));
        }

        public void GuestAutoJoinSettingRequest(bool guestAutoJoin, Action<GuestAutoJoinSettingResponseEventArgs> callback = null)
        {
            Callback(GuestAutoJoinSettingRequestAsync(guestAutoJoin), callback);
        }

        public Task<StartLocalRecordResponseEventArgs> StartLocalRecordRequestAsync(bool isMeetingFile)
        {
            return Request(new StartLocalRecordRequest { IsMeetingFile = isMeetingFile },
                (StartLocalRecordResponse r) => new StartLocalRecordResponseEventArgs(r.IsSuccessful, r.AccessToken.ToGuid()));
        }

        public void StartLocalRecordRequest(bool isMeetingFile, Action<StartLocalRecordResponseEventArgs> callback = null)
        {
            Callback(StartLocalRecordRequestAsync(isMeetingFile), callback);
        }

        public Task<StopLocalRecordResponseEventArgs> StopLocalRecordRequestAsync()
        {
            return Request(new StopLocalRecordRequest(),
                (StopLocalRecordResponse r) => new StopLocalRecordResponseEventArgs(r.IsSuccessful));
        }

        public void StopLocalRecordRequest(Action<StopLocalRecordResponseEventArgs> callback = null)
        {
            Callback(StopLocalRecordRequestAsync(), callback);
        }

        #endregion

        #region Sending

        private uint NextMessageNo()
        {
            // The counter is an int, but the result is reinterpreted as uint, so the sequence
            // continues instead of going negative. For example, the first call returns 1, the call
            // after 2147483647 returns 2147483648, and 0 only comes back after 2^32 calls.
            return (uint)Interlocked.Increment(ref messageNo);
        }

        private void Send(object message)
        {
            messageClient.Send(message);
        }

        private Task SendAsync(object message)
        {
            // The returned task completes as soon as Send returns. It does not wait for delivery
            // or for any reply from the server.
            messageClient.Send(message);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Numbers the request, sends it and returns a task completed by the response that carries
        /// the same MessageNo; the task is cancelled when the connection closes first, or has
        /// closed already.
        /// </summary>
        private Task<TResult> Request<TResponse, TResult>(object message, Func<TResponse, TResult> convert)
        {
            // Taking the number first lets the same value be written into the message and used as
            // the key of the entry that waits for the reply. Numbers come from the counter shared
            // with DataId, so they never repeat on this instance until the counter wraps.
            var messageNo = NextMessageNo();
            // The message type must expose a public settable MessageNo property of type uint. A
            // type without one makes GetProperty return null and throws NullReferenceException
            // before anything is registered or sent.
            message.GetType().GetProperty("MessageNo").SetValue(message, messageNo);
            // Continuations run asynchronously, so awaiting code never runs inline on the receive
            // path or inside the cancel loop of OnDisconnected.
            var completion = new TaskCompletionSource<TResult>(TaskCreationOptions.RunContinuationsAsynchronously);
            // The entry is registered before the message goes out. A reply that arrives before
            // Send returns still finds its completer; registering after Send would let that reply
            // fall through to the notification switch and leave the task waiting forever.
            pendingResponses[messageNo] = response =>
            {
                // Null is the signal used by OnDisconnected and by the check after Send. It never
                // means a real response, because MessageClient_MessageReceived only calls Respond
                // with a non-null message object.
                if (response == null)
                {
                    completion.TrySetCanceled();
                    return;
                }
                // The cast assumes the reply carrying this number is of type TResponse. A reply of
                // another type with the same number throws InvalidCastException here.
                completion.TrySetResult(convert((TResponse)response));
            };
            messageClient.Send(message);
            // This catches a request that raced with OnDisconnected. If the disconnect took its
            // snapshot of pendingResponses before this entry was added, nothing else would ever
            // complete it. Respond removes the entry first, so the request is cancelled only once
            // even when OnDisconnected also saw it.
            if (Volatile.Read(ref disconnected) == 1)
            {
                Respond(messageNo, null);
            }
            return completion.Task;
        }

        private static void Callback<T>(Task<T> task, Action<T> callback)
        {
            if (callback == null)
            {
                return;
            }
            // The callback runs only when the task ran to completion. A request cancelled by a
            // disconnect therefore never calls it, and a null callback means the task is simply
            // dropped.
            task.ContinueWith(t => callback(t.Result), TaskContinuationOptions.OnlyOnRanToCompletion);
        }

        #endregion

        #region Receiving

        private void MessageClient_MessageReceived(object sender, MessageReceivedEventArgs e)
        {
            // Pings are answered before any other handling, so a ping never reaches the response
            // lookup or the notification events.
            if (e.Message.Type == DataType.PingNotifyData)
            {
                Send(new PingResponseData());
                return;
            }

            // A response carries the MessageNo of its request; one that no request waits for is
            // handled below like any other message.
            var messageNoProperty = e.Message.Data?.GetType().GetProperty("MessageNo");
            // GetValue is unboxed straight to uint, so a MessageNo of any other type throws
            // InvalidCastException. A numbered message that no request is waiting for, such as a
            // reply to PublishMuteAll, returns false here and is handled by the switch.
            if (messageNoProperty != null && Respond((uint)messageNoProperty.GetValue(e.Message.Data), e.Message.Data))
            {
                return;
            }

            switch (e.Message.Data)
            {
                case JoinResponseData m:
                    // The flag is cleared on every join response, including the second one a guest
                    // receives.
                    IsJoining = false;
                    // A guest waiting for the organizer gets a second join response once the
                    // organizer decides; the join task has completed by then.
                    if (joinCompletion == null || !joinCompletion.TrySetResult(m))
                    {
                        // This path is also taken when the join task was cancelled by a
                        // disconnect, or when JoinMeeting was never called on this instance.
                        GuestRequestJoinMeetingResponseReceived.RaiseEvent(this, m);
                    }
                    break;

                // Responses reported as events.
                case InviteTVConferenceResponse m:
                    InviteTVConferenceResponseReceived.RaiseEvent(this, new InviteTVConferenceResponseEventArgs(m.InviteID, m.IsSuccessful));
                    break;
                case DisconnectTVConferencesResponse m:
                    DisconnectTVConferencesResponseReceived.RaiseEvent(this, new DisconnectTVConferencesResponseEventArgs(m.IsSuccessful));
                    break;
                case DisconnectVideoDeviceResponse m:
                    DisconnectVideoDeviceResponseReceived.RaiseEvent(this, new DisconnectVideoDeviceResponseEventArgs(m.InviteID, m.IsSuccessful));
                    break;
                case MuteMicResponse m:
                    MuteMicResponseReceived.RaiseEvent(this, new MuteMicResponseEventArgs(m.InviteID, m.IsSuccessful));
                    break;
                case UnmuteMicResponse m:
                    UnmuteMicResponseReceived.RaiseEvent(this, new UnmuteMicResponseEventArgs(m.InviteID, m.IsSuccessful));
                    break;

                // Meeting and participants.
                case JoinNotifyData m:
                    JoinNotificationReceived.RaiseEvent(this, new JoinNotificationEventArgs(m.SenderUserId.ToGuid(), m.GuestName, m.EnablePhotoshoot, m.ClientInfoList));
                    break;
                case LeaveNotifyData m:
                    LeaveNotificationReceived.RaiseEvent(this, m.SenderUserId.ToGuid());
                    break;
                case StartMeetingNotificationData m:
                    // Navigation may be absent; ToNavigateArgs then yields null and handlers
                    // receive null navigation arguments.
                    MeetingStarted.RaiseEvent(this, new StartMeetingNotificationEventArgs(m.PresenterUserId.ToGuid(), m.PresenterUserClientId.ToGuid(), m.MeetingCode, ToNavigateArgs(m.Navigation)));
                    break;
                case EndMeetingNotificationData m:
                    MeetingEnded.RaiseEvent(this, m.SenderUserId.ToGuid());
                    break;
                case KickNotifyData m:
                    KickNotifyDataReceived.RaiseEvent(this, new KickNotifyDataEventArgs(m.Reason.ToString()));
                    break;
                case GuestJoinRequestNotification m:
                    GuestJoinRequestNotificationReceived.RaiseEvent(this, new GuestJoinRequestNotificationEventArgs(m.ParticipantId.ToGuid(), m.GuestName));
                    break;
                case GuestJoinRequestCancelled m:
                    GuestJoinRequestCancelledNotificationReceived.RaiseEvent(this, m.ParticipantId.ToGuid());
                    break;
                case SystemNotification m:
                    SystemNotificationReceived.RaiseEvent(this, new SystemNotificationEventArgs(m.SystemNotificationType.ToLocalType(), m.parameters));
                    break;
                case MessageNotification m:
                    MessageNotificationReceived.RaiseEvent(this, new MessageNotificationEventArgs(m.Type, m.Messages));
                    break;
                case ChangeMeetingModeNotification m:
                    ChangeMeetingModeNotificationReceived.RaiseEvent(this, new ChangeMeetingModeNotificationEventArgs(m.Mode.ToLocalType()));
                    break;
                case AddParticipantsNotification m:
                    // The list from the message is passed to handlers as is, not copied.
                    ListOfParticipantsUpdated.RaiseEvent(this, m.ParticipantList);
                    break;
                case AddFilesNotification m:
                    // The file list is passed to handlers as is, not copied.
                    ListOfFilesUpdated.RaiseEvent(this, m.Files);
                    break;
                case SyncAllNotification _:
                    SyncAllNotificationReceived.RaiseEvent(this);
                    break;
                case CollaborateNotification m:
                    CollaborateNotificationReceived.RaiseEvent(this, m.Collaborate);
                    break;
                case ActionNotification m:
                    ActionNotificationReceived.RaiseEvent(this, new ActionNotificationEventArgs(m.ActionContent));
                    break;
                case GuestAutoJoinSettingNotification m:
                    GuestAutoJoinSettingNotificationReceived.RaiseEvent(this, new GuestAutoJoinSettingNotificationEventArgs(m.GuestAutoJoin));
                    break;

                // Raise hand and presenter.
                case RaiseHandNotification m:
                    RaiseHandNotificationReceived.RaiseEvent(this, new RaiseHandNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;
                case CancelRaiseHandNotification m:
                    CancelRaiseHandNotificationReceived.RaiseEvent(this, new CancelRaiseHandNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;
                case ApproveRaiseHandNotification m:
                    ApproveRaiseHandNotificationReceived.RaiseEvent(this, new ApproveRaiseHandNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;
                case FinishPresenterRaiseHandNotification m:
                    FinishPresenterRaiseHandNotificationReceived.RaiseEvent(this, new FinishPresenterRaiseHandNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;
                case DirectNominationNotification m:
                    DirectNominatePresenterNotificationReceived.RaiseEvent(this, new DirectNominationNotificationEventArgs(m.ParticipantID.ToGuid(), m.FileID.ToNullableGuid(), m.ClientID.ToGuid()));
                    break;
                case StepBackNotification m:
                    StepBackNotificationReceived.RaiseEvent(this, new StepBackNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;
                case StepInAsPresenterNotification m:
                    StepInAsPresenterNotificationReceived.RaiseEvent(this, new StepInAsPresenterNotificationEventArgs(m.ParticipantID.ToGuid(), m.ClientID.ToGuid()));
                    break;

                // Navigation, notes and annotation.
                case NavigateNotification m:
                    NavigateNotificationReceived.RaiseEvent(this, ToNavigateArgs(m.Navigation));
                    break;
                case MediaStreamingControlNotification m:
                    MediaNavigateNotificationReceived.RaiseEvent(this, new MediaNavigateNotificationEventArgs(m.Operation.ToMediaOperation(), m.FileID.ToGuid(), m.Position.GetSystemTimeSpan()));
                    break;
                case AddNoteNotification m:
                    AddNoteNotificationReceived.RaiseEvent(this, new AddNoteNotificationEventArgs(m.NoteId.ToGuid(), m.Title, m.OriginalFileId.ToGuid()));
                    break;
                case UpdateNotePageListNotification m:
                    // Page ids are converted into a new list in message order.
                    UpdateNotePageListNotificationReceived.RaiseEvent(this, new UpdateNotePageListNotificationEventArgs(m.NoteId.ToGuid(), m.PageList.Select(p => p.ToGuid()).ToList()));
                    break;
                case DeleteNotePageNotification m:
                    DeleteNotePageNotificationReceived.RaiseEvent(this, new DeleteNotePageNotificationEventArgs(m.NoteId.ToGuid(), m.NotePageId.ToGuid()));
                    break;
                case UpdateNotePageItemsNotification m:
                    UpdateNotePageItemsNotificationReceived.RaiseEvent(this, new UpdateNotePageItemsNotificationEventArgs(m.NoteId.ToGuid(), m.NotePageId.ToGuid(), m.Delta));
                    break;
                case TextOperationMessage m:
                    TextOperationMessageReceived.RaiseHandlableEvent(this, () => m);
                    break;
                case PlaceLaserPointerNotification m:
                    PlaceLaserPointerNotificationReceived.RaiseEvent(this, new PlaceLaserPointerNotificationEventArgs
                    {
                        Position = m.Position.ToPoint(),
                        SenderId = m.SenderId.ToGuid(),
                        FileId = m.FileId.ToGuid(),
                        PageId = m.PageId.ToGuid(),
                        SenderClientId = m.SenderClientId.ToGuid(),
                    });
                    break;
                case StopLaserPointerNotification m:
                    StopLaserPointerNotificationReceived.RaiseEvent(this, new StopLaserPointerNotificationEventArgs
                    {
                        SenderId = m.SenderId.ToGuid(),
                        FileId = m.FileId.ToGuid(),
                        PageId = m.PageId.ToGuid(),
                        SenderClientId = m.SenderClientId.ToGuid(),
                    });
                    break;
                case OpenFootnoteNotification m:
                    OpenFootnoteNotificationReceived.RaiseEvent(this, new OpenFootnoteNotificationEventArgs(m.FootnoteId.ToGuid()));
                    break;
                case CloseFootnoteNotification _:
                    CloseFootnoteNotificationReceived.RaiseEvent(this, new CloseFootnoteNotificationEventArgs());
                    break;
                case ShowShareNoteNotification _:
                    ShowShareNoteNotificationReceived.RaiseEvent(this, new ShowShareNoteNotificationEventArgs());
                    break;
                case HideShareNoteNotification _:
                    HideShareNoteNotificationReceived.RaiseEvent(this, new HideShareNoteNotificationEventArgs());
                    break;

                // Application sharing.
                case StartAppSharingNotification m:
                    StartApplicationSharingNotificationReceived.RaiseEvent(this, new StartAppSharingNotificationArgs(m.AppSharingURL, m.DesktopHeight, m.DesktopWidth));
                    break;
                case StopAppSharingNotification _:
                    StopApplicationSharingNotificationReceived.RaiseEvent(this);
                    break;
                case SwitchAppSharingNotification m:
                    SwitchAppSharingNotificationReceived.RaiseEvent(this, new SwitchAppSharingNotificationArgs(m.DesktopHeight, m.DesktopWidth));
                    break;
                case ScreenSharingDisplayChangeNotification m:
                    ScreenSharingDisplayChangeNotificationReceived.RaiseEvent(this, new ScreenSharingDisplayChangeNotificationEventArgs(m.DesktopWidth, m.DesktopHeight));
                    break;

                // Conference, voice and video.
                case ConferenceRequestJoinNotify _:
                    // This notification carries no flag, so the shared event always reports true
                    // for it.
                    ConferenceRequestJoinNotifyReceived.RaiseEvent(this, true);
                    break;
                case VidyoRequestNotify m:
                    // VidyoRequestNotify raises the same event as ConferenceRequestJoinNotify, but
                    // passes its own IsRequestOn value, which may be false.
                    ConferenceRequestJoinNotifyReceived.RaiseEvent(this, m.IsRequestOn);
                    break;
                case MuteNotification _:
                    // MuteNotification carries no flag, so the event always reports true.
                    MuteNotificationReceived.RaiseEvent(this, true);
                    break;
                case VideoDeviceStatusNotification m:
                    VideoDeviceStatusNotificationReceived.RaiseEvent(this, new VideoDeviceStatusNotificationEventArgs(m.VideoDeviceStatuses));
                    break;
                case SetVideoChannelNotification m:
                    SetVideoChannelNotificationReceived.RaiseEvent(this, new SetVideoChannelNotificationEventArgs(m.ParticipantID.ToGuid(), m.CameraOn, m.VideoDisplayPriority));
                    break;
                case SetMicrophoneMuteNotification m:
                    SetMicrophoneMuteNotificationReceived.RaiseEvent(this, new SetMicrophoneMuteNotificationEventArgs(m.ParticipantID.ToGuid(), m.MicOn));
                    break;
                case VideoControlModeChangedNotification m:
                    VideoControlModeChangedNotificationReceived.RaiseEvent(this, new VideoControlModeChangedNotificationEventArgs(m.VideoControlMode));
                    break;
                case JoinVideoMeetingNotification m:
                    JoinVideoMeetingNotificationReceived.RaiseEvent(this, new JoinVideoMeetingNotificationEventArgs(m.ParticipantID.ToGuid(), m.JoinVideoMeeting));
                    break;
                case PresenterSyncModeNotification m:
                    PresenterSyncModeNotificationReceived.RaiseEvent(this, new PresenterSyncModeNotificationEventArgs(m.PresenterPriority));
                    break;
                case RecordNotification m:
                    RecordNotificationReceived.RaiseEvent(this, new RecordNotificationEventArgs(m.IsRecording, m.Cause, m.Profile));
                    break;
                case DisconnectTVConferenceDeviceNotification m:
                    DisconnectTVConferenceDeviceNotificationReceived.RaiseEvent(this, new DisconnectTVConferenceDeviceNotificationEventArgs(m.ParticipantGuid.ToGuid()));
                    break;
                case TVConferenceDeviceMediaChannelStatusNotification m:
                    TVConferenceDeviceMediaChannelStatusNotificationReceived.RaiseEvent(this, new TVConferenceDeviceMediaChannelStatusNotificationEventArgs(m.ParticipantGuid.ToGuid(), m.MediaChannelStatus));
                    break;
                case ConferenceJoinControlNotification m:
                    ConferenceJoinControlNotificationReceived.RaiseEvent(this, new ConferenceJoinControlNotificationEventArgs(m.ConferenceJoinControl));
                    break;
                case SetVideoScreenSizeNotification m:
                    SetVideoScreenSizeNotificationReceived.RaiseEvent(this, new SetVideoScreenSizeNotificationEventArgs(m.VideoScreenSize));
                    break;
                case ControlConferencingNotification m:
                    ControlConferencingNotificationReceived.RaiseEvent(this, new ControlConferencingNotificationEventArgs(m.EnableConferencing));
                    break;
                case VideoAutoSwitchingNotification m:
                    VideoAutoSwitchingNotificationReceived.RaiseEvent(this, new VideoAutoSwitchingNotificationEventArgs(m.VideoAutoSwitching));
                    break;
                case VideoDisplayNumberForControlNotification m:
                    VideoDisplayNumberForControlNotificationReceived.RaiseEvent(this, new VideoDisplayNumberForControlNotificationEventArgs(m.ParticipantNumber, m.FacilitatorNumber));
                    break;
                case VideoDisplayNumberNotification m:
                    VideoDisplayNumberNotificationReceived.RaiseEvent(this, new VideoDisplayNumberNotificationEventArgs(m.DisplayNumber));
                    break;

                // Chat.
                case ChatInfoNotification m:
                    ChatCreateNotificationReceived.RaiseEvent(this, new ChatInfoNotificationEventArgs(m.Info));
                    break;
                case ChatMessageNotification m:
                    ChatSendMessageNotificationReceived.RaiseEvent(this, new ChatMessageNotificationEventArgs(m.ChatId.ToGuid(), m.Message));
                    break;
                case ChatCreateStateNotification m:
                    ChatCreateStateChangedNotificationReceived.RaiseEvent(this, new ChatCreateStateNotificationEventArgs(m.CreateState));
                    break;
                case ChatSendMessageStateNotification m:
                    // Chat ids are converted into a new list in message order.
                    ChatSendMessageStateChangedNotificationReceived.RaiseEvent(this, new ChatSendMessageStateNotificationEventArgs(m.ChatIds.Select(c => c.ToGuid()).ToList(), m.SendMessageState));
                    break;
                case ChatParticipantsNotification m:
                    ChatParticipantChangedNotificationReceived.RaiseEvent(this, new ChatParticipantsNotificationEventArgs(m.ChatId.ToGuid(), m.Participants));
                    break;
                case ChatControlNotification m:
                    ChatControlNotificationReceived.RaiseEvent(this, new ChatControlNotificationEventArgs(m.ChatControl, m.ChatId.ToGuid()));
                    break;

                // Photoshoot, desktop capture, survey and local recording.
                case PhotoshootNotification m:
                    PhotoshootNotificationReceived.RaiseEvent(this, new PhotoshootNotificationEventArgs(m.SenderParticipantId.ToGuid(), m.AccessToken.ToGuid()));
                    break;
                case PhotoshootResultNotification m:
                    PhotoshootResultNotificationReceived.RaiseEvent(this, new PhotoshootResultNotificationEventArgs(m.TargetParticipantId.ToGuid(), m.FileGuid.ToGuid(), m.OperationResult));
                    break;
                case DesktopCaptureNotification m:
                    DesktopCaptureNotificationReceived.RaiseEvent(this, new DesktopCaptureNotificationEventArgs(m.SenderParticipantId.ToGuid(), m.AccessToken.ToGuid()));
                    break;
                case DesktopCaptureResultNotification m:
                    DesktopCaptureResultNotificationReceived.RaiseEvent(this, new DesktopCaptureResultNotificationEventArgs(m.TargetParticipantId.ToGuid(), m.FileGuid.ToGuid(), m.OperationResult));
                    break;
                case StartSurveyNotification m:
                    StartSurveyNotificationReceived.RaiseEvent(this, new StartSurveyNotificationEventArgs(m.QuestionGuid.ToGuid()));
                    break;
                case EndSurveyNotification m:
                    EndSurveyNotificationReceived.RaiseEvent(this, new EndSurveyNotificationEventArgs(m.QuestionGuid.ToGuid()));
                    break;
                case ShowSummaryNotification m:
                    ShowSummaryNotificationReceived.RaiseEvent(this, new ShowSummaryNotificationEventArgs(m.QuestionGuid.ToGuid()));
                    break;
                case CloseSummaryNotification m:
                    CloseSummaryNotificationReceived.RaiseEvent(this, new CloseSummaryNotificationEventArgs(m.QuestionGuid.ToGuid()));
                    break;
                case LocalRecordStatusNotification m:
                    LocalRecordStatusNotificationReceived.RaiseEvent(this, new LocalRecordStatusNotificationEventArgs(m.LocalRecordStatus));
                    break;

                // Null Data also ends up here, because a null value matches none of the type
                // patterns above.
                default:
                    logger.DebugFormat("unhandled message {0}", e.Message.Type);
                    break;
            }
        }

        private bool Respond(uint messageNo, object response)
        {
            Action<object> complete;
            // False tells the caller that no request is waiting for this number, either because it
            // was never registered or because it was already completed or cancelled.
            if (!pendingResponses.TryRemove(messageNo, out complete))
            {
                return false;
            }
            // The completer runs on the caller's thread. The task's own continuations are still
            // deferred by RunContinuationsAsynchronously.
            complete(response);
            return true;
        }

        private static NavigateNotificationEventArgs ToNavigateArgs(Navigation navigation)
        {
            // A missing Navigation becomes null arguments instead of an exception.
            if (navigation == null)
            {
                return null;
            }
            return new NavigateNotificationEventArgs(navigation.FileId.ToGuid(), navigation.PageId.ToGuid(), navigation.ViewBox.ToRect(), navigation.FreezePane.ToNullableRect());
        }

        #endregion
    }
}
