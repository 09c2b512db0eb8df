/*
 * Declares a protobuf-serializable enumeration of named integer codes, from None at 0 up to
 * LocalRecordStatusNotification at 325, with some numbers left unnamed. The ProtoContract and
 * ProtoEnum attributes let protobuf-net write a DataType value as a plain varint and print it by
 * name in a generated schema. Members are laid out in families whose names share a stem and end in
 * forms such as Request, Response, Notify or Notification, though the order and spacing inside a
 * family vary. No logic lives here, so each number is a fixed contract between any code that
 * stores, sends or switches on these values.
 */
using ProtoBuf;

namespace ProtoBuf.Message
{
    /// <summary>
    /// protobuf-net reads this attribute to treat DataType as a contract type, and the Name string
    /// is what it prints for the enum in a generated .proto schema. Values travel as bare varint
    /// integers, so renaming the C# enum or this Name leaves the bytes on the wire unchanged, while
    /// changing any member's number does not.
    /// </summary>
    [ProtoBuf.ProtoContract(Name = @"DataType")]
    public enum DataType
    {
        /// <summary>
        /// None is 0 and therefore default(DataType), so a field that was never assigned, or a
        /// freshly allocated array slot, reads as None. Under protobuf-net's implicit zero default,
        /// a member holding None can be left out of the serialized bytes and still comes back as
        /// None on read, so None cannot be told apart from absent.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"None", Value = 0)]
        None = 0,
        /// <summary>
        /// This ProtoEnum's Value matches the member's C# number, so the integer on the wire equals
        /// (int)DataType.Join, which is 1. Code that casts to int for logging or storage therefore
        /// sees the wire code. The Name string feeds schema output, while Enum.ToString returns the
        /// C# identifier.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"Join", Value = 1)]
        Join = 1,
        /// <summary>
        /// Here the response follows its request by one: Join is 1 and JoinResponse is 2. The enum
        /// does not enforce that adjacency, and later families break it, so a reply code can only
        /// be found by naming its member, not by adding one.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"JoinResponse", Value = 2)]
        JoinResponse = 2,
        /// <summary>
        /// Early families use the suffix Notify (3, 7, 9, 11), later ones use Notification (5, 64,
        /// 66), and a few use neither, so code that groups members by parsing their names has to
        /// accept both spellings.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"JoinNotify", Value = 3)]
        JoinNotify = 3,
        /// <summary>
        /// StartMeeting has no member named StartMeetingResponse and is followed directly by
        /// StartMeetingNotification at 5, so not every family has all three forms.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"StartMeeting", Value = 4)]
        StartMeeting = 4,
        [ProtoBuf.ProtoEnum(Name = @"StartMeetingNotification", Value = 5)]
        StartMeetingNotification = 5,
        /// <summary>
        /// Navigation at 6 and NavigationNotify at 7 are separate from the RequestNavigate family
        /// at 174 to 176. These are different wire codes, and a receiver matching on one will not
        /// see the other.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"Navigation", Value = 6)]
        Navigation = 6,
        [ProtoBuf.ProtoEnum(Name = @"NavigationNotify", Value = 7)]
        NavigationNotify = 7,
        [ProtoBuf.ProtoEnum(Name = @"Annotation", Value = 8)]
        Annotation = 8,
        [ProtoBuf.ProtoEnum(Name = @"AnnotationNotify", Value = 9)]
        AnnotationNotify = 9,
        /// <summary>
        /// Whiteboard codes 10 to 13 form two request/notify pairs. WhiteboardNavigation at 12 is
        /// distinct from Navigation at 6, so the two are told apart only by the code that is sent.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"Whiteboard", Value = 10)]
        Whiteboard = 10,
        [ProtoBuf.ProtoEnum(Name = @"WhiteboardNotify", Value = 11)]
        WhiteboardNotify = 11,
        [ProtoBuf.ProtoEnum(Name = @"WhiteboardNavigation", Value = 12)]
        WhiteboardNavigation = 12,
        [ProtoBuf.ProtoEnum(Name = @"WhiteboardNavigationNotify", Value = 13)]
        WhiteboardNavigationNotify = 13,
        [ProtoBuf.ProtoEnum(Name = @"Voting", Value = 14)]
        Voting = 14,
        [ProtoBuf.ProtoEnum(Name = @"VotingNotify", Value = 15)]
        VotingNotify = 15,
        /// <summary>
        /// WoW (16) and WoWs (18) differ only by a trailing s and carry different numbers. The
        /// notify code for 18 is named WoWListNotify at 19, not WoWsNotify, so a lookup by a name
        /// built from the stem would miss it.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"WoW", Value = 16)]
        WoW = 16,
        [ProtoBuf.ProtoEnum(Name = @"WoWNotify", Value = 17)]
        WoWNotify = 17,
        [ProtoBuf.ProtoEnum(Name = @"WoWs", Value = 18)]
        WoWs = 18,
        [ProtoBuf.ProtoEnum(Name = @"WoWListNotify", Value = 19)]
        WoWListNotify = 19,
        [ProtoBuf.ProtoEnum(Name = @"VCControll", Value = 20)]
        VCControll = 20,
        [ProtoBuf.ProtoEnum(Name = @"VCControllNotify", Value = 21)]
        VCControllNotify = 21,
        /// <summary>
        /// EndMeeting at 22 follows the StartMeeting layout: a request code, then a Notification at
        /// 23, with no member named EndMeetingResponse.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"EndMeeting", Value = 22)]
        EndMeeting = 22,
        [ProtoBuf.ProtoEnum(Name = @"EndMeetingNotification", Value = 23)]
        EndMeetingNotification = 23,
        /// <summary>
        /// SystemMsg at 24 is followed by PresenterSharing at 26, and no member holds 25. C# still
        /// lets (DataType)25 be made by a cast, and Enum.IsDefined returns false for it. Code that
        /// indexes a table by value, or assumes every number up to the maximum is named, has to
        /// allow for this hole.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"SystemMsg", Value = 24)]
        SystemMsg = 24,
        [ProtoBuf.ProtoEnum(Name = @"PresenterSharing", Value = 26)]
        PresenterSharing = 26,
        [ProtoBuf.ProtoEnum(Name = @"PresenterSharingNotify", Value = 27)]
        PresenterSharingNotify = 27,
        /// <summary>
        /// PresenterInfo at 28 has no Notify or Response member right after it. Number 29 starts
        /// the VCControlInfo pair instead.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"PresenterInfo", Value = 28)]
        PresenterInfo = 28,
        [ProtoBuf.ProtoEnum(Name = @"VCControlInfo", Value = 29)]
        VCControlInfo = 29,
        [ProtoBuf.ProtoEnum(Name = @"VCControlInfoResponse", Value = 30)]
        VCControlInfoResponse = 30,
        /// <summary>
        /// ReLoadNotify is 31 and the next member, VCAudioControl, is 34, which leaves 32 and 33
        /// unnamed. A value of either, whether read from the wire or made by a cast, still fits in
        /// the enum's int storage but matches no case in a switch over these members, so it falls
        /// to the default branch.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ReLoadNotify", Value = 31)]
        ReLoadNotify = 31,
        /// <summary>
        /// From 34 through 41 each VC family takes two consecutive numbers, request then notify:
        /// VCAudioControl 34/35, VCCameraControl 36/37, VCControlLock 38/39 and VCConnection 40/41.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"VCAudioControl", Value = 34)]
        VCAudioControl = 34,
        [ProtoBuf.ProtoEnum(Name = @"VCAudioControlNotify", Value = 35)]
        VCAudioControlNotify = 35,
        [ProtoBuf.ProtoEnum(Name = @"VCCameraControl", Value = 36)]
        VCCameraControl = 36,
        [ProtoBuf.ProtoEnum(Name = @"VCCameraControlNotify", Value = 37)]
        VCCameraControlNotify = 37,
        [ProtoBuf.ProtoEnum(Name = @"VCControlLock", Value = 38)]
        VCControlLock = 38,
        [ProtoBuf.ProtoEnum(Name = @"VCControlLockNotify", Value = 39)]
        VCControlLockNotify = 39,
        [ProtoBuf.ProtoEnum(Name = @"VCConnection", Value = 40)]
        VCConnection = 40,
        [ProtoBuf.ProtoEnum(Name = @"VCConnectionNotify", Value = 41)]
        VCConnectionNotify = 41,
        /// <summary>
        /// Leave (42) and LeaveNotify (43) mirror Join and JoinNotify, but there is no
        /// LeaveResponse to match JoinResponse.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"Leave", Value = 42)]
        Leave = 42,
        [ProtoBuf.ProtoEnum(Name = @"LeaveNotify", Value = 43)]
        LeaveNotify = 43,
        [ProtoBuf.ProtoEnum(Name = @"ApplicationSharing", Value = 44)]
        ApplicationSharing = 44,
        [ProtoBuf.ProtoEnum(Name = @"ApplicationSharingNotify", Value = 45)]
        ApplicationSharingNotify = 45,
        /// <summary>
        /// MeetingIdData at 46 stands alone. From 47 to 52 each member ending in Data is paired
        /// with a NotifyData member one number higher.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MeetingIdData", Value = 46)]
        MeetingIdData = 46,
        [ProtoBuf.ProtoEnum(Name = @"SavePresenterAnnotationData", Value = 47)]
        SavePresenterAnnotationData = 47,
        [ProtoBuf.ProtoEnum(Name = @"SavePresenterAnnotationNotifyData", Value = 48)]
        SavePresenterAnnotationNotifyData = 48,
        [ProtoBuf.ProtoEnum(Name = @"InsertPresenterWhiteboardAnnotationData", Value = 49)]
        InsertPresenterWhiteboardAnnotationData = 49,
        [ProtoBuf.ProtoEnum(Name = @"InsertPresenterWhiteboardAnnotationNotifyData", Value = 50)]
        InsertPresenterWhiteboardAnnotationNotifyData = 50,
        [ProtoBuf.ProtoEnum(Name = @"InsertWhiteboardMeetingAnnotationData", Value = 51)]
        InsertWhiteboardMeetingAnnotationData = 51,
        [ProtoBuf.ProtoEnum(Name = @"InsertWhiteboardMeetingAnnotationNotifyData", Value = 52)]
        InsertWhiteboardMeetingAnnotationNotifyData = 52,
        /// <summary>
        /// PingNotifyData at 53 and PingResponseData at 80 are related only by name. They are not
        /// adjacent in the numbering.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"PingNotifyData", Value = 53)]
        PingNotifyData = 53,
        [ProtoBuf.ProtoEnum(Name = @"VidyoData", Value = 54)]
        VidyoData = 54,
        [ProtoBuf.ProtoEnum(Name = @"VidyoNotifyData", Value = 55)]
        VidyoNotifyData = 55,
        /// <summary>
        /// KickNotifyData at 56 is a lone notify code, since no member is named Kick. KickGuest at
        /// 136 is a separate code.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"KickNotifyData", Value = 56)]
        KickNotifyData = 56,
        [ProtoBuf.ProtoEnum(Name = @"VidyoRequestJoin", Value = 57)]
        VidyoRequestJoin = 57,
        [ProtoBuf.ProtoEnum(Name = @"VidyoRequestNotify", Value = 58)]
        VidyoRequestNotify = 58,
        [ProtoBuf.ProtoEnum(Name = @"VidyoLeave", Value = 59)]
        VidyoLeave = 59,
        /// <summary>
        /// StartAppSharing (60) and StopAppSharing (61) are adjacent, but their related codes sit
        /// at 67, 68 and 69, with the image codes 62 to 66 in between. StartAppSharingResponse is
        /// 67, and StopAppSharing has no Response member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"StartAppSharing", Value = 60)]
        StartAppSharing = 60,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharing", Value = 61)]
        StopAppSharing = 61,
        /// <summary>
        /// The image family runs CreateImage 62, CreateImageResponse 63 and AddImageNotification
        /// 64. The notification uses a different stem from the request, so matching by stem would
        /// not link 62 with 64.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"CreateImage", Value = 62)]
        CreateImage = 62,
        [ProtoBuf.ProtoEnum(Name = @"CreateImageResponse", Value = 63)]
        CreateImageResponse = 63,
        [ProtoBuf.ProtoEnum(Name = @"AddImageNotification", Value = 64)]
        AddImageNotification = 64,
        [ProtoBuf.ProtoEnum(Name = @"DeleteImage", Value = 65)]
        DeleteImage = 65,
        [ProtoBuf.ProtoEnum(Name = @"DeleteImageNotification", Value = 66)]
        DeleteImageNotification = 66,
        [ProtoBuf.ProtoEnum(Name = @"StartAppSharingResponse", Value = 67)]
        StartAppSharingResponse = 67,
        [ProtoBuf.ProtoEnum(Name = @"StartAppSharingNotification", Value = 68)]
        StartAppSharingNotification = 68,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharingNotification", Value = 69)]
        StopAppSharingNotification = 69,
        /// <summary>
        /// From 70 to 74 the notification comes first: AddParticipantsNotification 70,
        /// AddParticipants 71, then the AddFiles pair 72/73 interleaved, and
        /// AddParticipantsResponse 74. Worked through, AddParticipants + 1 gives 72, which is
        /// AddFilesNotification rather than the response, and the response is three higher at 74.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"AddParticipantsNotification", Value = 70)]
        AddParticipantsNotification = 70,
        [ProtoBuf.ProtoEnum(Name = @"AddParticipants", Value = 71)]
        AddParticipants = 71,
        [ProtoBuf.ProtoEnum(Name = @"AddFilesNotification", Value = 72)]
        AddFilesNotification = 72,
        [ProtoBuf.ProtoEnum(Name = @"AddFiles", Value = 73)]
        AddFiles = 73,
        [ProtoBuf.ProtoEnum(Name = @"AddParticipantsResponse", Value = 74)]
        AddParticipantsResponse = 74,
        /// <summary>
        /// AddPolls uses request, notification, response order at 75, 76 and 77. Join uses request,
        /// response, notify at 1, 2 and 3.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"AddPolls", Value = 75)]
        AddPolls = 75,
        [ProtoBuf.ProtoEnum(Name = @"AddPollsNotification", Value = 76)]
        AddPollsNotification = 76,
        [ProtoBuf.ProtoEnum(Name = @"AddPollsResponse", Value = 77)]
        AddPollsResponse = 77,
        /// <summary>
        /// MuteAll at 78 is followed only by MuteNotification at 79, whose stem is Mute rather than
        /// MuteAll. ServerMuteAll at 213 and MuteMicRequest at 128 are separate codes.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MuteAll", Value = 78)]
        MuteAll = 78,
        [ProtoBuf.ProtoEnum(Name = @"MuteNotification", Value = 79)]
        MuteNotification = 79,

