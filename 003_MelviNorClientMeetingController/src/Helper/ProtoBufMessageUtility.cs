/*
 * Converts meeting-controller message objects to and from protobuf bytes through protobuf-net. A
 * static dictionary, filled once in the static constructor, maps each message class to a DataType
 * tag. SerializeMessage looks up the runtime class of an object, switches on the tag and writes
 * the object to a stream. DeserializeMessage takes a tag chosen by the caller and reads an
 * instance of the matching class from a stream. The two switches split the classes by direction:
 * most request classes can only be written and most response and notification classes can only be
 * read, with NotSupportedException or ArgumentException for the wrong direction. SysMsgData and
 * TextOperationMessage are the only classes both switches accept.
 */
using ProtoBuf;
using System;
using ProtoBuf.Message;
using System.Collections.Generic;
using System.IO;

namespace MelviNor.Client.MeetingController.Helper
{
    /// <summary>
    /// This is the sbs message util
    /// 
    /// It is used to pre-process message types and serialize/de-serialize data using .net serialization APIs
    /// 
    /// NOTE: Please remember to update your Message class if newly added
    /// </summary>
    static class ProtoBufMessageUtility
    {
        /// <summary>
        /// Lookup table from a message's exact CLR class to its DataType tag. Only the static
        /// constructor writes to it and only GetDataType reads it, so its contents never change
        /// after type initialization. Each DataType value in it is paired with exactly one class.
        /// SerializeMessage relies on that pairing: the tag it switches on was found from the
        /// object's own class, so the cast in each case matches that class.
        /// </summary>
        static Dictionary<Type, DataType> type2DataTypeDictionary;

