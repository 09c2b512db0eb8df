/*
 * Defines protobuf-net message contracts for joining a session, closing a footnote and starting or
 * stopping local recording, each a plain class whose attributed properties map to numbered
 * protobuf fields. protobuf-net's serializer does the encoding: it reads the ProtoMember tags,
 * writes members in ascending tag order and leaves out any optional member whose value equals its
 * DefaultValue. Nested contracts such as MultipleJoin and ParticipantClientPair are written as
 * length-delimited sub-messages inside JoinData and JoinResponseData, and a null reference means
 * the sub-message is absent. Every class implements IExtensible, so fields with tags it does not
 * declare are kept in a per-instance extension store rather than dropped. The classes hold no
 * logic, so any call order works; only tag numbers and wire formats must stay stable for peers to
 * agree.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Message.bcl;
            
namespace ProtoBuf.Message
{
    /// <summary>
    /// Message with one optional Guid; with FootnoteId null the serializer writes no fields, so the
    /// encoded body is empty apart from any retained extension data.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"OpenFootnoteNotification")]
    public class OpenFootnoteNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The initializer and the DefaultValue(null) below must agree: null is skipped on write,
        /// and when tag 1 is absent on read the property keeps this null.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _FootnoteId = null;
        /// <summary>
        /// IsRequired = false lets the serializer drop the member, and DataFormat.Default on a
        /// sub-message type means it is written as a length-delimited nested record.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FootnoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FootnoteId
        {
            get { return _FootnoteId; }
            set { _FootnoteId = value; }
        }
        /// <summary>
        /// Lazily holds unrecognized fields read from the wire; protobuf-net writes them back out
        /// when the instance is serialized again, so fields from a peer with a larger schema pass
        /// through unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Explicit interface implementation, so it is reached only through IExtensible; with
        /// createIfMissing false it returns the existing store or null, and with true it allocates
        /// one into extensionObject by reference.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Request whose only field is a counter at tag 1; the response class below declares MessageNo
    /// at the same tag and type.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestCloseFootnote")]
    public class RequestCloseFootnote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// A uint under TwosComplement is a plain varint: 0 is omitted by the DefaultValue rule,
        /// 127 takes one byte and 128 takes two (0x80 0x01).
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Response with a counter and an outcome code; both members are optional, so an instance left
    /// at 0 and Unknown serializes to no bytes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestCloseFootnoteResponse")]
    public class RequestCloseFootnoteResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same uint counter as in the request, at the same tag 1 and varint encoding.
        /// </summary>
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// Starts at default(...), which is 0 and so Unknown, matching the DefaultValue attribute;
        /// an Unknown result is never written yet still reads back as Unknown.
        /// </summary>
        private RequestCloseFootnoteResponse.RequestCloseFootnoteResult _OperationResult = default(RequestCloseFootnoteResponse.RequestCloseFootnoteResult);
        /// <summary>
        /// Tag 2 with varint wire type gives the key byte (2 &lt;&lt; 3) | 0 = 0x10, so Success
        /// encodes as 0x10 0x01.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestCloseFootnoteResponse.RequestCloseFootnoteResult.Unknown)]
        public RequestCloseFootnoteResponse.RequestCloseFootnoteResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        
        /// <summary>
        /// Nested enum whose ProtoEnum Value entries fix the numbers sent on the wire; changing a
        /// number breaks agreement with peers, while renaming a member does not alter the bytes.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RequestCloseFootnoteResult")]
        public enum RequestCloseFootnoteResult
        {
            
            /// <summary>
            /// Negative values travel as sign-extended 64-bit varints under TwosComplement, so
            /// ServerError (-1) occupies ten bytes after its key.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"ServerError", Value=-1)]
            ServerError = -1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            
            [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            
            [global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
            NoRights = 2
        }
        
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Contract with no members of its own: serializing it produces an empty body, and any fields a
    /// sender includes are kept only in the extension store.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CloseFootnoteNotification")]
    public class CloseFootnoteNotification : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Join request contract with contiguous tags 1 through 11; tags 1 to 15 encode their key in a
    /// single byte, so every field here costs one key byte.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JoinData")]
    public class JoinData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Long under TwosComplement: non-negative ids are compact varints, but any negative id
        /// costs ten bytes because there is no zigzag encoding here.
        /// </summary>
        private long _DataId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long DataId
        {
            get { return _DataId; }
            set { _DataId = value; }
        }
        /// <summary>
        /// This ClientID is a string at tag 2, while JoinResponseData.ClientID is a bcl Guid at tag
        /// 53; the same name carries different types in the two contracts. Null and the empty
        /// string are both left off the wire, and a reader sees "" when the tag is absent.
        /// </summary>
        private string _ClientID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
        /// <summary>
        /// Guid-valued members use the types from ProtoBuf.Message.bcl and are reference types
        /// here, so null is the only way to leave them out.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _MeetingId = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MeetingId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid MeetingId
        {
            get { return _MeetingId; }
            set { _MeetingId = value; }
        }
        /// <summary>
        /// Optional Guid at tag 4; like MeetingId and UserId it is written only when set, so a
        /// reader must handle each of them being null.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _SecurityToken = null;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SecurityToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SecurityToken
        {
            get { return _SecurityToken; }
            set { _SecurityToken = value; }
        }
        private ProtoBuf.Message.bcl.Guid _UserId = null;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"UserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid UserId
        {
            get { return _UserId; }
            set { _UserId = value; }
        }
        /// <summary>
        /// Repeated field with no DefaultValue: it is getter-only, so deserialization appends
        /// decoded elements to this existing list instead of replacing it, and an empty list writes
        /// nothing. With no IsPacked setting each element gets its own tag-6 key, and the
        /// TwosComplement format set here applies to each element.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Feature> _Features = new global::System.Collections.Generic.List<Feature>();
        [global::ProtoBuf.ProtoMember(6, Name=@"Features", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<Feature> Features
        {
            get { return _Features; }
        }
    
        /// <summary>
        /// Bools are varints 0 or 1; false matches the DefaultValue and is omitted, so only true is
        /// ever sent, as key 0x38 followed by 0x01.
        /// </summary>
        private bool _EnablePhotoshoot = default;
        [global::ProtoBuf.ProtoMember(7, IsRequired = false, Name=@"EnablePhotoshoot", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnablePhotoshoot
        {
            get { return _EnablePhotoshoot; }
            set { _EnablePhotoshoot = value; }
        }
        /// <summary>
        /// Sub-message written at tag 8 only when non-null; an instance whose one flag is still
        /// true encodes as 0x42 0x00, a key plus zero length, because that flag is omitted.
        /// </summary>
        private MultipleJoin _MultipleJoin = null;
        [global::ProtoBuf.ProtoMember(8, IsRequired = false, Name=@"MultipleJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MultipleJoin MultipleJoin
        {
            get { return _MultipleJoin; }
            set { _MultipleJoin = value; }
        }
        private ProtoBuf.Message.bcl.Guid _ClientIDBeforeReconnection = null;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"ClientIDBeforeReconnection", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ClientIDBeforeReconnection
        {
            get { return _ClientIDBeforeReconnection; }
            set { _ClientIDBeforeReconnection = value; }
        }
        private bool _EnableDesktopCapture = default;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"EnableDesktopCapture", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnableDesktopCapture
        {
            get { return _EnableDesktopCapture; }
            set { _EnableDesktopCapture = value; }
        }
        /// <summary>
        /// Highest tag in JoinData; a new member needs an unused number, since reusing one that a
        /// peer sends with a different type would make that field misparse.
        /// </summary>
        private string _MachineName = "";
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"MachineName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MachineName
        {
            get { return _MachineName; }
            set { _MachineName = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Join reply contract with sparse tags: numbers such as 4 through 9, 11 to 13, 15, 18 and 41
    /// are not declared, so if a peer sends them they land in the extension store. Tags 16 and
    /// above need a two-byte key; BasicDetails at 16 with wire type 2 gives (16 &lt;&lt; 3) | 2 =
    /// 130, written as 0x82 0x01.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JoinResponseData")]
    public class JoinResponseData : global::ProtoBuf.IExtensible
    {
        private long _DataId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long DataId
        {
            get { return _DataId; }
            set { _DataId = value; }
        }
        private bool _Collaborate = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Collaborate", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool Collaborate
        {
            get { return _Collaborate; }
            set { _Collaborate = value; }
        }
        /// <summary>
        /// Starts at UnknownJoinStatus, the same value as its DefaultValue, so an absent tag 3 and
        /// an explicit UnknownJoinStatus read back identically; any other status is written.
        /// </summary>
        private JoinStatus _StatusCode = JoinStatus.UnknownJoinStatus;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"StatusCode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(JoinStatus.UnknownJoinStatus)]
        public JoinStatus StatusCode
        {
            get { return _StatusCode; }
            set { _StatusCode = value; }
        }
        /// <summary>
        /// Declared after tag 3 but numbered 10; source order has no effect on the wire, which
        /// follows tag numbers.
        /// </summary>
        private ProtoBuf.Message.bcl.DateTime _StartTime = null;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.DateTime StartTime
        {
            get { return _StartTime; }
            set { _StartTime = value; }
        }
        /// <summary>
        /// Each participant is its own length-delimited tag-14 record; on read, records are
        /// appended to this list in the order they arrive.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Participant> _ParticipantList = new global::System.Collections.Generic.List<Participant>();
        [global::ProtoBuf.ProtoMember(14, Name=@"ParticipantList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Participant> ParticipantList
        {
            get { return _ParticipantList; }
        }
    
        /// <summary>
        /// Sub-message members such as BasicDetails, AppSharingData and Chat are null until
        /// assigned and are then written as nested records; reading fills one only if its tag
        /// appears.
        /// </summary>
        private BasicDetails _BasicDetails = null;
        [global::ProtoBuf.ProtoMember(16, IsRequired = false, Name=@"BasicDetails", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public BasicDetails BasicDetails
        {
            get { return _BasicDetails; }
            set { _BasicDetails = value; }
        }
        /// <summary>
        /// Files, VideoDeviceStatuses and the other getter-only lists here behave alike: never
        /// null, omitted when empty, and filled by appending on read.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MeetingFile> _Files = new global::System.Collections.Generic.List<MeetingFile>();
        [global::ProtoBuf.ProtoMember(17, Name=@"Files", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MeetingFile> Files
        {
            get { return _Files; }
        }
    
        private string _SharedAccessCode = "";
        [global::ProtoBuf.ProtoMember(19, IsRequired = false, Name=@"SharedAccessCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string SharedAccessCode
        {
            get { return _SharedAccessCode; }
            set { _SharedAccessCode = value; }
        }
        private AppSharingData _AppSharingData = null;
        [global::ProtoBuf.ProtoMember(26, IsRequired = false, Name=@"AppSharingData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public AppSharingData AppSharingData
        {
            get { return _AppSharingData; }
            set { _AppSharingData = value; }
        }
        private readonly global::System.Collections.Generic.List<VideoDeviceStatus> _VideoDeviceStatuses = new global::System.Collections.Generic.List<VideoDeviceStatus>();
        [global::ProtoBuf.ProtoMember(31, Name=@"VideoDeviceStatuses", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<VideoDeviceStatus> VideoDeviceStatuses
        {
            get { return _VideoDeviceStatuses; }
        }
    
        private readonly global::System.Collections.Generic.List<GuestJoinRequestNotification> _GuestJoinRequestNotificationList = new global::System.Collections.Generic.List<GuestJoinRequestNotification>();
        [global::ProtoBuf.ProtoMember(32, Name=@"GuestJoinRequestNotificationList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<GuestJoinRequestNotification> GuestJoinRequestNotificationList
        {
            get { return _GuestJoinRequestNotificationList; }
        }
    
        private MediaStreamingControlNotification _MediaStreamingControlNotification = null;
        [global::ProtoBuf.ProtoMember(33, IsRequired = false, Name=@"MediaStreamingControlNotification", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MediaStreamingControlNotification MediaStreamingControlNotification
        {
            get { return _MediaStreamingControlNotification; }
            set { _MediaStreamingControlNotification = value; }
        }
        /// <summary>
        /// Plain list of Guids; RaiseHandParticipantClientList at tag 55 carries participant and
        /// client ids as pairs, and the serializer treats the two lists as independent fields with
        /// no cross-check.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> _RaiseHandParticipantList = new global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid>();
        [global::ProtoBuf.ProtoMember(34, Name=@"RaiseHandParticipantList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ProtoBuf.Message.bcl.Guid> RaiseHandParticipantList
        {
            get { return _RaiseHandParticipantList; }
        }
    
        private ProtoBuf.Message.bcl.Guid _RaiseHandPresenter = null;
        [global::ProtoBuf.ProtoMember(35, IsRequired = false, Name=@"RaiseHandPresenter", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid RaiseHandPresenter
        {
            get { return _RaiseHandPresenter; }
            set { _RaiseHandPresenter = value; }
        }
        private ProtoBuf.Message.bcl.Guid _DirectNominatedPresenter = null;
        [global::ProtoBuf.ProtoMember(36, IsRequired = false, Name=@"DirectNominatedPresenter", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid DirectNominatedPresenter
        {
            get { return _DirectNominatedPresenter; }
            set { _DirectNominatedPresenter = value; }
        }
        private ConferenceData _ConferenceData = null;
        [global::ProtoBuf.ProtoMember(37, IsRequired = false, Name=@"ConferenceData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ConferenceData ConferenceData
        {
            get { return _ConferenceData; }
            set { _ConferenceData = value; }
        }
        private Navigation _Navigation = null;
        [global::ProtoBuf.ProtoMember(38, IsRequired = false, Name=@"Navigation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Navigation Navigation
        {
            get { return _Navigation; }
            set { _Navigation = value; }
        }
        /// <summary>
        /// Initialized to NormalMeetingMode to match the DefaultValue; if the two disagreed, an
        /// omitted mode would read back as the initializer rather than the value the sender held.
        /// </summary>
        private MeetingMode _MeetingMode = MeetingMode.NormalMeetingMode;
        [global::ProtoBuf.ProtoMember(39, IsRequired = false, Name=@"MeetingMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(MeetingMode.NormalMeetingMode)]
        public MeetingMode MeetingMode
        {
            get { return _MeetingMode; }
            set { _MeetingMode = value; }
        }
        private bool _AppSharingStarted = default;
        [global::ProtoBuf.ProtoMember(40, IsRequired = false, Name=@"AppSharingStarted", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool AppSharingStarted
        {
            get { return _AppSharingStarted; }
            set { _AppSharingStarted = value; }
        }
        /// <summary>
        /// Same pattern: FollowTalkerMode is omitted on write and restored from the initializer on
        /// read.
        /// </summary>
        private VideoControlMode _VideoControlMode = VideoControlMode.FollowTalkerMode;
        [global::ProtoBuf.ProtoMember(42, IsRequired = false, Name=@"VideoControlMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoControlMode.FollowTalkerMode)]
        public VideoControlMode VideoControlMode
        {
            get { return _VideoControlMode; }
            set { _VideoControlMode = value; }
        }
        /// <summary>
        /// Defaults to true, so the serializer writes this field only when it is false, as key 0xD8
        /// 0x02 then 0x00; a reader that gets no tag 43 sees true.
        /// </summary>
        private bool _ParticipantListVisible = true;
        [global::ProtoBuf.ProtoMember(43, IsRequired = false, Name=@"ParticipantListVisible", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(true)]
        public bool ParticipantListVisible
        {
            get { return _ParticipantListVisible; }
            set { _ParticipantListVisible = value; }
        }
        private bool _EnableVideoRecord = default;
        [global::ProtoBuf.ProtoMember(44, IsRequired = false, Name=@"EnableVideoRecord", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnableVideoRecord
        {
            get { return _EnableVideoRecord; }
            set { _EnableVideoRecord = value; }
        }
        private RecordNotification _RecordNotification = null;
        [global::ProtoBuf.ProtoMember(45, IsRequired = false, Name=@"RecordNotification", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RecordNotification RecordNotification
        {
            get { return _RecordNotification; }
            set { _RecordNotification = value; }
        }
        private bool _EnableConnectTVConference = default;
        [global::ProtoBuf.ProtoMember(46, IsRequired = false, Name=@"EnableConnectTVConference", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnableConnectTVConference
        {
            get { return _EnableConnectTVConference; }
            set { _EnableConnectTVConference = value; }
        }
        private Chat _Chat = null;
        [global::ProtoBuf.ProtoMember(51, IsRequired = false, Name=@"Chat", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Chat Chat
        {
            get { return _Chat; }
            set { _Chat = value; }
        }
        private ScreenSharingAnnotationData _ScreenSharingAnnotationData = null;
        [global::ProtoBuf.ProtoMember(52, IsRequired = false, Name=@"ScreenSharingAnnotationData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ScreenSharingAnnotationData ScreenSharingAnnotationData
        {
            get { return _ScreenSharingAnnotationData; }
            set { _ScreenSharingAnnotationData = value; }
        }
        /// <summary>
        /// Guid-typed client id at tag 53, needing a two-byte key; written only when non-null.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ClientID = null;
        [global::ProtoBuf.ProtoMember(53, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
        /// <summary>
        /// Same MultipleJoin contract that JoinData uses at tag 8, here at tag 54; tags are scoped
        /// to each class, so the numbers need not match.
        /// </summary>
        private MultipleJoin _MultipleJoin = null;
        [global::ProtoBuf.ProtoMember(54, IsRequired = false, Name=@"MultipleJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MultipleJoin MultipleJoin
        {
            get { return _MultipleJoin; }
            set { _MultipleJoin = value; }
        }
        private readonly global::System.Collections.Generic.List<ParticipantClientPair> _RaiseHandParticipantClientList = new global::System.Collections.Generic.List<ParticipantClientPair>();
        [global::ProtoBuf.ProtoMember(55, Name=@"RaiseHandParticipantClientList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ParticipantClientPair> RaiseHandParticipantClientList
        {
            get { return _RaiseHandParticipantClientList; }
        }
    
        /// <summary>
        /// RaiseHandPresenterClientID (56) and DirectNominatedPresenterClientID (57) sit beside the
        /// Guid members at tags 35 and 36; each is a separate optional field written only when
        /// non-null.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _RaiseHandPresenterClientID = null;
        [global::ProtoBuf.ProtoMember(56, IsRequired = false, Name=@"RaiseHandPresenterClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid RaiseHandPresenterClientID
        {
            get { return _RaiseHandPresenterClientID; }
            set { _RaiseHandPresenterClientID = value; }
        }
        private ProtoBuf.Message.bcl.Guid _DirectNominatedPresenterClientID = null;
        [global::ProtoBuf.ProtoMember(57, IsRequired = false, Name=@"DirectNominatedPresenterClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid DirectNominatedPresenterClientID
        {
            get { return _DirectNominatedPresenterClientID; }
            set { _DirectNominatedPresenterClientID = value; }
        }
        /// <summary>
        /// The serializer omits this member whenever it equals Disable; an absent tag 58 leaves the
        /// field at its initializer, default(LocalRecordSetting).
        /// </summary>
        private LocalRecordSetting _LocalRecordSetting = default;
        [global::ProtoBuf.ProtoMember(58, IsRequired = false, Name=@"LocalRecordSetting", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ProtoBuf.Message.LocalRecordSetting.Disable)]
        public LocalRecordSetting LocalRecordSetting
        {
            get { return _LocalRecordSetting; }
            set { _LocalRecordSetting = value; }
        }
        /// <summary>
        /// Omitted whenever it equals Stopped; when tag 59 is absent the field stays at
        /// default(LocalRecordStatus).
        /// </summary>
        private LocalRecordStatus _LocalRecordStatus = default;
        [global::ProtoBuf.ProtoMember(59, IsRequired = false, Name=@"LocalRecordStatus", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ProtoBuf.Message.LocalRecordStatus.Stopped)]
        public LocalRecordStatus LocalRecordStatus
        {
            get { return _LocalRecordStatus; }
            set { _LocalRecordStatus = value; }
        }
        /// <summary>
        /// Reuses the LocalRecordSetting enum type for a second, independent setting at tag 60,
        /// with the same omission rule as tag 58.
        /// </summary>
        private LocalRecordSetting _LocalVideoRecordSetting = default;
        [global::ProtoBuf.ProtoMember(60, IsRequired = false, Name=@"LocalVideoRecordSetting", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ProtoBuf.Message.LocalRecordSetting.Disable)]
        public LocalRecordSetting LocalVideoRecordSetting
        {
            get { return _LocalVideoRecordSetting; }
            set { _LocalVideoRecordSetting = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Notification contract whose members are declared out of tag order; protobuf-net sorts by
    /// tag, so the wire order is 1, 2, 3, 4, 5 wherever ClientInfoList sits in the source.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"JoinNotifyData")]
    public class JoinNotifyData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Long id under TwosComplement; 0 is omitted, so a reader cannot tell an explicit 0 from
        /// an absent field.
        /// </summary>
        private long _CurrentMessageId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CurrentMessageId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long CurrentMessageId
        {
            get { return _CurrentMessageId; }
            set { _CurrentMessageId = value; }
        }
        private readonly global::System.Collections.Generic.List<ClientInfo> _ClientInfoList = new global::System.Collections.Generic.List<ClientInfo>();
        [global::ProtoBuf.ProtoMember(5, Name=@"ClientInfoList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ClientInfo> ClientInfoList
        {
            get { return _ClientInfoList; }
        }
    
        private ProtoBuf.Message.bcl.Guid _SenderUserId = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SenderUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderUserId
        {
            get { return _SenderUserId; }
            set { _SenderUserId = value; }
        }
        /// <summary>
        /// The empty string is the default and is not sent; null is also skipped, and the receiver
        /// reads either back as the empty string.
        /// </summary>
        private string _GuestName = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"GuestName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string GuestName
        {
            get { return _GuestName; }
            set { _GuestName = value; }
        }
        /// <summary>
        /// Shares the EnablePhotoshoot name with JoinData tag 7 but is tag 4 here; matching names
        /// across contracts carry no link on the wire.
        /// </summary>
        private bool _EnablePhotoshoot = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"EnablePhotoshoot", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool EnablePhotoshoot
        {
            get { return _EnablePhotoshoot; }
            set { _EnablePhotoshoot = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// One-field sub-message embedded by both JoinData (tag 8) and JoinResponseData (tag 54).
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MultipleJoin")]
    public class MultipleJoin : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// True by default and omitted when true, so the flag travels only as false; changing this
        /// initializer without the DefaultValue would make receivers misread an omitted flag.
        /// </summary>
        private bool _UseConferencingInMultipleJoin = true;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"UseConferencingInMultipleJoin", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(true)]
        public bool UseConferencingInMultipleJoin
        {
            get { return _UseConferencingInMultipleJoin; }
            set { _UseConferencingInMultipleJoin = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Pairs two Guids; either may be null and is then left off, so a receiver can get a pair with
    /// only one side set.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ParticipantClientPair")]
    public class ParticipantClientPair : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _ParticipantID = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }
        private ProtoBuf.Message.bcl.Guid _ClientID = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Request with a counter and one flag; an instance with MessageNo 0 and IsMeetingFile false
    /// encodes as zero bytes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StartLocalRecordRequest")]
    public class StartLocalRecordRequest : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private bool _IsMeetingFile = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsMeetingFile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsMeetingFile
        {
            get { return _IsMeetingFile; }
            set { _IsMeetingFile = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Response to the start request: a success flag and an optional Guid token; nothing in the
    /// contract ties AccessToken to IsSuccessful, so either may be present without the other.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StartLocalRecordResponse")]
    public class StartLocalRecordResponse : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// False is omitted, so a response with MessageNo 0 and no token encodes as an empty
        /// message.
        /// </summary>
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
            get { return _IsSuccessful; }
            set { _IsSuccessful = value; }
        }
        private ProtoBuf.Message.bcl.Guid _AccessToken = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"AccessToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid AccessToken
        {
            get { return _AccessToken; }
            set { _AccessToken = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Stop request holding only MessageNo at tag 1.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StopLocalRecordRequest")]
    public class StopLocalRecordRequest : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
    
    /// <summary>
    /// Stop response with the same tag layout as the first two members of StartLocalRecordResponse,
    /// but no token.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StopLocalRecordResponse")]
    public class StopLocalRecordResponse : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
            get { return _IsSuccessful; }
            set { _IsSuccessful = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