        /// <summary>
        /// PingResponseData at 80 matches PingNotifyData at 53 by name, but it is listed after the
        /// mute codes, so the ping codes are not grouped together here.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"PingResponseData", Value = 80)]
        PingResponseData = 80,
        [ProtoBuf.ProtoEnum(Name = @"PlaceLaserPointer", Value = 81)]
        PlaceLaserPointer = 81,
        [ProtoBuf.ProtoEnum(Name = @"PlaceLaserPointerNotification", Value = 82)]
        PlaceLaserPointerNotification = 82,
        [ProtoBuf.ProtoEnum(Name = @"StopLaserPointer", Value = 83)]
        StopLaserPointer = 83,
        [ProtoBuf.ProtoEnum(Name = @"StopLaserPointerNotification", Value = 84)]
        StopLaserPointerNotification = 84,
        /// <summary>
        /// The remote control codes 85 to 92 are four request/response pairs, each response exactly
        /// one above its request: RequestRemoteControl 85/86, CancelRemoteControl 87/88,
        /// AcceptRemoteControl 89/90 and RejectRemoteControl 91/92.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RequestRemoteControl", Value = 85)]
        RequestRemoteControl = 85,
        [ProtoBuf.ProtoEnum(Name = @"RequestRemoteControlResponse", Value = 86)]
        RequestRemoteControlResponse = 86,
        [ProtoBuf.ProtoEnum(Name = @"CancelRemoteControl", Value = 87)]
        CancelRemoteControl = 87,
        [ProtoBuf.ProtoEnum(Name = @"CancelRemoteControlResponse", Value = 88)]
        CancelRemoteControlResponse = 88,
        [ProtoBuf.ProtoEnum(Name = @"AcceptRemoteControl", Value = 89)]
        AcceptRemoteControl = 89,
        [ProtoBuf.ProtoEnum(Name = @"AcceptRemoteControlResponse", Value = 90)]
        AcceptRemoteControlResponse = 90,
        [ProtoBuf.ProtoEnum(Name = @"RejectRemoteControl", Value = 91)]
        RejectRemoteControl = 91,
        [ProtoBuf.ProtoEnum(Name = @"RejectRemoteControlResponse", Value = 92)]
        RejectRemoteControlResponse = 92,
        /// <summary>
        /// MouseOp and KeyOp (93 to 96) each pair an operation with a Notification one number
        /// higher, and neither has a Response member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MouseOp", Value = 93)]
        MouseOp = 93,
        [ProtoBuf.ProtoEnum(Name = @"MouseOpNotification", Value = 94)]
        MouseOpNotification = 94,
        [ProtoBuf.ProtoEnum(Name = @"KeyOp", Value = 95)]
        KeyOp = 95,
        [ProtoBuf.ProtoEnum(Name = @"KeyOpNotification", Value = 96)]
        KeyOpNotification = 96,
        [ProtoBuf.ProtoEnum(Name = @"StartAppSharingCollaboration", Value = 97)]
        StartAppSharingCollaboration = 97,
        [ProtoBuf.ProtoEnum(Name = @"StartAppSharingCollaborationNotification", Value = 98)]
        StartAppSharingCollaborationNotification = 98,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharingCollaboration", Value = 99)]
        StopAppSharingCollaboration = 99,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharingCollaborationNotification", Value = 100)]
        StopAppSharingCollaborationNotification = 100,
        [ProtoBuf.ProtoEnum(Name = @"SwitchAppSharing", Value = 101)]
        SwitchAppSharing = 101,
        [ProtoBuf.ProtoEnum(Name = @"SwitchAppSharingNotification", Value = 102)]
        SwitchAppSharingNotification = 102,
        /// <summary>
        /// RemoteControlStatusNotification at 103 is a notification with no request stem of its
        /// own. It sits between the SwitchAppSharing pair and the AppSharingAnnotation pair.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RemoteControlStatusNotification", Value = 103)]
        RemoteControlStatusNotification = 103,
        [ProtoBuf.ProtoEnum(Name = @"AppSharingAnnotation", Value = 104)]
        AppSharingAnnotation = 104,
        [ProtoBuf.ProtoEnum(Name = @"AppSharingAnnotationNotification", Value = 105)]
        AppSharingAnnotationNotification = 105,
        [ProtoBuf.ProtoEnum(Name = @"PlaceAppSharingLaserPointer", Value = 106)]
        PlaceAppSharingLaserPointer = 106,
        [ProtoBuf.ProtoEnum(Name = @"PlaceAppSharingLaserPointerNotification", Value = 107)]
        PlaceAppSharingLaserPointerNotification = 107,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharingLaserPointer", Value = 108)]
        StopAppSharingLaserPointer = 108,
        [ProtoBuf.ProtoEnum(Name = @"StopAppSharingLaserPointerNotification", Value = 109)]
        StopAppSharingLaserPointerNotification = 109,
        /// <summary>
        /// The generic data codes 110 to 117 alternate request and notification for four stems:
        /// SendGenericData, PutGenericData, AddValueGenericData and DeleteGenericData. Only one
        /// member, GenericDataResponse at 118, carries a Response suffix for this group, so there
        /// is no response code per stem.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"SendGenericData", Value = 110)]
        SendGenericData = 110,
        [ProtoBuf.ProtoEnum(Name = @"SendGenericDataNotification", Value = 111)]
        SendGenericDataNotification = 111,
        [ProtoBuf.ProtoEnum(Name = @"PutGenericData", Value = 112)]
        PutGenericData = 112,
        [ProtoBuf.ProtoEnum(Name = @"PutGenericDataNotification", Value = 113)]
        PutGenericDataNotification = 113,
        [ProtoBuf.ProtoEnum(Name = @"AddValueGenericData", Value = 114)]
        AddValueGenericData = 114,
        [ProtoBuf.ProtoEnum(Name = @"AddValueGenericDataNotification", Value = 115)]
        AddValueGenericDataNotification = 115,
        [ProtoBuf.ProtoEnum(Name = @"DeleteGenericData", Value = 116)]
        DeleteGenericData = 116,
        [ProtoBuf.ProtoEnum(Name = @"DeleteGenericDataNotification", Value = 117)]
        DeleteGenericDataNotification = 117,
        [ProtoBuf.ProtoEnum(Name = @"GenericDataResponse", Value = 118)]
        GenericDataResponse = 118,
        /// <summary>
        /// SelectFile (119) is paired with SelectFileNotification (120), one number higher.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"SelectFile", Value = 119)]
        SelectFile = 119,
        [ProtoBuf.ProtoEnum(Name = @"SelectFileNotification", Value = 120)]
        SelectFileNotification = 120,
        [ProtoBuf.ProtoEnum(Name = @"InviteTVConferenceRequest", Value = 121)]
        InviteTVConferenceRequest = 121,
        [ProtoBuf.ProtoEnum(Name = @"InviteTVConferenceResponse", Value = 122)]
        InviteTVConferenceResponse = 122,
        [ProtoBuf.ProtoEnum(Name = @"DisconnectTVConferencesRequest", Value = 123)]
        DisconnectTVConferencesRequest = 123,
        [ProtoBuf.ProtoEnum(Name = @"DisconnectTVConferencesResponse", Value = 124)]
        DisconnectTVConferencesResponse = 124,
        [ProtoBuf.ProtoEnum(Name = @"VideoDeviceStatusNotification", Value = 125)]
        VideoDeviceStatusNotification = 125,
        [ProtoBuf.ProtoEnum(Name = @"DisconnectVideoDeviceRequest", Value = 126)]
        DisconnectVideoDeviceRequest = 126,
        /// <summary>
        /// Protobuf writes enum values as varints that hold seven bits per byte.
        /// DisconnectVideoDeviceResponse at 127 therefore takes one byte, 0x7F, while
        /// MuteMicRequest at 128 below takes two, 0x80 0x01. Each member from 128 up to 325 costs
        /// one more byte on the wire than those up to 127.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"DisconnectVideoDeviceResponse", Value = 127)]
        DisconnectVideoDeviceResponse = 127,
        /// <summary>
        /// MuteMicRequest 128 through UnmuteMicResponse 131 follow request-then-response order.
        /// They are distinct from SetMicrophoneMuteRequest at 206 and from the Mute codes at 78 and
        /// 79.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MuteMicRequest", Value = 128)]
        MuteMicRequest = 128,
        [ProtoBuf.ProtoEnum(Name = @"MuteMicResponse", Value = 129)]
        MuteMicResponse = 129,
        [ProtoBuf.ProtoEnum(Name = @"UnmuteMicRequest", Value = 130)]
        UnmuteMicRequest = 130,
        [ProtoBuf.ProtoEnum(Name = @"UnmuteMicResponse", Value = 131)]
        UnmuteMicResponse = 131,
        [ProtoBuf.ProtoEnum(Name = @"GuestJoinRequestNotification", Value = 132)]
        GuestJoinRequestNotification = 132,
        /// <summary>
        /// The guest join codes list three requests together and their responses later: AcceptJoin
        /// 133, RejectJoin 134 and BlockJoin 135, then KickGuest 136 and GuestJoinRequestCancelled
        /// 137 before the responses. Traced, each response is five above its request: 133 + 5 = 138
        /// AcceptJoinResponse, 134 + 5 = 139 and 135 + 5 = 140. KickGuest has no response member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"AcceptJoin", Value = 133)]
        AcceptJoin = 133,
        [ProtoBuf.ProtoEnum(Name = @"RejectJoin", Value = 134)]
        RejectJoin = 134,
        [ProtoBuf.ProtoEnum(Name = @"BlockJoin", Value = 135)]
        BlockJoin = 135,
        [ProtoBuf.ProtoEnum(Name = @"KickGuest", Value = 136)]
        KickGuest = 136,
        [ProtoBuf.ProtoEnum(Name = @"GuestJoinRequestCancelled", Value = 137)]
        GuestJoinRequestCancelled = 137,
        [ProtoBuf.ProtoEnum(Name = @"AcceptJoinResponse", Value = 138)]
        AcceptJoinResponse = 138,
        [ProtoBuf.ProtoEnum(Name = @"RejectJoinResponse", Value = 139)]
        RejectJoinResponse = 139,
        [ProtoBuf.ProtoEnum(Name = @"BlockJoinResponse", Value = 140)]
        BlockJoinResponse = 140,
        /// <summary>
        /// GetGenericData at 141 has its own GetGenericDataResponse at 142, separate from
        /// GenericDataResponse at 118.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"GetGenericData", Value = 141)]
        GetGenericData = 141,
        [ProtoBuf.ProtoEnum(Name = @"GetGenericDataResponse", Value = 142)]
        GetGenericDataResponse = 142,
        [ProtoBuf.ProtoEnum(Name = @"MediaStreamingControl", Value = 143)]
        MediaStreamingControl = 143,
        [ProtoBuf.ProtoEnum(Name = @"MediaStreamingControlNotification", Value = 144)]
        MediaStreamingControlNotification = 144,
        [ProtoBuf.ProtoEnum(Name = @"GetMeetingControllerTime", Value = 145)]
        GetMeetingControllerTime = 145,
        [ProtoBuf.ProtoEnum(Name = @"GetMeetingControllerTimeResponse", Value = 146)]
        GetMeetingControllerTimeResponse = 146,
        [ProtoBuf.ProtoEnum(Name = @"GetVidyoInformation", Value = 147)]
        GetVidyoInformation = 147,
        [ProtoBuf.ProtoEnum(Name = @"GetVidyoInformationResponse", Value = 148)]
        GetVidyoInformationResponse = 148,
        [ProtoBuf.ProtoEnum(Name = @"SystemNotification", Value = 149)]
        SystemNotification = 149,