        /// <summary>
        /// Runs once, before the first use of any member of this class, and fills the table.
        /// Dictionary.Add throws ArgumentException when a key is already present, so registering
        /// the same class twice makes this constructor fail. The runtime then reports a
        /// TypeInitializationException, and every later call into this class fails too, including
        /// calls for types that have nothing to do with the duplicate.
        /// </summary>
        static ProtoBufMessageUtility()
        {
            // The order of the Add calls below has no effect on lookups. Grouping them by feature
            // only helps when matching entries against the cases in the two switches.
            type2DataTypeDictionary = new Dictionary<Type, DataType>();

            // Registering a class here only lets GetDataType succeed; whether it can be written or
            // read depends on a case in SerializeMessage or DeserializeMessage. AcceptJoin is
            // written by SerializeMessage. AcceptJoinResponse is read by DeserializeMessage, and
            // SerializeMessage rejects it with NotSupportedException.
            type2DataTypeDictionary.Add(typeof(AcceptJoin), DataType.AcceptJoin);
            type2DataTypeDictionary.Add(typeof(AcceptJoinResponse), DataType.AcceptJoinResponse);
            // AddNote and AddNotePage are outgoing: SerializeMessage writes them, and
            // DeserializeMessage has no case for them, so reading either ends in its default
            // ArgumentException. Their Response and Notification classes are read only. They are
            // not named in SerializeMessage's NotSupportedException list, so writing one ends in
            // the default ArgumentException as well.
            type2DataTypeDictionary.Add(typeof(AddNote), DataType.AddNote);
            type2DataTypeDictionary.Add(typeof(AddNoteResponse), DataType.AddNoteResponse);
            type2DataTypeDictionary.Add(typeof(AddNoteNotification), DataType.AddNoteNotification);
            type2DataTypeDictionary.Add(typeof(AddNotePage), DataType.AddNotePage);
            type2DataTypeDictionary.Add(typeof(AddNotePageResponse), DataType.AddNotePageResponse);
            // The four undo and redo requests have write cases only, and no reply class of their
            // own appears in this table. Asking DeserializeMessage for any of them throws
            // ArgumentException from its default case.
            type2DataTypeDictionary.Add(typeof(RequestUndo), DataType.RequestUndo);
            type2DataTypeDictionary.Add(typeof(RequestRedo), DataType.RequestRedo);
            type2DataTypeDictionary.Add(typeof(ScreenSharingRequestUndo), DataType.ScreenSharingRequestUndo);
            type2DataTypeDictionary.Add(typeof(ScreenSharingRequestRedo), DataType.ScreenSharingRequestRedo);
            // UpdateNotePageListNotification has no request partner in this table and is only
            // read. The next three entries follow the AddNote pattern: UpdateNotePageItems is
            // written, while its response and notification are read.
            type2DataTypeDictionary.Add(typeof(UpdateNotePageListNotification), DataType.UpdateNotePageListNotification);
            type2DataTypeDictionary.Add(typeof(UpdateNotePageItems), DataType.UpdateNotePageItems);
            type2DataTypeDictionary.Add(typeof(UpdateNotePageItemsResponse), DataType.UpdateNotePageItemsResponse);
            type2DataTypeDictionary.Add(typeof(UpdateNotePageItemsNotification), DataType.UpdateNotePageItemsNotification);
            // The approve-raise-hand family, like the cancel and finish-presenter families below,
            // is named in both NotSupportedException lists. The request is written and listed as
            // NotSupportedException when read. The response and notification are read and listed
            // as NotSupportedException when written. A wrong-direction call for these therefore
            // raises NotSupportedException rather than ArgumentException.
            type2DataTypeDictionary.Add(typeof(ApproveRaiseHand), DataType.ApproveRaiseHand);
            type2DataTypeDictionary.Add(typeof(ApproveRaiseHandNotification), DataType.ApproveRaiseHandNotification);
            type2DataTypeDictionary.Add(typeof(ApproveRaiseHandResponse), DataType.ApproveRaiseHandResponse);
            // BlockJoin works like AcceptJoin and RejectJoin. All three are written and their
            // responses are read, and each of the six is named in the opposite switch's
            // NotSupportedException list.
            type2DataTypeDictionary.Add(typeof(BlockJoin), DataType.BlockJoin);
            type2DataTypeDictionary.Add(typeof(BlockJoinResponse), DataType.BlockJoinResponse);
            type2DataTypeDictionary.Add(typeof(CancelRaiseHand), DataType.CancelRaiseHand);
            type2DataTypeDictionary.Add(typeof(CancelRaiseHandNotification), DataType.CancelRaiseHandNotification);
            type2DataTypeDictionary.Add(typeof(CancelRaiseHandResponse), DataType.CancelRaiseHandResponse);
            // DeleteNotePage is written. DeleteNotePageResponse and DeleteNotePageNotification are
            // read; if either is passed to SerializeMessage, it reaches the default
            // ArgumentException because neither is named in the NotSupportedException list.
            type2DataTypeDictionary.Add(typeof(DeleteNotePage), DataType.DeleteNotePage);
            type2DataTypeDictionary.Add(typeof(DeleteNotePageResponse), DataType.DeleteNotePageResponse);
            type2DataTypeDictionary.Add(typeof(DeleteNotePageNotification), DataType.DeleteNotePageNotification);
            // The notification of this family is the class DirectNominationNotification with the
            // tag of the same name, not a DirectNominatePresenter-prefixed name, so search for
            // that name when tracing it. The request is written, the response and notification are
            // read, and the reverse direction raises NotSupportedException for all three.
            type2DataTypeDictionary.Add(typeof(DirectNominatePresenter), DataType.DirectNominatePresenter);
            type2DataTypeDictionary.Add(typeof(DirectNominatePresenterResponse), DataType.DirectNominatePresenterResponse);
            type2DataTypeDictionary.Add(typeof(DirectNominationNotification), DataType.DirectNominationNotification);
            // DisconnectTVConferencesRequest, in the plural, and
            // DisconnectTVConferenceDeviceRequest, further down, are separate classes with
            // separate tags. Reading the plural one, or DisconnectVideoDeviceRequest, raises
            // NotSupportedException. Reading the device one falls to DeserializeMessage's default
            // ArgumentException.
            type2DataTypeDictionary.Add(typeof(DisconnectTVConferencesRequest), DataType.DisconnectTVConferencesRequest);
            type2DataTypeDictionary.Add(typeof(DisconnectTVConferencesResponse), DataType.DisconnectTVConferencesResponse);
            type2DataTypeDictionary.Add(typeof(DisconnectVideoDeviceRequest), DataType.DisconnectVideoDeviceRequest);
            type2DataTypeDictionary.Add(typeof(DisconnectVideoDeviceResponse), DataType.DisconnectVideoDeviceResponse);
            // Several classes carry a Data suffix that their tag drops: EndMeetingData maps to
            // DataType.EndMeeting and EndMeetingNotificationData to
            // DataType.EndMeetingNotification. The switches use the tag in each case label and the
            // class in the cast, so a rename has to touch both.
            type2DataTypeDictionary.Add(typeof(EndMeetingData), DataType.EndMeeting);
            type2DataTypeDictionary.Add(typeof(EndMeetingNotificationData), DataType.EndMeetingNotification);
            type2DataTypeDictionary.Add(typeof(FinishPresenterRaiseHand), DataType.FinishPresenterRaiseHand);
            type2DataTypeDictionary.Add(typeof(FinishPresenterRaiseHandNotification), DataType.FinishPresenterRaiseHandNotification);
            type2DataTypeDictionary.Add(typeof(FinishPresenterRaiseHandResponse), DataType.FinishPresenterRaiseHandResponse);
            // The guest join request notification and its cancellation are read only, with no
            // request class in this table. Writing either raises NotSupportedException.
            type2DataTypeDictionary.Add(typeof(GuestJoinRequestNotification), DataType.GuestJoinRequestNotification);
            type2DataTypeDictionary.Add(typeof(GuestJoinRequestCancelled), DataType.GuestJoinRequestCancelled);
            // InviteTVConferenceRequest is written and InviteTVConferenceResponse is read. Each is
            // named in the other switch's NotSupportedException list.
            type2DataTypeDictionary.Add(typeof(InviteTVConferenceRequest), DataType.InviteTVConferenceRequest);
            type2DataTypeDictionary.Add(typeof(InviteTVConferenceResponse), DataType.InviteTVConferenceResponse);
            // JoinData and LeaveData are written, while JoinResponseData, JoinNotifyData and
            // LeaveNotifyData are read. All five are named in the opposite switch's
            // NotSupportedException list. Their tags drop the Data suffix, so JoinData is
            // DataType.Join and JoinNotifyData is DataType.JoinNotify.
            type2DataTypeDictionary.Add(typeof(JoinData), DataType.Join);
            type2DataTypeDictionary.Add(typeof(JoinNotifyData), DataType.JoinNotify);
            type2DataTypeDictionary.Add(typeof(JoinResponseData), DataType.JoinResponse);
            type2DataTypeDictionary.Add(typeof(LeaveData), DataType.Leave);
            type2DataTypeDictionary.Add(typeof(LeaveNotifyData), DataType.LeaveNotify);
            // KickGuest is written and raises NotSupportedException when read. KickNotifyData,
            // registered under DataType.KickNotifyData, is read. It is not in SerializeMessage's
            // NotSupportedException list, so writing it raises ArgumentException from the default
            // case instead.
            type2DataTypeDictionary.Add(typeof(KickGuest), DataType.KickGuest);
            type2DataTypeDictionary.Add(typeof(KickNotifyData), DataType.KickNotifyData);
            // MediaStreamingControl is written. It is not named in DeserializeMessage's
            // NotSupportedException list, so reading it throws ArgumentException. Its notification
            // is read and raises NotSupportedException when written.
            type2DataTypeDictionary.Add(typeof(MediaStreamingControl), DataType.MediaStreamingControl);
            type2DataTypeDictionary.Add(typeof(MediaStreamingControlNotification), DataType.MediaStreamingControlNotification);

            // MuteAll, MuteMicRequest and UnmuteMicRequest are written, and MuteMicResponse,
            // UnmuteMicResponse and MuteNotification are read. All six are named in the opposite
            // switch's NotSupportedException list. ServerMuteAll, further down, is a separate
            // class and tag.
            type2DataTypeDictionary.Add(typeof(MuteAll), DataType.MuteAll);
            type2DataTypeDictionary.Add(typeof(MuteMicRequest), DataType.MuteMicRequest);
            type2DataTypeDictionary.Add(typeof(MuteMicResponse), DataType.MuteMicResponse);
            type2DataTypeDictionary.Add(typeof(MuteNotification), DataType.MuteNotification);
            // RequestNavigate is written, and RequestNavigateResponse and NavigateNotification are
            // read. None of the three is in either NotSupportedException list, so using one in the
            // wrong direction throws ArgumentException from the default case.
            type2DataTypeDictionary.Add(typeof(RequestNavigate), DataType.RequestNavigate);
            type2DataTypeDictionary.Add(typeof(RequestNavigateResponse), DataType.RequestNavigateResponse);
            type2DataTypeDictionary.Add(typeof(NavigateNotification), DataType.NavigateNotification);
            // StartMeetingData, tagged DataType.StartMeeting, is written.
            // StartMeetingNotificationData is read. Both are named in the opposite switch's
            // NotSupportedException list.
            type2DataTypeDictionary.Add(typeof(StartMeetingData), DataType.StartMeeting);
            type2DataTypeDictionary.Add(typeof(StartMeetingNotificationData), DataType.StartMeetingNotification);
            // PingNotifyData is never decoded: DeserializeMessage returns null for its tag without
            // touching the stream, and SerializeMessage rejects it with NotSupportedException.
            // PingResponseData is written, and asking DeserializeMessage for it ends in the
            // default ArgumentException.
            type2DataTypeDictionary.Add(typeof(PingNotifyData), DataType.PingNotifyData);
            type2DataTypeDictionary.Add(typeof(PingResponseData), DataType.PingResponseData);
            // PlaceLaserPointer and StopLaserPointer are written and raise NotSupportedException
            // when read. Their notifications are read and raise NotSupportedException when
            // written.
            type2DataTypeDictionary.Add(typeof(PlaceLaserPointer), DataType.PlaceLaserPointer);
            type2DataTypeDictionary.Add(typeof(PlaceLaserPointerNotification), DataType.PlaceLaserPointerNotification);
            // The request PresenterRaiseHand and the incoming RaiseHandResponse and
            // RaiseHandNotification do not share a name prefix. The request is written and the
            // other two are read, and each is named in the opposite switch's NotSupportedException
            // list.
            type2DataTypeDictionary.Add(typeof(PresenterRaiseHand), DataType.PresenterRaiseHand);
            type2DataTypeDictionary.Add(typeof(RaiseHandNotification), DataType.RaiseHandNotification);
            type2DataTypeDictionary.Add(typeof(RaiseHandResponse), DataType.RaiseHandResponse);
            type2DataTypeDictionary.Add(typeof(RejectJoin), DataType.RejectJoin);
            type2DataTypeDictionary.Add(typeof(RejectJoinResponse), DataType.RejectJoinResponse);
            // ReLoadNotifyData, with a capital L and tagged DataType.ReLoadNotify, is read and
            // raises NotSupportedException when written. The outgoing RequestReload further down
            // is spelled with a lowercase l and has its own tag.
            type2DataTypeDictionary.Add(typeof(ReLoadNotifyData), DataType.ReLoadNotify);
            // The start, stop and switch app-sharing commands are written and their notifications
            // are read. All six raise NotSupportedException in the opposite switch.
            type2DataTypeDictionary.Add(typeof(StartAppSharing), DataType.StartAppSharing);
            type2DataTypeDictionary.Add(typeof(StartAppSharingNotification), DataType.StartAppSharingNotification);
            // StepBackNotification and StepInAsPresenterNotification are read only and have no
            // outgoing class here. Writing either raises NotSupportedException.
            type2DataTypeDictionary.Add(typeof(StepBackNotification), DataType.StepBackNotification);
            type2DataTypeDictionary.Add(typeof(StepInAsPresenterNotification), DataType.StepInAsPresenterNotification);
            type2DataTypeDictionary.Add(typeof(StopAppSharing), DataType.StopAppSharing);
            type2DataTypeDictionary.Add(typeof(StopAppSharingNotification), DataType.StopAppSharingNotification);
            type2DataTypeDictionary.Add(typeof(StopLaserPointer), DataType.StopLaserPointer);
            type2DataTypeDictionary.Add(typeof(StopLaserPointerNotification), DataType.StopLaserPointerNotification);
            type2DataTypeDictionary.Add(typeof(SwitchAppSharing), DataType.SwitchAppSharing);
            type2DataTypeDictionary.Add(typeof(SwitchAppSharingNotification), DataType.SwitchAppSharingNotification);
            // SysMsgData is registered as DataType.SystemMsg and can be both written and read.
            // SystemNotification is a separate class that is only read; writing it reaches
            // SerializeMessage's default ArgumentException.
            type2DataTypeDictionary.Add(typeof(SysMsgData), DataType.SystemMsg);
            type2DataTypeDictionary.Add(typeof(SystemNotification), DataType.SystemNotification);
            type2DataTypeDictionary.Add(typeof(UnmuteMicRequest), DataType.UnmuteMicRequest);
            type2DataTypeDictionary.Add(typeof(UnmuteMicResponse), DataType.UnmuteMicResponse);

            // VideoDeviceStatusNotification is read only and raises NotSupportedException when
            // written.
            type2DataTypeDictionary.Add(typeof(VideoDeviceStatusNotification), DataType.VideoDeviceStatusNotification);
			
            // VidyoRequestJoin and VidyoLeave are written and raise NotSupportedException when
            // read. VidyoRequestNotify is read and raises NotSupportedException when written.
            type2DataTypeDictionary.Add(typeof(VidyoRequestJoin), DataType.VidyoRequestJoin);
            type2DataTypeDictionary.Add(typeof(VidyoLeave), DataType.VidyoLeave);
            type2DataTypeDictionary.Add(typeof(VidyoRequestNotify), DataType.VidyoRequestNotify);
			
            // The four Get queries here and below are written and their Response classes are read.
            // None of the eight appears in either NotSupportedException list, so the wrong
            // direction throws ArgumentException.
            type2DataTypeDictionary.Add(typeof(GetMeetingControllerTime), DataType.GetMeetingControllerTime);
            type2DataTypeDictionary.Add(typeof(GetMeetingControllerTimeResponse), DataType.GetMeetingControllerTimeResponse);
            type2DataTypeDictionary.Add(typeof(GetVidyoInformation), DataType.GetVidyoInformation);
            type2DataTypeDictionary.Add(typeof(GetVidyoInformationResponse), DataType.GetVidyoInformationResponse);
			
            type2DataTypeDictionary.Add(typeof(GetVoiceMeetingInformation), DataType.GetVoiceMeetingInformation);
            type2DataTypeDictionary.Add(typeof(GetVoiceMeetingInformationResponse), DataType.GetVoiceMeetingInformationResponse);
            type2DataTypeDictionary.Add(typeof(GetVoiceMeetingTunnelInformation), DataType.GetVoiceMeetingTunnelInformation);
            type2DataTypeDictionary.Add(typeof(GetVoiceMeetingTunnelInformationResponse), DataType.GetVoiceMeetingTunnelInformationResponse);
			
            // ConferenceRequestJoin is written and ConferenceRequestJoinNotify is read. Neither is
            // in a NotSupportedException list.
            type2DataTypeDictionary.Add(typeof(ConferenceRequestJoin), DataType.ConferenceRequestJoin);
            type2DataTypeDictionary.Add(typeof(ConferenceRequestJoinNotify), DataType.ConferenceRequestJoinNotify);
			
            // TextOperationMessage has both a write case and a read case, so the same class
            // travels in both directions. No separate response class is registered for it.
            type2DataTypeDictionary.Add(typeof(TextOperationMessage), DataType.TextOperationMessage);
			
            // RequestCollaborate is written, and RequestCollaborateResponse and
            // CollaborateNotification are read.
            type2DataTypeDictionary.Add(typeof(RequestCollaborate), DataType.RequestCollaborate);
            type2DataTypeDictionary.Add(typeof(RequestCollaborateResponse), DataType.RequestCollaborateResponse);
            type2DataTypeDictionary.Add(typeof(CollaborateNotification), DataType.CollaborateNotification);
			
            // RequestReload is written only. No response or notification class for it is
            // registered in this table.
            type2DataTypeDictionary.Add(typeof(RequestReload), DataType.RequestReload);

            // From here to the end, the entries follow one pattern. The request or command class
            // is written, while the Response and Notification classes are read. None of these
            // classes is named in either NotSupportedException list, so sending one in the wrong
            // direction throws ArgumentException from the default case.
            type2DataTypeDictionary.Add(typeof(RequestChangeMeetingMode), DataType.RequestChangeMeetingMode);
            type2DataTypeDictionary.Add(typeof(RequestChangeMeetingModeResponse), DataType.RequestChangeMeetingModeResponse);
            type2DataTypeDictionary.Add(typeof(ChangeMeetingModeNotification), DataType.ChangeMeetingModeNotification);

            // RequestSyncAll is written, and RequestSyncAllResponse and SyncAllNotification are
            // read.
            type2DataTypeDictionary.Add(typeof(RequestSyncAll), DataType.RequestSyncAll);
            type2DataTypeDictionary.Add(typeof(RequestSyncAllResponse), DataType.RequestSyncAllResponse);
            type2DataTypeDictionary.Add(typeof(SyncAllNotification), DataType.SyncAllNotification);

            type2DataTypeDictionary.Add(typeof(SetVideoChannelRequest), DataType.SetVideoChannelRequest);
            type2DataTypeDictionary.Add(typeof(SetVideoChannelResponse), DataType.SetVideoChannelResponse);
            type2DataTypeDictionary.Add(typeof(SetVideoChannelNotification), DataType.SetVideoChannelNotification);

            type2DataTypeDictionary.Add(typeof(SetMicrophoneMuteRequest), DataType.SetMicrophoneMuteRequest);
            type2DataTypeDictionary.Add(typeof(SetMicrophoneMuteResponse), DataType.SetMicrophoneMuteResponse);
            type2DataTypeDictionary.Add(typeof(SetMicrophoneMuteNotification), DataType.SetMicrophoneMuteNotification);

            // VideoControlModeChangedRequest is written even though its name describes an event.
            // Only its Response and Notification are read.
            type2DataTypeDictionary.Add(typeof(VideoControlModeChangedRequest), DataType.VideoControlModeChangedRequest);
            type2DataTypeDictionary.Add(typeof(VideoControlModeChangedResponse), DataType.VideoControlModeChangedResponse);
            type2DataTypeDictionary.Add(typeof(VideoControlModeChangedNotification), DataType.VideoControlModeChangedNotification);

            // JoinVideoMeetingNotification is read only and has no outgoing class in this table.
            type2DataTypeDictionary.Add(typeof(JoinVideoMeetingNotification), DataType.JoinVideoMeetingNotification);

            // ServerMuteAll is written only and has its own tag, separate from MuteAll. Reading
            // ServerMuteAll throws ArgumentException, whereas reading MuteAll throws
            // NotSupportedException.
            type2DataTypeDictionary.Add(typeof(ServerMuteAll), DataType.ServerMuteAll);

            // SetVideoDisplayPriority has a request and a response but no notification class.
            type2DataTypeDictionary.Add(typeof(SetVideoDisplayPriorityRequest), DataType.SetVideoDisplayPriorityRequest);
            type2DataTypeDictionary.Add(typeof(SetVideoDisplayPriorityResponse), DataType.SetVideoDisplayPriorityResponse);

            // PresenterSyncModeRequest is written, and its response and notification are read.
            type2DataTypeDictionary.Add(typeof(PresenterSyncModeRequest), DataType.PresenterSyncModeRequest);
            type2DataTypeDictionary.Add(typeof(PresenterSyncModeResponse), DataType.PresenterSyncModeResponse);
            type2DataTypeDictionary.Add(typeof(PresenterSyncModeNotification), DataType.PresenterSyncModeNotification);

            // ServerCameraMuteAll, like ServerMuteAll, is written only, and no reply class is
            // registered for it.
            type2DataTypeDictionary.Add(typeof(ServerCameraMuteAll), DataType.ServerCameraMuteAll);

            // Start record and stop record each have their own request and response, but both
            // share the single RecordNotification, which is read.
            type2DataTypeDictionary.Add(typeof(RequestStartRecord), DataType.RequestStartRecord);
            type2DataTypeDictionary.Add(typeof(RequestStartRecordResponse), DataType.RequestStartRecordResponse);
            type2DataTypeDictionary.Add(typeof(RequestStopRecord), DataType.RequestStopRecord);
            type2DataTypeDictionary.Add(typeof(RequestStopRecordResponse), DataType.RequestStopRecordResponse);
            type2DataTypeDictionary.Add(typeof(RecordNotification), DataType.RecordNotification);

            // ConnectTVConferenceDevice has a request and a response only. The disconnect pair
            // below also has a notification.
            type2DataTypeDictionary.Add(typeof(ConnectTVConferenceDeviceRequest), DataType.ConnectTVConferenceDeviceRequest);
            type2DataTypeDictionary.Add(typeof(ConnectTVConferenceDeviceResponse), DataType.ConnectTVConferenceDeviceResponse);

            type2DataTypeDictionary.Add(typeof(DisconnectTVConferenceDeviceRequest), DataType.DisconnectTVConferenceDeviceRequest);
            type2DataTypeDictionary.Add(typeof(DisconnectTVConferenceDeviceResponse), DataType.DisconnectTVConferenceDeviceResponse);
            type2DataTypeDictionary.Add(typeof(DisconnectTVConferenceDeviceNotification), DataType.DisconnectTVConferenceDeviceNotification);

            // The chat families follow the request, response and notification pattern.
            // ChatParticipantsNotification has no request and is read only, and UpdateChatRead has
            // a request and a response but no notification.
            type2DataTypeDictionary.Add(typeof(ChatCreateRequest), DataType.ChatCreateRequest);
            type2DataTypeDictionary.Add(typeof(ChatCreateResponse), DataType.ChatCreateResponse);
            type2DataTypeDictionary.Add(typeof(ChatInfoNotification), DataType.ChatInfoNotification);

            type2DataTypeDictionary.Add(typeof(ChatSendMessageRequest), DataType.ChatSendMessageRequest);
            type2DataTypeDictionary.Add(typeof(ChatSendMessageResponse), DataType.ChatSendMessageResponse);
            type2DataTypeDictionary.Add(typeof(ChatMessageNotification), DataType.ChatMessageNotification);

            type2DataTypeDictionary.Add(typeof(ChatCreateStateChangedRequest), DataType.ChatCreateStateChangedRequest);
            type2DataTypeDictionary.Add(typeof(ChatCreateStateChangedResponse), DataType.ChatCreateStateChangedResponse);
            type2DataTypeDictionary.Add(typeof(ChatCreateStateNotification), DataType.ChatCreateStateNotification);

            type2DataTypeDictionary.Add(typeof(ChatSendMessageStateChangedRequest), DataType.ChatSendMessageStateChangedRequest);
            type2DataTypeDictionary.Add(typeof(ChatSendMessageStateChangedResponse), DataType.ChatSendMessageStateChangedResponse);
            type2DataTypeDictionary.Add(typeof(ChatSendMessageStateNotification), DataType.ChatSendMessageStateNotification);

            type2DataTypeDictionary.Add(typeof(ChatParticipantsNotification), DataType.ChatParticipantsNotification);

            type2DataTypeDictionary.Add(typeof(UpdateChatReadRequest), DataType.UpdateChatReadRequest);
            type2DataTypeDictionary.Add(typeof(UpdateChatReadResponse), DataType.UpdateChatReadResponse);

            // SetVideoScreenSizeRequest is written, and its response and notification are read.
            type2DataTypeDictionary.Add(typeof(SetVideoScreenSizeRequest), DataType.SetVideoScreenSizeRequest);
            type2DataTypeDictionary.Add(typeof(SetVideoScreenSizeResponse), DataType.SetVideoScreenSizeResponse);
            type2DataTypeDictionary.Add(typeof(SetVideoScreenSizeNotification), DataType.SetVideoScreenSizeNotification);

            // ChatControlRequest and ConferenceJoinControlRequest below are written, and their
            // responses and notifications are read.
            type2DataTypeDictionary.Add(typeof(ChatControlRequest), DataType.ChatControlRequest);
            type2DataTypeDictionary.Add(typeof(ChatControlResponse), DataType.ChatControlResponse);
            type2DataTypeDictionary.Add(typeof(ChatControlNotification), DataType.ChatControlNotification);

            type2DataTypeDictionary.Add(typeof(ConferenceJoinControlRequest), DataType.ConferenceJoinControlRequest);
            type2DataTypeDictionary.Add(typeof(ConferenceJoinControlResponse), DataType.ConferenceJoinControlResponse);
            type2DataTypeDictionary.Add(typeof(ConferenceJoinControlNotification), DataType.ConferenceJoinControlNotification);

            // ScreenSharingDisplayChange has a request, which is written, and a notification,
            // which is read, but no response class.
            type2DataTypeDictionary.Add(typeof(ScreenSharingDisplayChangeRequest), DataType.ScreenSharingDisplayChangeRequest);
            type2DataTypeDictionary.Add(typeof(ScreenSharingDisplayChangeNotification), DataType.ScreenSharingDisplayChangeNotification);

            // MessageNotification is read only and has no request class here.
            type2DataTypeDictionary.Add(typeof(MessageNotification), DataType.MessageNotification);

            // The footnote open and close families each have a request, which is written, plus a
            // response and a notification, which are read.
            type2DataTypeDictionary.Add(typeof(RequestOpenFootnote), DataType.RequestOpenFootnote);
            type2DataTypeDictionary.Add(typeof(RequestOpenFootnoteResponse), DataType.RequestOpenFootnoteResponse);
            type2DataTypeDictionary.Add(typeof(OpenFootnoteNotification), DataType.OpenFootnoteNotification);

            type2DataTypeDictionary.Add(typeof(RequestCloseFootnote), DataType.RequestCloseFootnote);
            type2DataTypeDictionary.Add(typeof(RequestCloseFootnoteResponse), DataType.RequestCloseFootnoteResponse);
            type2DataTypeDictionary.Add(typeof(CloseFootnoteNotification), DataType.CloseFootnoteNotification);

            // The share-note show and hide families follow the same three-class pattern as the
            // footnote families above.
            type2DataTypeDictionary.Add(typeof(RequestShowShareNote), DataType.RequestShowShareNote);
            type2DataTypeDictionary.Add(typeof(RequestShowShareNoteResponse), DataType.RequestShowShareNoteResponse);
            type2DataTypeDictionary.Add(typeof(ShowShareNoteNotification), DataType.ShowShareNoteNotification);

            type2DataTypeDictionary.Add(typeof(RequestHideShareNote), DataType.RequestHideShareNote);
            type2DataTypeDictionary.Add(typeof(RequestHideShareNoteResponse), DataType.RequestHideShareNoteResponse);
            type2DataTypeDictionary.Add(typeof(HideShareNoteNotification), DataType.HideShareNoteNotification);

            // RequestPhotoshoot is written, and RequestPhotoshootResponse and
            // PhotoshootNotification are read. PhotoshootResult, registered next, is also written
            // even though it carries no Request prefix.
            type2DataTypeDictionary.Add(typeof(RequestPhotoshoot), DataType.RequestPhotoshoot);
            type2DataTypeDictionary.Add(typeof(RequestPhotoshootResponse), DataType.RequestPhotoshootResponse);
            type2DataTypeDictionary.Add(typeof(PhotoshootNotification), DataType.PhotoshootNotification);

            type2DataTypeDictionary.Add(typeof(PhotoshootResult), DataType.PhotoshootResult);
            type2DataTypeDictionary.Add(typeof(PhotoshootResultNotification), DataType.PhotoshootResultNotification);

            // ControlConferencingNotification is read only.
            type2DataTypeDictionary.Add(typeof(ControlConferencingNotification), DataType.ControlConferencingNotification);

            // RequestAction is written, and RequestActionResponse and ActionNotification are read.
            type2DataTypeDictionary.Add(typeof(RequestAction), DataType.RequestAction);
            type2DataTypeDictionary.Add(typeof(RequestActionResponse), DataType.RequestActionResponse);
            type2DataTypeDictionary.Add(typeof(ActionNotification), DataType.ActionNotification);

            // Desktop capture mirrors the photoshoot classes: RequestDesktopCapture and
            // DesktopCaptureResult are both written, while the response and the two notifications
            // are read.
            type2DataTypeDictionary.Add(typeof(RequestDesktopCapture), DataType.RequestDesktopCapture);
            type2DataTypeDictionary.Add(typeof(RequestDesktopCaptureResponse), DataType.RequestDesktopCaptureResponse);
            type2DataTypeDictionary.Add(typeof(DesktopCaptureNotification), DataType.DesktopCaptureNotification);

            type2DataTypeDictionary.Add(typeof(DesktopCaptureResult), DataType.DesktopCaptureResult);
            type2DataTypeDictionary.Add(typeof(DesktopCaptureResultNotification), DataType.DesktopCaptureResultNotification);

            // VideoAutoSwitchingRequest is written, and its response and notification are read.
            type2DataTypeDictionary.Add(typeof(VideoAutoSwitchingRequest), DataType.VideoAutoSwitchingRequest);
            type2DataTypeDictionary.Add(typeof(VideoAutoSwitchingResponse), DataType.VideoAutoSwitchingResponse);
            type2DataTypeDictionary.Add(typeof(VideoAutoSwitchingNotification), DataType.VideoAutoSwitchingNotification);

            // SetVideoDisplayNumberRequest is written. Its response and both notifications,
            // VideoDisplayNumberForControlNotification and VideoDisplayNumberNotification, are
            // read.
            type2DataTypeDictionary.Add(typeof(SetVideoDisplayNumberRequest), DataType.SetVideoDisplayNumberRequest);
            type2DataTypeDictionary.Add(typeof(SetVideoDisplayNumberResponse), DataType.SetVideoDisplayNumberResponse);
            type2DataTypeDictionary.Add(typeof(VideoDisplayNumberForControlNotification), DataType.VideoDisplayNumberForControlNotification);
            type2DataTypeDictionary.Add(typeof(VideoDisplayNumberNotification), DataType.VideoDisplayNumberNotification);

            // The survey start and end families and the summary show and close families each have
            // a written request plus a read response and notification.
            type2DataTypeDictionary.Add(typeof(StartSurveyRequest), DataType.StartSurveyRequest);
            type2DataTypeDictionary.Add(typeof(StartSurveyResponse), DataType.StartSurveyResponse);
            type2DataTypeDictionary.Add(typeof(StartSurveyNotification), DataType.StartSurveyNotification);

            type2DataTypeDictionary.Add(typeof(EndSurveyRequest), DataType.EndSurveyRequest);
            type2DataTypeDictionary.Add(typeof(EndSurveyResponse), DataType.EndSurveyResponse);
            type2DataTypeDictionary.Add(typeof(EndSurveyNotification), DataType.EndSurveyNotification);

            type2DataTypeDictionary.Add(typeof(ShowSummaryRequest), DataType.ShowSummaryRequest);
            type2DataTypeDictionary.Add(typeof(ShowSummaryResponse), DataType.ShowSummaryResponse);
            type2DataTypeDictionary.Add(typeof(ShowSummaryNotification), DataType.ShowSummaryNotification);

            type2DataTypeDictionary.Add(typeof(CloseSummaryRequest), DataType.CloseSummaryRequest);
            type2DataTypeDictionary.Add(typeof(CloseSummaryResponse), DataType.CloseSummaryResponse);
            type2DataTypeDictionary.Add(typeof(CloseSummaryNotification), DataType.CloseSummaryNotification);

            // TVConferenceDeviceMediaChannelStatusNotification is read only.
            type2DataTypeDictionary.Add(typeof(TVConferenceDeviceMediaChannelStatusNotification), DataType.TVConferenceDeviceMediaChannelStatusNotification);

            // GuestAutoJoinSettingRequest is written, and its response and notification are read.
            type2DataTypeDictionary.Add(typeof(GuestAutoJoinSettingRequest), DataType.GuestAutoJoinSettingRequest);
            type2DataTypeDictionary.Add(typeof(GuestAutoJoinSettingResponse), DataType.GuestAutoJoinSettingResponse);
            type2DataTypeDictionary.Add(typeof(GuestAutoJoinSettingNotification), DataType.GuestAutoJoinSettingNotification);

            // The local record classes work like the record classes above: start and stop each
            // have a written request and a read response, and both share the
            // LocalRecordStatusNotification, which is read.
            type2DataTypeDictionary.Add(typeof(StartLocalRecordRequest), DataType.StartLocalRecordRequest);
            type2DataTypeDictionary.Add(typeof(StartLocalRecordResponse), DataType.StartLocalRecordResponse);
            type2DataTypeDictionary.Add(typeof(StopLocalRecordRequest), DataType.StopLocalRecordRequest);
            type2DataTypeDictionary.Add(typeof(StopLocalRecordResponse), DataType.StopLocalRecordResponse);
            type2DataTypeDictionary.Add(typeof(LocalRecordStatusNotification), DataType.LocalRecordStatusNotification);

            // AddParticipantsNotification and AddFilesNotification are read only. A newly added
            // message class needs an entry in this table and a case in whichever switch handles
            // its direction; an entry alone makes the switch fall to its default.
            type2DataTypeDictionary.Add(typeof(AddParticipantsNotification), DataType.AddParticipantsNotification);
            type2DataTypeDictionary.Add(typeof(AddFilesNotification), DataType.AddFilesNotification);
        }