        /// <summary>
        /// From 150 to 161, four stems each take three consecutive numbers in request, Response,
        /// Notification order: 150 to 152, 153 to 155, 156 to 158 and 159 to 161. Here the response
        /// is request + 1 and the notification request + 2, but the first stem's response is named
        /// RaiseHandResponse rather than PresenterRaiseHandResponse.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"PresenterRaiseHand", Value = 150)]
        PresenterRaiseHand = 150,
        [ProtoBuf.ProtoEnum(Name = @"RaiseHandResponse", Value = 151)]
        RaiseHandResponse = 151,
        [ProtoBuf.ProtoEnum(Name = @"RaiseHandNotification", Value = 152)]
        RaiseHandNotification = 152,

        [ProtoBuf.ProtoEnum(Name = @"CancelRaiseHand", Value = 153)]
        CancelRaiseHand = 153,
        [ProtoBuf.ProtoEnum(Name = @"CancelRaiseHandResponse", Value = 154)]
        CancelRaiseHandResponse = 154,
        [ProtoBuf.ProtoEnum(Name = @"CancelRaiseHandNotification", Value = 155)]
        CancelRaiseHandNotification = 155,

        [ProtoBuf.ProtoEnum(Name = @"ApproveRaiseHand", Value = 156)]
        ApproveRaiseHand = 156,
        [ProtoBuf.ProtoEnum(Name = @"ApproveRaiseHandResponse", Value = 157)]
        ApproveRaiseHandResponse = 157,
        [ProtoBuf.ProtoEnum(Name = @"ApproveRaiseHandNotification", Value = 158)]
        ApproveRaiseHandNotification = 158,

        [ProtoBuf.ProtoEnum(Name = @"FinishPresenterRaiseHand", Value = 159)]
        FinishPresenterRaiseHand = 159,
        [ProtoBuf.ProtoEnum(Name = @"FinishPresenterRaiseHandResponse", Value = 160)]
        FinishPresenterRaiseHandResponse = 160,
        [ProtoBuf.ProtoEnum(Name = @"FinishPresenterRaiseHandNotification", Value = 161)]
        FinishPresenterRaiseHandNotification = 161,

        [ProtoBuf.ProtoEnum(Name = @"StepBackNotification", Value = 162)]
        StepBackNotification = 162,
        [ProtoBuf.ProtoEnum(Name = @"StepInAsPresenterNotification", Value = 163)]
        StepInAsPresenterNotification = 163,
        [ProtoBuf.ProtoEnum(Name = @"DirectNominatePresenter", Value = 164)]
        DirectNominatePresenter = 164,
        [ProtoBuf.ProtoEnum(Name = @"DirectNominatePresenterResponse", Value = 165)]
        DirectNominatePresenterResponse = 165,
        /// <summary>
        /// DirectNominatePresenter is paired with DirectNominatePresenterResponse, but its
        /// notification at 166 uses the stem DirectNomination.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"DirectNominationNotification", Value = 166)]
        DirectNominationNotification = 166,