        /// <summary>
        /// Returns the tag registered for the exact class passed in. The lookup uses Type equality,
        /// so a subclass of a registered class is not found and throws ArgumentException just like
        /// an unregistered class. A null type makes the dictionary throw ArgumentNullException. For
        /// example, GetDataType(typeof(JoinData)) returns DataType.Join.
        /// </summary>
        public static DataType GetDataType(Type type)
        {
            // ContainsKey and then the indexer look the key up twice. The check exists so that an
            // unknown class produces this ArgumentException naming the class, instead of the
            // KeyNotFoundException the indexer would throw.
            if (!type2DataTypeDictionary.ContainsKey(type))
            {
                throw new ArgumentException("Unsupported Message Type: " + type);
            }

            return type2DataTypeDictionary[type];
        }

        /*
        *  Serialize a message to given destination stream
        * 
        */
        public static void SerializeMessage(System.IO.Stream destination, object data)
        {
            // Both arguments are checked before any lookup, so nothing is written when either
            // check fails. The stream must be non-null and report CanWrite; a read-only stream is
            // rejected here with ArgumentException.
            if (null == destination || !destination.CanWrite)
            {
                throw new ArgumentException("ProtoBufMessageUtility#SerializeMessage] Specified destination stream is null or cannot be written to.");
            }

            // Null data is reported as ArgumentException, like the stream check, so both bad
            // arguments surface as one exception type. This check has to come before
            // data.GetType() below, which would otherwise throw NullReferenceException.
            if (null == data)
            {
                throw new ArgumentException("ProtoBufMessageUtility#SerializeMessage] Specified data is null.");
            }

            // The tag comes from the runtime class of data, not from the declared parameter type,
            // so a JoinData passed as object still reaches the Join case. An unregistered class
            // throws here, before the switch runs.
            DataType type = GetDataType(data.GetType());

            // Each write case casts data back to its class and calls the generic Serialize helper
            // with that class as T. For example, SerializeMessage(stream, new MuteAll()) goes
            // through GetDataType to DataType.MuteAll, then to the MuteAll case, then to Serialize
            // of MuteAll. A registered class with no case here, such as KickNotifyData, goes to
            // default and throws.
            switch (type)
            {
                // A None tag writes nothing and returns normally, without an exception.
                case DataType.None:
                    break;

                // Every write case has the same shape. The cast matches because the tag was looked
                // up from this same class, and the break means exactly one message body is written
                // per call.
                case DataType.AcceptJoin:
                    Serialize<AcceptJoin>(destination, (AcceptJoin)data);
                    break;

                case DataType.ApproveRaiseHand:
                    Serialize<ApproveRaiseHand>(destination, (ApproveRaiseHand)data);
                    break;

                case DataType.BlockJoin:
                    Serialize<BlockJoin>(destination, (BlockJoin)data);
                    break;

                case DataType.CancelRaiseHand:
                    Serialize<CancelRaiseHand>(destination, (CancelRaiseHand)data);
                    break;

                case DataType.DirectNominatePresenter:
                    Serialize<DirectNominatePresenter>(destination, (DirectNominatePresenter)data);
                    break;

                case DataType.DisconnectTVConferencesRequest:
                    Serialize<DisconnectTVConferencesRequest>(destination, (DisconnectTVConferencesRequest)data);
                    break;

                case DataType.DisconnectVideoDeviceRequest:
                    Serialize<DisconnectVideoDeviceRequest>(destination, (DisconnectVideoDeviceRequest)data);
                    break;

                case DataType.FinishPresenterRaiseHand:
                    Serialize<FinishPresenterRaiseHand>(destination, (FinishPresenterRaiseHand)data);
                    break;

                case DataType.InviteTVConferenceRequest:
                    Serialize<InviteTVConferenceRequest>(destination, (InviteTVConferenceRequest)data);
                    break;

                // For classes with the Data suffix, the case label uses the tag name and the cast
                // uses the class name: Join goes with JoinData, StartMeeting with
                // StartMeetingData, EndMeeting with EndMeetingData, Leave with LeaveData and
                // SystemMsg with SysMsgData.
                case DataType.Join:
                    Serialize<JoinData>(destination, (JoinData)data);
                    break;

                case DataType.KickGuest:
                    Serialize<KickGuest>(destination, (KickGuest)data);
                    break;

                case DataType.MediaStreamingControl:
                    Serialize<MediaStreamingControl>(destination, (MediaStreamingControl)data);
                    break;

                case DataType.MuteAll:
                    Serialize<MuteAll>(destination, (MuteAll)data);
                    break;

                case DataType.MuteMicRequest:
                    Serialize<MuteMicRequest>(destination, (MuteMicRequest)data);
                    break;

                case DataType.RequestNavigate:
                    Serialize<RequestNavigate>(destination, (RequestNavigate)data);
                    break;

                case DataType.StartMeeting:
                    Serialize<StartMeetingData>(destination, (StartMeetingData)data);
                    break;

                // PingResponseData is written here, while DeserializeMessage has no case for it.
                // The incoming ping, PingNotifyData, is in the NotSupportedException list below,
                // and DeserializeMessage returns null for it.
                case DataType.PingResponseData:
                    Serialize<PingResponseData>(destination, (PingResponseData)data);
                    break;

                case DataType.PlaceLaserPointer:
                    Serialize<PlaceLaserPointer>(destination, (PlaceLaserPointer)data);
                    break;

                case DataType.PresenterRaiseHand:
                    Serialize<PresenterRaiseHand>(destination, (PresenterRaiseHand)data);
                    break;

                case DataType.RejectJoin:
                    Serialize<RejectJoin>(destination, (RejectJoin)data);
                    break;

                case DataType.StartAppSharing:
                    Serialize<StartAppSharing>(destination, (StartAppSharing)data);
                    break;

                case DataType.StopAppSharing:
                    Serialize<StopAppSharing>(destination, (StopAppSharing)data);
                    break;

                case DataType.StopLaserPointer:
                    Serialize<StopLaserPointer>(destination, (StopLaserPointer)data);
                    break;

                case DataType.SwitchAppSharing:
                    Serialize<SwitchAppSharing>(destination, (SwitchAppSharing)data);
                    break;

                case DataType.UnmuteMicRequest:
                    Serialize<UnmuteMicRequest>(destination, (UnmuteMicRequest)data);
                    break;

                case DataType.EndMeeting:
                    Serialize<EndMeetingData>(destination, (EndMeetingData)data);
                    break;

                case DataType.Leave:
                    Serialize<LeaveData>(destination, (LeaveData)data);
                    break;

                // SysMsgData is written here and also read by DeserializeMessage's SystemMsg case,
                // so both ends use the same class.
                case DataType.SystemMsg:
                    Serialize<SysMsgData>(destination, (SysMsgData)data);
                    break;

                // Only these incoming tags get NotSupportedException. Other incoming classes, such
                // as KickNotifyData, SystemNotification, NavigateNotification, or the Chat, Survey
                // and Record responses and notifications, reach the default case and get
                // ArgumentException instead. A caller that catches only one of the two exception
                // types will therefore miss some wrong-direction calls.
                case DataType.JoinResponse:
                case DataType.JoinNotify:
                case DataType.StartMeetingNotification:
                case DataType.EndMeetingNotification:
                case DataType.LeaveNotify:
                case DataType.ReLoadNotify:
                case DataType.PingNotifyData:
                case DataType.VidyoRequestNotify:
                case DataType.StartAppSharingNotification:
                case DataType.StopAppSharingNotification:
                case DataType.MuteNotification:
                case DataType.PlaceLaserPointerNotification:
                case DataType.StopLaserPointerNotification:
                case DataType.SwitchAppSharingNotification:
                case DataType.InviteTVConferenceResponse:
                case DataType.DisconnectTVConferencesResponse:
                case DataType.VideoDeviceStatusNotification:
                case DataType.DisconnectVideoDeviceResponse:
                case DataType.MuteMicResponse:
                case DataType.UnmuteMicResponse:
                case DataType.GuestJoinRequestNotification:
                case DataType.GuestJoinRequestCancelled:
                case DataType.AcceptJoinResponse:
                case DataType.RejectJoinResponse:
                case DataType.BlockJoinResponse:
                case DataType.MediaStreamingControlNotification:
                case DataType.RaiseHandResponse:
                case DataType.RaiseHandNotification:
                case DataType.CancelRaiseHandResponse:
                case DataType.CancelRaiseHandNotification:
                case DataType.ApproveRaiseHandResponse:
                case DataType.ApproveRaiseHandNotification:
                case DataType.FinishPresenterRaiseHandResponse:
                case DataType.FinishPresenterRaiseHandNotification:
                case DataType.StepBackNotification:
                case DataType.StepInAsPresenterNotification:
                case DataType.DirectNominatePresenterResponse:
                case DataType.DirectNominationNotification:
					
                    // All the labels above fall through to this throw. The NotSupportedException
                    // is created without a message, so it does not name the rejected class or tag.
                    throw new System.NotSupportedException();

                // VidyoRequestJoin and VidyoLeave are written here, and DeserializeMessage lists
                // them as NotSupportedException.
                case DataType.VidyoRequestJoin:
                    Serialize<VidyoRequestJoin>(destination, (VidyoRequestJoin)data);
                    break;

                case DataType.VidyoLeave:
                    Serialize<VidyoLeave>(destination, (VidyoLeave)data);
                    break;

                // The Get queries are written here, and their Response classes are read in
                // DeserializeMessage.
                case DataType.GetMeetingControllerTime:
                    Serialize<GetMeetingControllerTime>(destination, (GetMeetingControllerTime)data);
                    break;

                case DataType.GetVidyoInformation:
                    Serialize<GetVidyoInformation>(destination, (GetVidyoInformation)data);
                    break;

                case DataType.GetVoiceMeetingInformation:
                    Serialize<GetVoiceMeetingInformation>(destination, (GetVoiceMeetingInformation)data);
                    break;

                case DataType.GetVoiceMeetingTunnelInformation:
                    Serialize<GetVoiceMeetingTunnelInformation>(destination, (GetVoiceMeetingTunnelInformation)data);
                    break;

                case DataType.ConferenceRequestJoin:
                    Serialize<ConferenceRequestJoin>(destination, (ConferenceRequestJoin)data);
                    break;

                // AddNote, AddNotePage, DeleteNotePage and UpdateNotePageItems are written here,
                // and their responses and notifications are read in DeserializeMessage.
                case DataType.AddNote:
                    Serialize<AddNote>(destination, (AddNote)data);
                    break;

                case DataType.AddNotePage:
                    Serialize<AddNotePage>(destination, (AddNotePage)data);
                    break;

                case DataType.DeleteNotePage:
                    Serialize<DeleteNotePage>(destination, (DeleteNotePage)data);
                    break;

                case DataType.UpdateNotePageItems:
                    Serialize<UpdateNotePageItems>(destination, (UpdateNotePageItems)data);
                    break;

                case DataType.RequestUndo:
                    Serialize<RequestUndo>(destination, (RequestUndo)data);
                    break;

                case DataType.RequestRedo:
                    Serialize<RequestRedo>(destination, (RequestRedo)data);
                    break;

                case DataType.ScreenSharingRequestUndo:
                    Serialize<ScreenSharingRequestUndo>(destination, (ScreenSharingRequestUndo)data);
                    break;

                case DataType.ScreenSharingRequestRedo:
                    Serialize<ScreenSharingRequestRedo>(destination, (ScreenSharingRequestRedo)data);
                    break;

                // TextOperationMessage is written here and read by the matching case in
                // DeserializeMessage.
                case DataType.TextOperationMessage:
                    Serialize<TextOperationMessage>(destination, (TextOperationMessage)data);
                    break;

                case DataType.RequestCollaborate:
                    Serialize<RequestCollaborate>(destination, (RequestCollaborate)data);
                    break;

                case DataType.RequestReload:
                    Serialize<RequestReload>(destination, (RequestReload)data);
                    break;

                case DataType.RequestChangeMeetingMode:
                    Serialize<RequestChangeMeetingMode>(destination, (RequestChangeMeetingMode)data);
                    break;

                case DataType.RequestSyncAll:
                    Serialize<RequestSyncAll>(destination, (RequestSyncAll)data);
                    break;

                case DataType.SetVideoChannelRequest:
                    Serialize<SetVideoChannelRequest>(destination, (SetVideoChannelRequest)data);
                    break;

                case DataType.SetMicrophoneMuteRequest:
                    Serialize<SetMicrophoneMuteRequest>(destination, (SetMicrophoneMuteRequest)data);
                    break;

                case DataType.VideoControlModeChangedRequest:
                    Serialize<VideoControlModeChangedRequest>(destination, (VideoControlModeChangedRequest)data);
                    break;

                // ServerMuteAll here and ServerCameraMuteAll below are written only. Neither
                // shares a case with MuteAll.
                case DataType.ServerMuteAll:
                    Serialize<ServerMuteAll>(destination, (ServerMuteAll)data);
                    break;

                case DataType.SetVideoDisplayPriorityRequest:
                    Serialize<SetVideoDisplayPriorityRequest>(destination, (SetVideoDisplayPriorityRequest)data);
                    break;

                case DataType.PresenterSyncModeRequest:
                    Serialize<PresenterSyncModeRequest>(destination, (PresenterSyncModeRequest)data);
                    break;

                case DataType.ServerCameraMuteAll:
                    Serialize<ServerCameraMuteAll>(destination, (ServerCameraMuteAll)data);
                    break;

                case DataType.RequestStartRecord:
                    Serialize<RequestStartRecord>(destination, (RequestStartRecord)data);
                    break;

                case DataType.RequestStopRecord:
                    Serialize<RequestStopRecord>(destination, (RequestStopRecord)data);
                    break;

                case DataType.ConnectTVConferenceDeviceRequest:
                    Serialize<ConnectTVConferenceDeviceRequest>(destination, (ConnectTVConferenceDeviceRequest)data);
                    break;

                case DataType.DisconnectTVConferenceDeviceRequest:
                    Serialize<DisconnectTVConferenceDeviceRequest>(destination, (DisconnectTVConferenceDeviceRequest)data);
                    break;

                case DataType.ChatCreateRequest:
                    Serialize<ChatCreateRequest>(destination, (ChatCreateRequest)data);
                    break;

                case DataType.ChatSendMessageRequest:
                    Serialize<ChatSendMessageRequest>(destination, (ChatSendMessageRequest)data);
                    break;

                case DataType.ChatCreateStateChangedRequest:
                    Serialize<ChatCreateStateChangedRequest>(destination, (ChatCreateStateChangedRequest)data);
                    break;

                case DataType.ChatSendMessageStateChangedRequest:
                    Serialize<ChatSendMessageStateChangedRequest>(destination, (ChatSendMessageStateChangedRequest)data);
                    break;

                case DataType.UpdateChatReadRequest:
                    Serialize<UpdateChatReadRequest>(destination, (UpdateChatReadRequest)data);
                    break;

                case DataType.SetVideoScreenSizeRequest:
                    Serialize<SetVideoScreenSizeRequest>(destination, (SetVideoScreenSizeRequest)data);
                    break;

                case DataType.ChatControlRequest:
                    Serialize<ChatControlRequest>(destination, (ChatControlRequest)data);
                    break;

                case DataType.ConferenceJoinControlRequest:
                    Serialize<ConferenceJoinControlRequest>(destination, (ConferenceJoinControlRequest)data);
                    break;

                case DataType.ScreenSharingDisplayChangeRequest:
                    Serialize<ScreenSharingDisplayChangeRequest>(destination, (ScreenSharingDisplayChangeRequest)data);
                    break;

                case DataType.RequestOpenFootnote:
                    Serialize<RequestOpenFootnote>(destination, (RequestOpenFootnote)data);
                    break;

                case DataType.RequestCloseFootnote:
                    Serialize<RequestCloseFootnote>(destination, (RequestCloseFootnote)data);
                    break;

                case DataType.RequestShowShareNote:
                    Serialize<RequestShowShareNote>(destination, (RequestShowShareNote)data);
                    break;

                case DataType.RequestHideShareNote:
                    Serialize<RequestHideShareNote>(destination, (RequestHideShareNote)data);
                    break;

                case DataType.RequestPhotoshoot:
                    Serialize<RequestPhotoshoot>(destination, (RequestPhotoshoot)data);
                    break;

                // PhotoshootResult is an outgoing class without a Request prefix. Its incoming
                // counterpart, PhotoshootResultNotification, is read in DeserializeMessage.
                case DataType.PhotoshootResult:
                    Serialize<PhotoshootResult>(destination, (PhotoshootResult)data);
                    break;

                case DataType.RequestAction:
                    Serialize<RequestAction>(destination, (RequestAction)data);
                    break;

                case DataType.RequestDesktopCapture:
                    Serialize<RequestDesktopCapture>(destination, (RequestDesktopCapture)data);
                    break;

                // DesktopCaptureResult is written like PhotoshootResult, and
                // DesktopCaptureResultNotification is read in DeserializeMessage.
                case DataType.DesktopCaptureResult:
                    Serialize<DesktopCaptureResult>(destination, (DesktopCaptureResult)data);
                    break;

                case DataType.VideoAutoSwitchingRequest:
                    Serialize<VideoAutoSwitchingRequest>(destination, (VideoAutoSwitchingRequest)data);
                    break;

                case DataType.SetVideoDisplayNumberRequest:
                    Serialize<SetVideoDisplayNumberRequest>(destination, (SetVideoDisplayNumberRequest)data);
                    break;

                case DataType.StartSurveyRequest:
                    Serialize<StartSurveyRequest>(destination, (StartSurveyRequest)data);
                    break;

                case DataType.EndSurveyRequest:
                    Serialize<EndSurveyRequest>(destination, (EndSurveyRequest)data);
                    break;

                case DataType.ShowSummaryRequest:
                    Serialize<ShowSummaryRequest>(destination, (ShowSummaryRequest)data);
                    break;

                case DataType.CloseSummaryRequest:
                    Serialize<CloseSummaryRequest>(destination, (CloseSummaryRequest)data);
                    break;

                case DataType.GuestAutoJoinSettingRequest:
                    Serialize<GuestAutoJoinSettingRequest>(destination, (GuestAutoJoinSettingRequest)data);
                    break;

                case DataType.StartLocalRecordRequest:
                    Serialize<StartLocalRecordRequest>(destination, (StartLocalRecordRequest)data);
                    break;

                case DataType.StopLocalRecordRequest:
                    Serialize<StopLocalRecordRequest>(destination, (StopLocalRecordRequest)data);
                    break;

                // This is reached by any tag with no write case, such as a registered incoming
                // class that is not named in the NotSupportedException list. The message includes
                // both the tag and the class. For a KickNotifyData object it reads "Unsupported
                // Message Type: KickNotifyData (", followed by the class's full name and ")".
                default:
                    throw new ArgumentException("Unsupported Message Type: " + type + " (" + data.GetType() + ")");
            }
        }