        [ProtoBuf.ProtoEnum(Name = @"GetVoiceMeetingInformation", Value = 167)]
        GetVoiceMeetingInformation = 167,
        [ProtoBuf.ProtoEnum(Name = @"GetVoiceMeetingInformationResponse", Value = 168)]
        GetVoiceMeetingInformationResponse = 168,

        [ProtoBuf.ProtoEnum(Name = @"ConferenceRequestJoin", Value = 169)]
        ConferenceRequestJoin = 169,
        [ProtoBuf.ProtoEnum(Name = @"ConferenceRequestJoinNotify", Value = 170)]
        ConferenceRequestJoinNotify = 170,

        /// <summary>
        /// TextOperationMessage at 171 is a single code with no response or notification member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"TextOperationMessage", Value = 171)]
        TextOperationMessage = 171,

        [ProtoBuf.ProtoEnum(Name = @"GetVoiceMeetingTunnelInformation", Value = 172)]
        GetVoiceMeetingTunnelInformation = 172,
        [ProtoBuf.ProtoEnum(Name = @"GetVoiceMeetingTunnelInformationResponse", Value = 173)]
        GetVoiceMeetingTunnelInformationResponse = 173,

        [ProtoBuf.ProtoEnum(Name = @"RequestNavigate", Value = 174)]
        RequestNavigate = 174,
        [ProtoBuf.ProtoEnum(Name = @"RequestNavigateResponse", Value = 175)]
        RequestNavigateResponse = 175,
        [ProtoBuf.ProtoEnum(Name = @"NavigateNotification", Value = 176)]
        NavigateNotification = 176,

        [ProtoBuf.ProtoEnum(Name = @"AddNote", Value = 177)]
        AddNote = 177,
        [ProtoBuf.ProtoEnum(Name = @"AddNoteResponse", Value = 178)]
        AddNoteResponse = 178,
        [ProtoBuf.ProtoEnum(Name = @"AddNoteNotification", Value = 179)]
        AddNoteNotification = 179,

        [ProtoBuf.ProtoEnum(Name = @"AddNotePage", Value = 180)]
        AddNotePage = 180,
        [ProtoBuf.ProtoEnum(Name = @"AddNotePageResponse", Value = 181)]
        AddNotePageResponse = 181,
        [ProtoBuf.ProtoEnum(Name = @"UpdateNotePageListNotification", Value = 182)]
        UpdateNotePageListNotification = 182,

        [ProtoBuf.ProtoEnum(Name = @"DeleteNotePage", Value = 183)]
        DeleteNotePage = 183,
        [ProtoBuf.ProtoEnum(Name = @"DeleteNotePageResponse", Value = 184)]
        DeleteNotePageResponse = 184,
        [ProtoBuf.ProtoEnum(Name = @"DeleteNotePageNotification", Value = 185)]
        DeleteNotePageNotification = 185,

        [ProtoBuf.ProtoEnum(Name = @"UpdateNotePageItems", Value = 186)]
        UpdateNotePageItems = 186,
        [ProtoBuf.ProtoEnum(Name = @"UpdateNotePageItemsResponse", Value = 187)]
        UpdateNotePageItemsResponse = 187,
        [ProtoBuf.ProtoEnum(Name = @"UpdateNotePageItemsNotification", Value = 188)]
        UpdateNotePageItemsNotification = 188,

        /// <summary>
        /// RequestUndo at 189 and RequestRedo at 190 have no Response members. The screen sharing
        /// undo and redo codes at 270 and 271 are separate.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RequestUndo", Value = 189)]
        RequestUndo = 189,
        [ProtoBuf.ProtoEnum(Name = @"RequestRedo", Value = 190)]
        RequestRedo = 190,

        [ProtoBuf.ProtoEnum(Name = @"RequestCollaborate", Value = 191)]
        RequestCollaborate = 191,
        [ProtoBuf.ProtoEnum(Name = @"RequestCollaborateResponse", Value = 192)]
        RequestCollaborateResponse = 192,
        [ProtoBuf.ProtoEnum(Name = @"CollaborateNotification", Value = 193)]
        CollaborateNotification = 193,

        /// <summary>
        /// RequestReload at 194 is distinct from ReLoadNotify at 31. The stems differ in letter
        /// case, so case-sensitive name matching treats them as unrelated.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RequestReload", Value = 194)]
        RequestReload = 194,

        [ProtoBuf.ProtoEnum(Name = @"RequestChangeMeetingMode", Value = 195)]
        RequestChangeMeetingMode = 195,
        [ProtoBuf.ProtoEnum(Name = @"RequestChangeMeetingModeResponse", Value = 196)]
        RequestChangeMeetingModeResponse = 196,
        [ProtoBuf.ProtoEnum(Name = @"ChangeMeetingModeNotification", Value = 197)]
        ChangeMeetingModeNotification = 197,

        [ProtoBuf.ProtoEnum(Name = @"RequestSyncAll", Value = 198)]
        RequestSyncAll = 198,
        [ProtoBuf.ProtoEnum(Name = @"RequestSyncAllResponse", Value = 199)]
        RequestSyncAllResponse = 199,
        [ProtoBuf.ProtoEnum(Name = @"SyncAllNotification", Value = 200)]
        SyncAllNotification = 200,

        /// <summary>
        /// Codes 201 and 202 are standalone notifications with no request member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"TOConferenceNotification", Value = 201)]
        TOConferenceNotification = 201,

        [ProtoBuf.ProtoEnum(Name = @"QUATELIOServerEventNotification", Value = 202)]
        QUATELIOServerEventNotification = 202,

        [ProtoBuf.ProtoEnum(Name = @"SetVideoChannelRequest", Value = 203)]
        SetVideoChannelRequest = 203,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoChannelResponse", Value = 204)]
        SetVideoChannelResponse = 204,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoChannelNotification", Value = 205)]
        SetVideoChannelNotification = 205,

        [ProtoBuf.ProtoEnum(Name = @"SetMicrophoneMuteRequest", Value = 206)]
        SetMicrophoneMuteRequest = 206,
        [ProtoBuf.ProtoEnum(Name = @"SetMicrophoneMuteResponse", Value = 207)]
        SetMicrophoneMuteResponse = 207,
        [ProtoBuf.ProtoEnum(Name = @"SetMicrophoneMuteNotification", Value = 208)]
        SetMicrophoneMuteNotification = 208,

        [ProtoBuf.ProtoEnum(Name = @"VideoControlModeChangedRequest", Value = 209)]
        VideoControlModeChangedRequest = 209,
        [ProtoBuf.ProtoEnum(Name = @"VideoControlModeChangedResponse", Value = 210)]
        VideoControlModeChangedResponse = 210,
        [ProtoBuf.ProtoEnum(Name = @"VideoControlModeChangedNotification", Value = 211)]
        VideoControlModeChangedNotification = 211,

        [ProtoBuf.ProtoEnum(Name = @"JoinVideoMeetingNotification", Value = 212)]
        JoinVideoMeetingNotification = 212,

        /// <summary>
        /// ServerMuteAll 213 and ServerCameraMuteAll 219 are single codes with no Response or
        /// Notification members.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ServerMuteAll", Value = 213)]
        ServerMuteAll = 213,

        /// <summary>
        /// SetVideoDisplayPriority has only a request at 214 and a response at 215. The next stem
        /// returns to the three-member layout at 216.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"SetVideoDisplayPriorityRequest", Value = 214)]
        SetVideoDisplayPriorityRequest = 214,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoDisplayPriorityResponse", Value = 215)]
        SetVideoDisplayPriorityResponse = 215,

        [ProtoBuf.ProtoEnum(Name = @"PresenterSyncModeRequest", Value = 216)]
        PresenterSyncModeRequest = 216,
        [ProtoBuf.ProtoEnum(Name = @"PresenterSyncModeResponse", Value = 217)]
        PresenterSyncModeResponse = 217,
        [ProtoBuf.ProtoEnum(Name = @"PresenterSyncModeNotification", Value = 218)]
        PresenterSyncModeNotification = 218,

        [ProtoBuf.ProtoEnum(Name = @"ServerCameraMuteAll", Value = 219)]
        ServerCameraMuteAll = 219,

        [ProtoBuf.ProtoEnum(Name = @"RequestStartRecord", Value = 220)]
        RequestStartRecord = 220,
        [ProtoBuf.ProtoEnum(Name = @"RequestStartRecordResponse", Value = 221)]
        RequestStartRecordResponse = 221,

        [ProtoBuf.ProtoEnum(Name = @"RequestStopRecord", Value = 222)]
        RequestStopRecord = 222,
        [ProtoBuf.ProtoEnum(Name = @"RequestStopRecordResponse", Value = 223)]
        RequestStopRecordResponse = 223,

        /// <summary>
        /// RecordNotification at 224 is the one notification that follows two request/response
        /// pairs: RequestStartRecord 220/221 and RequestStopRecord 222/223.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RecordNotification", Value = 224)]
        RecordNotification = 224,

        [ProtoBuf.ProtoEnum(Name = @"ConnectTVConferenceDeviceRequest", Value = 225)]
        ConnectTVConferenceDeviceRequest = 225,
        [ProtoBuf.ProtoEnum(Name = @"ConnectTVConferenceDeviceResponse", Value = 226)]
        ConnectTVConferenceDeviceResponse = 226,

        [ProtoBuf.ProtoEnum(Name = @"DisconnectTVConferenceDeviceRequest", Value = 227)]
        DisconnectTVConferenceDeviceRequest = 227,
        [ProtoBuf.ProtoEnum(Name = @"DisconnectTVConferenceDeviceResponse", Value = 228)]
        DisconnectTVConferenceDeviceResponse = 228,
        [ProtoBuf.ProtoEnum(Name = @"DisconnectTVConferenceDeviceNotification", Value = 229)]
        DisconnectTVConferenceDeviceNotification = 229,

        /// <summary>
        /// DisconnectTVConferenceDeviceNotification ends at 229 and ChatCreateRequest starts at
        /// 243, so no members hold 230 through 242. A value in those thirteen numbers still passes
        /// through a cast, but it is not one of the declared members.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ChatCreateRequest", Value = 243)]
        ChatCreateRequest = 243,
        [ProtoBuf.ProtoEnum(Name = @"ChatCreateResponse", Value = 244)]
        ChatCreateResponse = 244,
        [ProtoBuf.ProtoEnum(Name = @"ChatInfoNotification", Value = 245)]
        ChatInfoNotification = 245,