        /// <summary>
        /// Reads one message of the class the caller names by tag and returns it as object, for the
        /// caller to cast. The stream content is not inspected to pick the class. With a wrong tag,
        /// the bytes are decoded against another class's contract, which may throw or give wrong
        /// field values. For example, DeserializeMessage(stream, DataType.JoinResponse) returns a
        /// JoinResponseData.
        /// </summary>
        public static Object DeserializeMessage(System.IO.Stream source, DataType type)
        {
            // Only the stream is checked up front; unknown tag values are handled by the switch
            // below.
            if (null == source || !source.CanRead)
            {
                throw new ArgumentException("ProtoBufMessageUtility#DeserializeMessage] Specified source stream is null or cannot be read from.");
            }

            // Every read case returns directly, so no break is needed. The tag alone picks T for
            // the Deserialize helper and thereby the concrete class of the returned object.
            switch (type)
            {
                case DataType.AcceptJoinResponse:
                    return Deserialize<AcceptJoinResponse>(source);

                case DataType.ApproveRaiseHandNotification:
                    return Deserialize<ApproveRaiseHandNotification>(source);

                case DataType.ApproveRaiseHandResponse:
                    return Deserialize<ApproveRaiseHandResponse>(source);

                case DataType.BlockJoinResponse:
                    return Deserialize<BlockJoinResponse>(source);

                case DataType.CancelRaiseHandNotification:
                    return Deserialize<CancelRaiseHandNotification>(source);

                case DataType.CancelRaiseHandResponse:
                    return Deserialize<CancelRaiseHandResponse>(source);

                case DataType.DirectNominatePresenterResponse:
                    return Deserialize<DirectNominatePresenterResponse>(source);

                case DataType.DirectNominationNotification:
                    return Deserialize<DirectNominationNotification>(source);

                case DataType.DisconnectTVConferencesResponse:
                    return Deserialize<DisconnectTVConferencesResponse>(source);

                case DataType.DisconnectVideoDeviceResponse:
                    return Deserialize<DisconnectVideoDeviceResponse>(source);

                case DataType.FinishPresenterRaiseHandNotification:
                    return Deserialize<FinishPresenterRaiseHandNotification>(source);

                case DataType.FinishPresenterRaiseHandResponse:
                    return Deserialize<FinishPresenterRaiseHandResponse>(source);

                case DataType.GuestJoinRequestCancelled:
                    return Deserialize<GuestJoinRequestCancelled>(source);

                case DataType.GuestJoinRequestNotification:
                    return Deserialize<GuestJoinRequestNotification>(source);

                case DataType.InviteTVConferenceResponse:
                    return Deserialize<InviteTVConferenceResponse>(source);

                // The tag and class names differ here: JoinResponse reads JoinResponseData, and
                // the next cases read JoinNotifyData, StartMeetingNotificationData and
                // EndMeetingNotificationData.
                case DataType.JoinResponse:
                    return Deserialize<JoinResponseData>(source);

                case DataType.JoinNotify:
                    return Deserialize<JoinNotifyData>(source);

                case DataType.StartMeetingNotification:
                    return Deserialize<StartMeetingNotificationData>(source);

                case DataType.EndMeetingNotification:
                    return Deserialize<EndMeetingNotificationData>(source);

                case DataType.LeaveNotify:
                    return Deserialize<LeaveNotifyData>(source);

                // KickNotifyData is read here but has no write case. SerializeMessage's default
                // throws ArgumentException for it.
                case DataType.KickNotifyData:
                    return Deserialize<KickNotifyData>(source);

                case DataType.MediaStreamingControlNotification:
                    return Deserialize<MediaStreamingControlNotification>(source);

                case DataType.MuteMicResponse:
                    return Deserialize<MuteMicResponse>(source);

                case DataType.MuteNotification:
                    return Deserialize<MuteNotification>(source);

                case DataType.RequestNavigateResponse:
                    return Deserialize<RequestNavigateResponse>(source);

                case DataType.NavigateNotification:
                    return Deserialize<NavigateNotification>(source);

                // Returns null without reading any bytes, so whatever the stream holds for this
                // message stays unread. The result looks the same as the None case below, so
                // callers have to branch on the tag they passed rather than on a null result.
                case DataType.PingNotifyData:
                    return null;

                case DataType.PlaceLaserPointerNotification:
                    return Deserialize<PlaceLaserPointerNotification>(source);

                case DataType.RaiseHandNotification:
                    return Deserialize<RaiseHandNotification>(source);

                case DataType.RaiseHandResponse:
                    return Deserialize<RaiseHandResponse>(source);

                case DataType.RejectJoinResponse:
                    return Deserialize<RejectJoinResponse>(source);

                case DataType.ReLoadNotify:
                    return Deserialize<ReLoadNotifyData>(source);

                case DataType.StartAppSharingNotification:
                    return Deserialize<StartAppSharingNotification>(source);

                case DataType.StepBackNotification:
                    return Deserialize<StepBackNotification>(source);

                case DataType.StepInAsPresenterNotification:
                    return Deserialize<StepInAsPresenterNotification>(source);

                case DataType.StopAppSharingNotification:
                    return Deserialize<StopAppSharingNotification>(source);

                case DataType.StopLaserPointerNotification:
                    return Deserialize<StopLaserPointerNotification>(source);

                case DataType.SwitchAppSharingNotification:
                    return Deserialize<SwitchAppSharingNotification>(source);

                // The SystemMsg tag reads SysMsgData, the same class SerializeMessage writes for
                // that tag.
                case DataType.SystemMsg:
                    return Deserialize<SysMsgData>(source);

                case DataType.SystemNotification:
                    return Deserialize<SystemNotification>(source);

                case DataType.UnmuteMicResponse:
                    return Deserialize<UnmuteMicResponse>(source);

                case DataType.VideoDeviceStatusNotification:
                    return Deserialize<VideoDeviceStatusNotification>(source);

                case DataType.VidyoRequestNotify:
                    return Deserialize<VidyoRequestNotify>(source);

                case DataType.GetMeetingControllerTimeResponse:
                    return Deserialize<GetMeetingControllerTimeResponse>(source);

                case DataType.GetVidyoInformationResponse:
                    return Deserialize<GetVidyoInformationResponse>(source);

                case DataType.GetVoiceMeetingInformationResponse:
                    return Deserialize<GetVoiceMeetingInformationResponse>(source);

                case DataType.GetVoiceMeetingTunnelInformationResponse:
                    return Deserialize<GetVoiceMeetingTunnelInformationResponse>(source);

                case DataType.ConferenceRequestJoinNotify:
                    return Deserialize<ConferenceRequestJoinNotify>(source);

                case DataType.AddNoteResponse:
                    return Deserialize<AddNoteResponse>(source);

                case DataType.AddNoteNotification:
                    return Deserialize<AddNoteNotification>(source);

                case DataType.AddNotePageResponse:
                    return Deserialize<AddNotePageResponse>(source);

                case DataType.UpdateNotePageListNotification:
                    return Deserialize<UpdateNotePageListNotification>(source);

                case DataType.DeleteNotePageResponse:
                    return Deserialize<DeleteNotePageResponse>(source);

                case DataType.DeleteNotePageNotification:
                    return Deserialize<DeleteNotePageNotification>(source);

                case DataType.UpdateNotePageItemsResponse:
                    return Deserialize<UpdateNotePageItemsResponse>(source);

                case DataType.UpdateNotePageItemsNotification:
                    return Deserialize<UpdateNotePageItemsNotification>(source);

                // TextOperationMessage is read here and written by the matching case in
                // SerializeMessage.
                case DataType.TextOperationMessage:
                    return Deserialize<TextOperationMessage>(source);

                case DataType.RequestCollaborateResponse:
                    return Deserialize<RequestCollaborateResponse>(source);

                case DataType.CollaborateNotification:
                    return Deserialize<CollaborateNotification>(source);

                case DataType.RequestChangeMeetingModeResponse:
                    return Deserialize<RequestChangeMeetingModeResponse>(source);

                case DataType.ChangeMeetingModeNotification:
                    return Deserialize<ChangeMeetingModeNotification>(source);

                case DataType.RequestSyncAllResponse:
                    return Deserialize<RequestSyncAllResponse>(source);

                case DataType.SyncAllNotification:
                    return Deserialize<SyncAllNotification>(source);

                case DataType.SetVideoChannelResponse:
                    return Deserialize<SetVideoChannelResponse>(source);

                case DataType.SetVideoChannelNotification:
                    return Deserialize<SetVideoChannelNotification>(source);

                case DataType.SetMicrophoneMuteResponse:
                    return Deserialize<SetMicrophoneMuteResponse>(source);

                case DataType.SetMicrophoneMuteNotification:
                    return Deserialize<SetMicrophoneMuteNotification>(source);

                case DataType.VideoControlModeChangedResponse:
                    return Deserialize<VideoControlModeChangedResponse>(source);

                case DataType.VideoControlModeChangedNotification:
                    return Deserialize<VideoControlModeChangedNotification>(source);

                case DataType.JoinVideoMeetingNotification:
                    return Deserialize<JoinVideoMeetingNotification>(source);

                case DataType.SetVideoDisplayPriorityResponse:
                    return Deserialize<SetVideoDisplayPriorityResponse>(source);

                case DataType.PresenterSyncModeResponse:
                    return Deserialize<PresenterSyncModeResponse>(source);

                case DataType.PresenterSyncModeNotification:
                    return Deserialize<PresenterSyncModeNotification>(source);

                case DataType.RequestStartRecordResponse:
                    return Deserialize<RequestStartRecordResponse>(source);

                case DataType.RequestStopRecordResponse:
                    return Deserialize<RequestStopRecordResponse>(source);

                case DataType.RecordNotification:
                    return Deserialize<RecordNotification>(source);

                case DataType.ConnectTVConferenceDeviceResponse:
                    return Deserialize<ConnectTVConferenceDeviceResponse>(source);

                case DataType.DisconnectTVConferenceDeviceResponse:
                    return Deserialize<DisconnectTVConferenceDeviceResponse>(source);

                case DataType.DisconnectTVConferenceDeviceNotification:
                    return Deserialize<DisconnectTVConferenceDeviceNotification>(source);

                case DataType.ChatCreateResponse:
                    return Deserialize<ChatCreateResponse>(source);

                case DataType.ChatInfoNotification:
                    return Deserialize<ChatInfoNotification>(source);

                case DataType.ChatSendMessageResponse:
                    return Deserialize<ChatSendMessageResponse>(source);

                case DataType.ChatMessageNotification:
                    return Deserialize<ChatMessageNotification>(source);

                case DataType.ChatCreateStateChangedResponse:
                    return Deserialize<ChatCreateStateChangedResponse>(source);

                case DataType.ChatCreateStateNotification:
                    return Deserialize<ChatCreateStateNotification>(source);

                case DataType.ChatSendMessageStateChangedResponse:
                    return Deserialize<ChatSendMessageStateChangedResponse>(source);

                case DataType.ChatSendMessageStateNotification:
                    return Deserialize<ChatSendMessageStateNotification>(source);

                case DataType.ChatParticipantsNotification:
                    return Deserialize<ChatParticipantsNotification>(source);

                case DataType.UpdateChatReadResponse:
                    return Deserialize<UpdateChatReadResponse>(source);

                case DataType.SetVideoScreenSizeResponse:
                    return Deserialize<SetVideoScreenSizeResponse>(source);

                case DataType.SetVideoScreenSizeNotification:
                    return Deserialize<SetVideoScreenSizeNotification>(source);

                case DataType.ChatControlResponse:
                    return Deserialize<ChatControlResponse>(source);

                case DataType.ChatControlNotification:
                    return Deserialize<ChatControlNotification>(source);

                case DataType.ConferenceJoinControlResponse:
                    return Deserialize<ConferenceJoinControlResponse>(source);

                case DataType.ConferenceJoinControlNotification:
                    return Deserialize<ConferenceJoinControlNotification>(source);

                case DataType.ScreenSharingDisplayChangeNotification:
                    return Deserialize<ScreenSharingDisplayChangeNotification>(source);

                // MessageNotification is read only; no class under that tag is written anywhere in
                // this file.
                case DataType.MessageNotification:
                    return Deserialize<MessageNotification>(source);

                case DataType.RequestOpenFootnoteResponse:
                    return Deserialize<RequestOpenFootnoteResponse>(source);

                case DataType.OpenFootnoteNotification:
                    return Deserialize<OpenFootnoteNotification>(source);

                case DataType.RequestCloseFootnoteResponse:
                    return Deserialize<RequestCloseFootnoteResponse>(source);

                case DataType.CloseFootnoteNotification:
                    return Deserialize<CloseFootnoteNotification>(source);

                case DataType.RequestShowShareNoteResponse:
                    return Deserialize<RequestShowShareNoteResponse>(source);

                case DataType.ShowShareNoteNotification:
                    return Deserialize<ShowShareNoteNotification>(source);

                case DataType.RequestHideShareNoteResponse:
                    return Deserialize<RequestHideShareNoteResponse>(source);

                case DataType.HideShareNoteNotification:
                    return Deserialize<HideShareNoteNotification>(source);

                case DataType.RequestPhotoshootResponse:
                    return Deserialize<RequestPhotoshootResponse>(source);

                case DataType.PhotoshootNotification:
                    return Deserialize<PhotoshootNotification>(source);

                case DataType.PhotoshootResultNotification:
                    return Deserialize<PhotoshootResultNotification>(source);

                case DataType.ControlConferencingNotification:
                    return Deserialize<ControlConferencingNotification>(source);

                case DataType.RequestActionResponse:
                    return Deserialize<RequestActionResponse>(source);

                case DataType.ActionNotification:
                    return Deserialize<ActionNotification>(source);

                case DataType.RequestDesktopCaptureResponse:
                    return Deserialize<RequestDesktopCaptureResponse>(source);

                case DataType.DesktopCaptureNotification:
                    return Deserialize<DesktopCaptureNotification>(source);

                case DataType.DesktopCaptureResultNotification:
                    return Deserialize<DesktopCaptureResultNotification>(source);

                case DataType.VideoAutoSwitchingResponse:
                    return Deserialize<VideoAutoSwitchingResponse>(source);

                case DataType.VideoAutoSwitchingNotification:
                    return Deserialize<VideoAutoSwitchingNotification>(source);

                case DataType.SetVideoDisplayNumberResponse:
                    return Deserialize<SetVideoDisplayNumberResponse>(source);

                case DataType.VideoDisplayNumberForControlNotification:
                    return Deserialize<VideoDisplayNumberForControlNotification>(source);

                case DataType.VideoDisplayNumberNotification:
                    return Deserialize<VideoDisplayNumberNotification>(source);

                case DataType.StartSurveyResponse:
                    return Deserialize<StartSurveyResponse>(source);

                case DataType.StartSurveyNotification:
                    return Deserialize<StartSurveyNotification>(source);

                case DataType.EndSurveyResponse:
                    return Deserialize<EndSurveyResponse>(source);

                case DataType.EndSurveyNotification:
                    return Deserialize<EndSurveyNotification>(source);

                case DataType.ShowSummaryResponse:
                    return Deserialize<ShowSummaryResponse>(source);

                case DataType.ShowSummaryNotification:
                    return Deserialize<ShowSummaryNotification>(source);

                case DataType.CloseSummaryResponse:
                    return Deserialize<CloseSummaryResponse>(source);

                case DataType.CloseSummaryNotification:
                    return Deserialize<CloseSummaryNotification>(source);

                case DataType.TVConferenceDeviceMediaChannelStatusNotification:
                    return Deserialize<TVConferenceDeviceMediaChannelStatusNotification>(source);

                case DataType.GuestAutoJoinSettingResponse:
                    return Deserialize<GuestAutoJoinSettingResponse>(source);

                case DataType.GuestAutoJoinSettingNotification:
                    return Deserialize<GuestAutoJoinSettingNotification>(source);

                case DataType.StartLocalRecordResponse:
                    return Deserialize<StartLocalRecordResponse>(source);

                case DataType.StopLocalRecordResponse:
                    return Deserialize<StopLocalRecordResponse>(source);

                case DataType.LocalRecordStatusNotification:
                    return Deserialize<LocalRecordStatusNotification>(source);

                case DataType.AddParticipantsNotification:
                    return Deserialize<AddParticipantsNotification>(source);

                case DataType.AddFilesNotification:
                    return Deserialize<AddFilesNotification>(source);

                // None reads nothing and returns null, the same result as PingNotifyData.
                case DataType.None:
                    return null;

                // These outgoing tags are rejected with NotSupportedException when read. Other
                // outgoing tags, such as RequestNavigate, MediaStreamingControl,
                // GetMeetingControllerTime, AddNote, ServerMuteAll, PingResponseData and the later
                // Request classes, fall to the default case and throw ArgumentException.
                case DataType.Join:
                case DataType.StartMeeting:
                case DataType.EndMeeting:
                case DataType.Leave:
                case DataType.VidyoRequestJoin:
                case DataType.VidyoLeave:
                case DataType.StartAppSharing:
                case DataType.StopAppSharing:
                case DataType.MuteAll:
                case DataType.PlaceLaserPointer:
                case DataType.StopLaserPointer:
                case DataType.SwitchAppSharing:
                case DataType.InviteTVConferenceRequest:
                case DataType.DisconnectTVConferencesRequest:
                case DataType.DisconnectVideoDeviceRequest:
                case DataType.MuteMicRequest:
                case DataType.UnmuteMicRequest:
                case DataType.AcceptJoin:
                case DataType.RejectJoin:
                case DataType.BlockJoin:
                case DataType.KickGuest:
                case DataType.PresenterRaiseHand:
                case DataType.CancelRaiseHand:
                case DataType.ApproveRaiseHand:
                case DataType.FinishPresenterRaiseHand:
                case DataType.DirectNominatePresenter:

                    // Like its counterpart in SerializeMessage, this NotSupportedException has no
                    // message, so the rejected tag does not appear in it.
                    throw new System.NotSupportedException();
			
                // Any other value throws ArgumentException naming the tag, including an integer
                // cast to DataType that matches no member. For such a value, the enum prints as
                // its number in the message.
                default:
                    throw new ArgumentException("Unsupported Message Type: " + type);
            }
        }

        /// <summary>
        /// A thin wrapper over protobuf-net's Serializer.Serialize. It writes only the message
        /// fields, with no length prefix and no type marker. The receiver therefore has to learn
        /// both the DataType and where the message ends from something outside these bytes.
        /// </summary>
        private static void Serialize<T>(Stream destination, T data)
        {
            Serializer.Serialize<T>(destination, data);
        }

        /// <summary>
        /// protobuf-net's Serializer.Deserialize keeps reading fields until the stream ends,
        /// because a protobuf message has no end marker of its own. The source must start at one
        /// message and end right after it. An empty stream is a valid protobuf message, so it
        /// yields an instance with every field unset rather than an error.
        /// </summary>
        private static T Deserialize<T>(Stream source)
        {
            return Serializer.Deserialize<T>(source);
        }
    }
}