        [ProtoBuf.ProtoEnum(Name = @"ChatSendMessageRequest", Value = 246)]
        ChatSendMessageRequest = 246,
        [ProtoBuf.ProtoEnum(Name = @"ChatSendMessageResponse", Value = 247)]
        ChatSendMessageResponse = 247,
        [ProtoBuf.ProtoEnum(Name = @"ChatMessageNotification", Value = 248)]
        ChatMessageNotification = 248,

        [ProtoBuf.ProtoEnum(Name = @"ChatCreateStateChangedRequest", Value = 249)]
        ChatCreateStateChangedRequest = 249,
        [ProtoBuf.ProtoEnum(Name = @"ChatCreateStateChangedResponse", Value = 250)]
        ChatCreateStateChangedResponse = 250,
        [ProtoBuf.ProtoEnum(Name = @"ChatCreateStateNotification", Value = 251)]
        ChatCreateStateNotification = 251,

        [ProtoBuf.ProtoEnum(Name = @"ChatSendMessageStateChangedRequest", Value = 252)]
        ChatSendMessageStateChangedRequest = 252,
        [ProtoBuf.ProtoEnum(Name = @"ChatSendMessageStateChangedResponse", Value = 253)]
        ChatSendMessageStateChangedResponse = 253,
        [ProtoBuf.ProtoEnum(Name = @"ChatSendMessageStateNotification", Value = 254)]
        ChatSendMessageStateNotification = 254,

        /// <summary>
        /// The chat families above run request, response, notification over three consecutive
        /// numbers each, from 243 to 254. ChatParticipantsNotification at 255 stands alone.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ChatParticipantsNotification", Value = 255)]
        ChatParticipantsNotification = 255,
        /// <summary>
        /// The enum's underlying type is int, but code that narrows a value to byte wraps from here
        /// on. (byte)DataType.UpdateChatReadRequest is 256 mod 256 = 0, the same as None, and
        /// UpdateChatReadResponse narrows to 1, the same as Join.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"UpdateChatReadRequest", Value = 256)]
        UpdateChatReadRequest = 256,
        [ProtoBuf.ProtoEnum(Name = @"UpdateChatReadResponse", Value = 257)]
        UpdateChatReadResponse = 257,

        [ProtoBuf.ProtoEnum(Name = @"SetVideoScreenSizeRequest", Value = 258)]
        SetVideoScreenSizeRequest = 258,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoScreenSizeResponse", Value = 259)]
        SetVideoScreenSizeResponse = 259,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoScreenSizeNotification", Value = 260)]
        SetVideoScreenSizeNotification = 260,

        [ProtoBuf.ProtoEnum(Name = @"ChatControlRequest", Value = 261)]
        ChatControlRequest = 261,
        [ProtoBuf.ProtoEnum(Name = @"ChatControlResponse", Value = 262)]
        ChatControlResponse = 262,
        [ProtoBuf.ProtoEnum(Name = @"ChatControlNotification", Value = 263)]
        ChatControlNotification = 263,

        [ProtoBuf.ProtoEnum(Name = @"ConferenceJoinControlRequest", Value = 264)]
        ConferenceJoinControlRequest = 264,
        [ProtoBuf.ProtoEnum(Name = @"ConferenceJoinControlResponse", Value = 265)]
        ConferenceJoinControlResponse = 265,
        [ProtoBuf.ProtoEnum(Name = @"ConferenceJoinControlNotification", Value = 266)]
        ConferenceJoinControlNotification = 266,

        [ProtoBuf.ProtoEnum(Name = @"ScreenSharingDisplayChangeRequest", Value = 267)]
        ScreenSharingDisplayChangeRequest = 267,
        [ProtoBuf.ProtoEnum(Name = @"ScreenSharingDisplayChangeNotification", Value = 268)]
        ScreenSharingDisplayChangeNotification = 268,

        /// <summary>
        /// MessageNotification at 269 is a single code. The ScreenSharingDisplayChange family
        /// before it has a request and a notification but no response.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"MessageNotification", Value = 269)]
        MessageNotification = 269,

        [ProtoBuf.ProtoEnum(Name = @"ScreenSharingRequestUndo", Value = 270)]
        ScreenSharingRequestUndo = 270,
        [ProtoBuf.ProtoEnum(Name = @"ScreenSharingRequestRedo", Value = 271)]
        ScreenSharingRequestRedo = 271,
 
       /// <summary>
       /// The footnote and share note families from 272 to 283 each run request, response,
       /// notification. Opening and closing, or showing and hiding, therefore differ by three, as
       /// RequestOpenFootnote 272 and RequestCloseFootnote 275 show.
       /// </summary>
       [ProtoBuf.ProtoEnum(Name = @"RequestOpenFootnote", Value = 272)]
        RequestOpenFootnote = 272,
        [ProtoBuf.ProtoEnum(Name = @"RequestOpenFootnoteResponse", Value = 273)]
        RequestOpenFootnoteResponse = 273,
        [ProtoBuf.ProtoEnum(Name = @"OpenFootnoteNotification", Value = 274)]
        OpenFootnoteNotification = 274,

        [ProtoBuf.ProtoEnum(Name = @"RequestCloseFootnote", Value = 275)]
        RequestCloseFootnote = 275,
        [ProtoBuf.ProtoEnum(Name = @"RequestCloseFootnoteResponse", Value = 276)]
        RequestCloseFootnoteResponse = 276,
        [ProtoBuf.ProtoEnum(Name = @"CloseFootnoteNotification", Value = 277)]
        CloseFootnoteNotification = 277,

 
       [ProtoBuf.ProtoEnum(Name = @"RequestShowShareNote", Value = 278)]
        RequestShowShareNote = 278,
        [ProtoBuf.ProtoEnum(Name = @"RequestShowShareNoteResponse", Value = 279)]
        RequestShowShareNoteResponse = 279,
        [ProtoBuf.ProtoEnum(Name = @"ShowShareNoteNotification", Value = 280)]
        ShowShareNoteNotification = 280,

        [ProtoBuf.ProtoEnum(Name = @"RequestHideShareNote", Value = 281)]
        RequestHideShareNote = 281,
        [ProtoBuf.ProtoEnum(Name = @"RequestHideShareNoteResponse", Value = 282)]
        RequestHideShareNoteResponse = 282,
        [ProtoBuf.ProtoEnum(Name = @"HideShareNoteNotification", Value = 283)]
        HideShareNoteNotification = 283,

        /// <summary>
        /// The photoshoot family takes five numbers, 284 to 288. After the request, response and
        /// notification come PhotoshootResult and its own notification, and the DesktopCapture
        /// codes at 293 to 297 repeat this five-member layout.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"RequestPhotoshoot", Value = 284)]
        RequestPhotoshoot = 284,
        [ProtoBuf.ProtoEnum(Name = @"RequestPhotoshootResponse", Value = 285)]
        RequestPhotoshootResponse = 285,
        [ProtoBuf.ProtoEnum(Name = @"PhotoshootNotification", Value = 286)]
        PhotoshootNotification = 286,
        [ProtoBuf.ProtoEnum(Name = @"PhotoshootResult", Value = 287)]
        PhotoshootResult = 287,
        [ProtoBuf.ProtoEnum(Name = @"PhotoshootResultNotification", Value = 288)]
        PhotoshootResultNotification = 288,

        /// <summary>
        /// ControlConferencingNotification at 289 is a single code. RequestAction starts a
        /// three-member family at 290.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ControlConferencingNotification", Value = 289)]
        ControlConferencingNotification = 289,
        [ProtoBuf.ProtoEnum(Name = @"RequestAction", Value = 290)]
        RequestAction = 290,
        [ProtoBuf.ProtoEnum(Name = @"RequestActionResponse", Value = 291)]
        RequestActionResponse = 291,
        [ProtoBuf.ProtoEnum(Name = @"ActionNotification", Value = 292)]
        ActionNotification = 292,

        [ProtoBuf.ProtoEnum(Name = @"RequestDesktopCapture", Value = 293)]
        RequestDesktopCapture = 293,
        [ProtoBuf.ProtoEnum(Name = @"RequestDesktopCaptureResponse", Value = 294)]
        RequestDesktopCaptureResponse = 294,
        [ProtoBuf.ProtoEnum(Name = @"DesktopCaptureNotification", Value = 295)]
        DesktopCaptureNotification = 295,
        [ProtoBuf.ProtoEnum(Name = @"DesktopCaptureResult", Value = 296)]
        DesktopCaptureResult = 296,
        [ProtoBuf.ProtoEnum(Name = @"DesktopCaptureResultNotification", Value = 297)]
        DesktopCaptureResultNotification = 297,

        [ProtoBuf.ProtoEnum(Name = @"VideoAutoSwitchingRequest", Value = 298)]
        VideoAutoSwitchingRequest = 298,
        [ProtoBuf.ProtoEnum(Name = @"VideoAutoSwitchingResponse", Value = 299)]
        VideoAutoSwitchingResponse = 299,
        [ProtoBuf.ProtoEnum(Name = @"VideoAutoSwitchingNotification", Value = 300)]
        VideoAutoSwitchingNotification = 300,

        /// <summary>
        /// SetVideoDisplayNumber has two notifications, 303 and 304, after its request and
        /// response, so this family spans four numbers rather than three.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"SetVideoDisplayNumberRequest", Value = 301)]
        SetVideoDisplayNumberRequest = 301,
        [ProtoBuf.ProtoEnum(Name = @"SetVideoDisplayNumberResponse", Value = 302)]
        SetVideoDisplayNumberResponse = 302,
        [ProtoBuf.ProtoEnum(Name = @"VideoDisplayNumberForControlNotification", Value = 303)]
        VideoDisplayNumberForControlNotification = 303,
        [ProtoBuf.ProtoEnum(Name = @"VideoDisplayNumberNotification", Value = 304)]
        VideoDisplayNumberNotification = 304,

        /// <summary>
        /// The survey and summary families 305 to 316 each use three consecutive numbers in
        /// request, Response, Notification order, with the start and end stems adjacent and the
        /// show and close stems adjacent.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"StartSurveyRequest", Value = 305)]
        StartSurveyRequest = 305,
        [ProtoBuf.ProtoEnum(Name = @"StartSurveyResponse", Value = 306)]
        StartSurveyResponse = 306,
        [ProtoBuf.ProtoEnum(Name = @"StartSurveyNotification", Value = 307)]
        StartSurveyNotification = 307,

        [ProtoBuf.ProtoEnum(Name = @"EndSurveyRequest", Value = 308)]
        EndSurveyRequest = 308,
        [ProtoBuf.ProtoEnum(Name = @"EndSurveyResponse", Value = 309)]
        EndSurveyResponse = 309,
        [ProtoBuf.ProtoEnum(Name = @"EndSurveyNotification", Value = 310)]
        EndSurveyNotification = 310,

        [ProtoBuf.ProtoEnum(Name = @"ShowSummaryRequest", Value = 311)]
        ShowSummaryRequest = 311,
        [ProtoBuf.ProtoEnum(Name = @"ShowSummaryResponse", Value = 312)]
        ShowSummaryResponse = 312,
        [ProtoBuf.ProtoEnum(Name = @"ShowSummaryNotification", Value = 313)]
        ShowSummaryNotification = 313,

        [ProtoBuf.ProtoEnum(Name = @"CloseSummaryRequest", Value = 314)]
        CloseSummaryRequest = 314,
        [ProtoBuf.ProtoEnum(Name = @"CloseSummaryResponse", Value = 315)]
        CloseSummaryResponse = 315,
        [ProtoBuf.ProtoEnum(Name = @"CloseSummaryNotification", Value = 316)]
        CloseSummaryNotification = 316,

        /// <summary>
        /// TVConferenceDeviceMediaChannelStatusNotification at 317 is a single code.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"TVConferenceDeviceMediaChannelStatusNotification", Value = 317)]
        TVConferenceDeviceMediaChannelStatusNotification = 317,

        [ProtoBuf.ProtoEnum(Name = @"GuestAutoJoinSettingRequest", Value = 318)]
        GuestAutoJoinSettingRequest = 318,
        [ProtoBuf.ProtoEnum(Name = @"GuestAutoJoinSettingResponse", Value = 319)]
        GuestAutoJoinSettingResponse = 319,
        [ProtoBuf.ProtoEnum(Name = @"GuestAutoJoinSettingNotification", Value = 320)]
        GuestAutoJoinSettingNotification = 320,


        /// <summary>
        /// StartLocalRecord and StopLocalRecord take 321/322 and 323/324 as request/response pairs,
        /// and one LocalRecordStatusNotification at 325 follows both.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"StartLocalRecordRequest", Value = 321)]
        StartLocalRecordRequest = 321,
        [ProtoBuf.ProtoEnum(Name = @"StartLocalRecordResponse", Value = 322)]
        StartLocalRecordResponse = 322,
        [ProtoBuf.ProtoEnum(Name = @"StopLocalRecordRequest", Value = 323)]
        StopLocalRecordRequest = 323,
        [ProtoBuf.ProtoEnum(Name = @"StopLocalRecordResponse", Value = 324)]
        StopLocalRecordResponse = 324,
        /// <summary>
        /// The last member has no trailing comma, so a member added below needs one here first. A
        /// new member that reused a listed number would give two names to one wire value, and
        /// Enum.ToString for that value could then return either name.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"LocalRecordStatusNotification", Value = 325)]
        LocalRecordStatusNotification = 325
    }
}
