/*
 * Defines the protobuf-net message contracts for chat state, chat control, drawing strokes, page
 * navigation and raise-hand requests. Each class maps its properties to numbered wire fields
 * through ProtoMember, and only those numbers, not the property names or declaration order, decide
 * how the bytes are laid out. Optional fields are skipped on write when they equal their
 * DefaultValue, and list members are get-only and filled by appending during reads. The types
 * nest: StrokeCollection holds Strokes, each Stroke holds DrawingAttributes and StylusPoints,
 * DrawingAttributes holds two Colors, PointList holds TOPoints, and Navigation holds two
 * ProtobufRects. Every class implements IExtensible and keeps unrecognised incoming fields in a
 * lazily created extension object, so they are written back out on a later serialize.
 */
namespace ProtoBuf.Message
{

/// <summary>
/// Reports the outcome of a send-state change as a nested Result enum alongside the MessageNo it
/// answers. Example: MessageNo 300 with Success serializes to 0x08 0xAC 0x02 0x10 0x01, which is
/// field 1 as a varint (300 = 0xAC 0x02) followed by field 2 as varint 1.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatSendMessageStateChangedResponse")]
public class ChatSendMessageStateChangedResponse : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Starts at 0, which equals the DefaultValue below, so a freshly created response writes
    /// nothing for field 1 until a number is assigned.
    /// </summary>
    private uint _MessageNo;
    private ProtoBuf.Message.ChatSendMessageStateChangedResponse.Result _OperationResult;
    /// <summary>
    /// Stays null until protobuf-net must store an unknown field read from the wire, or until a
    /// caller asks for the extension with createIfMissing set to true.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// Written as a varint under field 1 and omitted when it is 0. A reader therefore cannot tell
    /// an explicit 0 from an absent field; both read back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// The enum is written as the varint of its integer value. Unknown (0) is never written, and a
    /// message without field 2 reads back as Unknown because the backing field is never given
    /// another initial value.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ChatSendMessageStateChangedResponse.Result.Unknown)]
    public ChatSendMessageStateChangedResponse.Result OperationResult
    {
        get { return _OperationResult; }
        set { _OperationResult = value; }
    }

    /// <summary>
    /// Passes the backing field by ref so the protobuf-net helper can create the extension and
    /// store it in place when createIfMissing is true. With false, it returns whatever is already
    /// stored, which may be null. Every class below repeats this same pattern with its own field.
    /// </summary>
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// The Value in each ProtoEnum attribute fixes the integer sent on the wire. A C# member can be
    /// renamed without breaking peers, but changing a Value alters how existing messages are read.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"Result")]
    public enum Result
	{
			
[global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
  Unknown = 0,
			
[global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
  Success = 1,
			
[global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
  NoRights = 2,
			
[global::ProtoBuf.ProtoEnum(Name=@"InvalidChatId", Value=3)]
  InvalidChatId = 3
	}
}

/// <summary>
/// Pairs a repeated list of chat ids with a single SendMessageState value in one notification, with
/// no MessageNo.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatSendMessageStateNotification")]
public class ChatSendMessageStateNotification : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Created together with the instance and never replaced, so the list is never null.
    /// Deserialization adds items to this same list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<global::ProtoBuf.Message.bcl.Guid> _ChatIds = new global::System.Collections.Generic.List<global::ProtoBuf.Message.bcl.Guid>();
    /// <summary>
    /// A repeated field: each Guid is written as its own field-1 entry, in list order. An empty
    /// list writes nothing, and reading such a message yields an empty list.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, Name=@"ChatIds", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<global::ProtoBuf.Message.bcl.Guid> ChatIds
    {
        get { return _ChatIds; }
    }

    /// <summary>
    /// Has no initializer, so a new instance holds the zero value of ChatSendMessageState until a
    /// value is assigned or read.
    /// </summary>
    private ProtoBuf.Message.ChatSendMessageState _SendMessageState;
    /// <summary>
    /// Omitted on write whenever the value equals UnknownSend. Otherwise it is sent as a varint
    /// under field 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SendMessageState", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ChatSendMessageState.UnknownSend)]
    public ChatSendMessageState SendMessageState
    {
        get { return _SendMessageState; }
        set { _SendMessageState = value; }
    }

    /// <summary>
    /// Stores unknown fields for this notification, following the same lazy pattern as the other
    /// classes.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Carries one chat id and the full participant list for that chat.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatParticipantsNotification")]
public class ChatParticipantsNotification : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Owned by the message and filled in place. Callers add to this list, because there is no
    /// setter to swap in another one.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoBuf.Message.ChatParticipant> _Participants = new global::System.Collections.Generic.List<ProtoBuf.Message.ChatParticipant>();
    /// <summary>
    /// Uses field number 2 even though it is declared before ChatId. The wire order follows field
    /// numbers, so moving declarations around is harmless, but renumbering is not.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"Participants", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoBuf.Message.ChatParticipant> Participants
    {
        get { return _Participants; }
    }

    /// <summary>
    /// Null until set, and it stays null after reading a message that lacks field 1.
    /// </summary>
    private ProtoBuf.Message.bcl.Guid _ChatId;
    /// <summary>
    /// Because the DefaultValue is null, a null ChatId is simply left out of the output rather than
    /// causing an error.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ChatId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ChatId
    {
        get { return _ChatId; }
        set { _ChatId = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Carries a MessageNo and the id of a message, using field numbers 1 and 3.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpdateChatReadRequest")]
public class UpdateChatReadRequest : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// A new request starts at 0 and omits field 1 on the wire until a number is assigned.
    /// </summary>
    private uint _MessageNo;
    private ProtoBuf.Message.bcl.Guid _MessageId;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// No member uses field 2. If incoming data contains a field 2, it is kept in the extension
    /// object instead of being mapped to a property.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MessageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid MessageId
    {
        get { return _MessageId; }
        set { _MessageId = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Returns a success flag together with the chat id and message id, plus the MessageNo in field 1.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UpdateChatReadResponse")]
public class UpdateChatReadResponse : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// All four backing fields start at their type defaults, which match their DefaultValue
    /// attributes, so an untouched response serializes to zero bytes.
    /// </summary>
    private uint _MessageNo;
    private bool _IsSuccessful;
    private ProtoBuf.Message.bcl.Guid _ChatId;
    private ProtoBuf.Message.bcl.Guid _MessageId;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// False is never written, while true is written as 0x10 0x01. A response read from empty input
    /// reports false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSuccessful
    {
        get { return _IsSuccessful; }
        set { _IsSuccessful = value; }
    }

    /// <summary>
    /// Field 3. A null id is omitted on write and reads back as null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ChatId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ChatId
    {
        get { return _ChatId; }
        set { _ChatId = value; }
    }

    /// <summary>
    /// Field 4. It follows the same null-means-absent rule as ChatId.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"MessageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid MessageId
    {
        get { return _MessageId; }
        set { _MessageId = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Asks for a ChatControlType action, naming a participant and a chat, with MessageNo in field 1.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatControlRequest")]
public class ChatControlRequest : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    /// <summary>
    /// Starts at the zero value of ChatControlType, since no initializer is given.
    /// </summary>
    private ProtoBuf.Message.ChatControlType _ChatControl;
    private ProtoBuf.Message.bcl.Guid _ParticipantId;
    private ProtoBuf.Message.bcl.Guid _ChatId;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// Sent as a varint under field 2 unless it equals ChatControlNone, in which case the field is
    /// left out.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChatControl", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ChatControlType.ChatControlNone)]
    public ChatControlType ChatControl
    {
        get { return _ChatControl; }
        set { _ChatControl = value; }
    }

    /// <summary>
    /// Field 3. A null participant id is not written.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ParticipantId
    {
        get { return _ParticipantId; }
        set { _ParticipantId = value; }
    }

    /// <summary>
    /// Field 4. The chat id comes after the participant in numbering, although nothing here
    /// enforces that either of them is set.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"ChatId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ChatId
    {
        get { return _ChatId; }
        set { _ChatId = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Holds only MessageNo and a success flag. A response with MessageNo 0 and IsSuccessful false
/// serializes to zero bytes, so it is indistinguishable on the wire from an empty message.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatControlResponse")]
public class ChatControlResponse : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    private bool _IsSuccessful;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// Field 2. Only true produces bytes (0x10 0x01).
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool IsSuccessful
    {
        get { return _IsSuccessful; }
        set { _IsSuccessful = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Broadcasts a ChatControlType for a chat, without a MessageNo or participant. Here ChatControl is
/// field 1, not field 2 as in ChatControlRequest, because field numbers are assigned per message.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ChatControlNotification")]
public class ChatControlNotification : global::ProtoBuf.IExtensible
{
    private ProtoBuf.Message.ChatControlType _ChatControl;
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ChatControl", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ChatControlType.ChatControlNone)]
    public ChatControlType ChatControl
    {
        get { return _ChatControl; }
        set { _ChatControl = value; }
    }

    /// <summary>
    /// Field 2. A null chat id is omitted, and a notification without it reads back with ChatId
    /// null.
    /// </summary>
    private ProtoBuf.Message.bcl.Guid _ChatId;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ChatId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ChatId
    {
        get { return _ChatId; }
        set { _ChatId = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// A plain two-coordinate point. A point at (0, 0) writes no fields, and empty input reads back as
/// (0, 0).
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"TOPoint")]
public class TOPoint : global::ProtoBuf.IExtensible
{
    private double _X;
    private double _Y;
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// Field 1. It is omitted when the value is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double X
    {
        get { return _X; }
        set { _X = value; }
    }

    /// <summary>
    /// Field 2. It is omitted when the value is 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Y
    {
        get { return _Y; }
        set { _Y = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Wraps a repeated list of TOPoint so that a sequence of points can travel as one message.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PointList")]
public class PointList : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Never null and filled in place on read. The order of the points is kept exactly as written.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoBuf.Message.TOPoint> _Points = new global::System.Collections.Generic.List<ProtoBuf.Message.TOPoint>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Points", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoBuf.Message.TOPoint> Points
    {
        get { return _Points; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// A point that also carries a pen status. It is a separate class from TOPoint, not derived from
/// it, so the two are not interchangeable in C# even though fields 1 and 2 line up.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StylusPoint")]
public class StylusPoint : global::ProtoBuf.IExtensible
{
    private double _X;
    private double _Y;
    /// <summary>
    /// Initialised to UnknownStylusStatus (5), the same as the DefaultValue below. A message
    /// without field 3 therefore reads back as 5, whereas without this initializer it would read
    /// back as StylusPointInit (0).
    /// </summary>
    private ProtoBuf.Message.StylusPoint.StylusStatus _Status = ProtoBuf.Message.StylusPoint.StylusStatus.UnknownStylusStatus;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double X
    {
        get { return _X; }
        set { _X = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Y
    {
        get { return _Y; }
        set { _Y = value; }
    }

    /// <summary>
    /// Only values other than UnknownStylusStatus are written. Example: StylusPointInit (0) differs
    /// from the default, so it is sent as tag 0x18 (field 3, varint) followed by 0x00, while status
    /// 5 produces no bytes.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Status", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(StylusPoint.StylusStatus.UnknownStylusStatus)]
    public ProtoBuf.Message.StylusPoint.StylusStatus Status
    {
        get { return _Status; }
        set { _Status = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

    /// <summary>
    /// Values run from 0 to 5. The value treated as "not given" is UnknownStylusStatus at 5, not
    /// the zero member StylusPointInit.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"StylusStatus")]
    public enum StylusStatus
	{
			
[global::ProtoBuf.ProtoEnum(Name=@"StylusPointInit", Value=0)]
  StylusPointInit = 0,
			
[global::ProtoBuf.ProtoEnum(Name=@"StylusPointStart", Value=1)]
  StylusPointStart = 1,
			
[global::ProtoBuf.ProtoEnum(Name=@"StylusPointMove", Value=2)]
  StylusPointMove = 2,
			
[global::ProtoBuf.ProtoEnum(Name=@"StylusPointEnd", Value=3)]
  StylusPointEnd = 3,
			
[global::ProtoBuf.ProtoEnum(Name=@"StylusPointNone", Value=4)]
  StylusPointNone = 4,
			
[global::ProtoBuf.ProtoEnum(Name=@"UnknownStylusStatus", Value=5)]
  UnknownStylusStatus = 5
	}
}

/// <summary>
/// One drawn stroke: its drawing attributes plus the ordered stylus points that make it up.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Stroke")]
public class Stroke : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Created with the stroke and never reassigned. Points are appended in wire order when the
    /// stroke is read.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoBuf.Message.StylusPoint> _StylusPoints = new global::System.Collections.Generic.List<ProtoBuf.Message.StylusPoint>();
    /// <summary>
    /// Field 2, even though it is declared first. Each StylusPoint is written as a nested
    /// sub-message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, Name=@"StylusPoints", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoBuf.Message.StylusPoint> StylusPoints
    {
        get { return _StylusPoints; }
    }

    /// <summary>
    /// Null until set. A stroke read without field 1 has no attributes, so callers need to handle
    /// null here.
    /// </summary>
    private ProtoBuf.Message.DrawingAttributes _DrawingAttributes;
    /// <summary>
    /// Field 1, written as a nested DrawingAttributes message only when it is not null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DrawingAttributes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.DrawingAttributes DrawingAttributes
    {
        get { return _DrawingAttributes; }
        set { _DrawingAttributes = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Top level of the stroke nesting: a repeated list of Strokes, each holding its own StylusPoints.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StrokeCollection")]
public class StrokeCollection : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Never null. A collection with no strokes serializes to zero bytes and reads back as an empty
    /// list.
    /// </summary>
    private readonly global::System.Collections.Generic.List<ProtoBuf.Message.Stroke> _Strokes = new global::System.Collections.Generic.List<ProtoBuf.Message.Stroke>();
    [global::ProtoBuf.ProtoMember(1, Name=@"Strokes", DataFormat = global::ProtoBuf.DataFormat.Default)]
    public global::System.Collections.Generic.List<ProtoBuf.Message.Stroke> Strokes
    {
        get { return _Strokes; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Groups two colours and a height and width for a stroke.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DrawingAttributes")]
public class DrawingAttributes : global::ProtoBuf.IExtensible
{
    /// <summary>
    /// Null until set. It is written as a nested Color message under field 1.
    /// </summary>
    private ProtoBuf.Message.Color _Color;
    /// <summary>
    /// Null until set, under field 2. Assigning one Color instance to both properties is allowed:
    /// it is written twice and comes back as two separate objects.
    /// </summary>
    private ProtoBuf.Message.Color _OutlineColor;
    private double _Height;
    private double _Width;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Color", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.Color Color
    {
        get { return _Color; }
        set { _Color = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OutlineColor", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.Color OutlineColor
    {
        get { return _OutlineColor; }
        set { _OutlineColor = value; }
    }

    /// <summary>
    /// Field 3. A zero height is omitted and reads back as 0.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Height
    {
        get { return _Height; }
        set { _Height = value; }
    }

    /// <summary>
    /// Field 4, following the same zero-means-absent rule as Height.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Width
    {
        get { return _Width; }
        set { _Width = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Four colour channels held as uint values and sent as varints. The setters store any uint as
/// given, so no 0–255 range is enforced here. Example: A = 255 is written as 0x08 0xFF 0x01, and a
/// colour with all four channels at 0 writes no bytes.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Color")]
public class Color : global::ProtoBuf.IExtensible
{
    private uint _A;
    private uint _R;
    private uint _G;
    private uint _B;
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// Field 1. A is numbered first, before R, G and B.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"A", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint A
    {
        get { return _A; }
        set { _A = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"R", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint R
    {
        get { return _R; }
        set { _R = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"G", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint G
    {
        get { return _G; }
        set { _G = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"B", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint B
    {
        get { return _B; }
        set { _B = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Describes a view position: a file, a page and an optional note file identified by Guid, plus a
/// view box and a freeze-pane rectangle.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Navigation")]
public class Navigation : global::ProtoBuf.IExtensible
{
    private ProtoBuf.Message.bcl.Guid _FileId;
    private ProtoBuf.Message.bcl.Guid _PageId;
    /// <summary>
    /// Null until set. When present, it is written as a nested ProtobufRect under field 3.
    /// </summary>
    private ProtoBuf.Message.ProtobufRect _ViewBox;
    private ProtoBuf.Message.bcl.Guid _NoteFileId;
    /// <summary>
    /// Field 5, which uses the same rectangle type as ViewBox. Either rectangle may be absent
    /// independently of the other.
    /// </summary>
    private ProtoBuf.Message.ProtobufRect _FreezePane;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"FileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid FileId
    {
        get { return _FileId; }
        set { _FileId = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PageId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid PageId
    {
        get { return _PageId; }
        set { _PageId = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ViewBox", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.ProtobufRect ViewBox
    {
        get { return _ViewBox; }
        set { _ViewBox = value; }
    }

    /// <summary>
    /// Field 4, which comes after ViewBox in numbering although it holds an id like FileId and
    /// PageId.
    /// </summary>
    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"NoteFileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid NoteFileId
    {
        get { return _NoteFileId; }
        set { _NoteFileId = value; }
    }

    [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"FreezePane", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.ProtobufRect FreezePane
    {
        get { return _FreezePane; }
        set { _FreezePane = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// A rectangle whose fields are numbered Height, Width, X, Y in that order. A rectangle with all
/// four values at zero serializes to zero bytes.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ProtobufRect")]
public class ProtobufRect : global::ProtoBuf.IExtensible
{
    private double _Height;
    private double _Width;
    private double _X;
    private double _Y;
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// Field 1. Height is numbered before the position coordinates.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Height", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Height
    {
        get { return _Height; }
        set { _Height = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Width", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Width
    {
        get { return _Width; }
        set { _Width = value; }
    }

    /// <summary>
    /// Field 3. X and Y take the two highest numbers in this message.
    /// </summary>
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"X", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double X
    {
        get { return _X; }
        set { _X = value; }
    }

    [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"Y", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(double))]
    public double Y
    {
        get { return _Y; }
        set { _Y = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Request carrying a MessageNo and two ids, ParticipantID in field 2 and ClientID in field 3.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CancelRaiseHand")]
public class CancelRaiseHand : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    private ProtoBuf.Message.bcl.Guid _ParticipantID;
    private ProtoBuf.Message.bcl.Guid _ClientID;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// Null until set, and omitted on write while null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ParticipantID
    {
        get { return _ParticipantID; }
        set { _ParticipantID = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ClientID
    {
        get { return _ClientID; }
        set { _ClientID = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Returns a CancelRaiseHandResult with the MessageNo. The backing field has no initializer, so it
/// starts at that enum's zero value. The field is left out on write when it equals Unknown.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CancelRaiseHandResponse")]
public class CancelRaiseHandResponse : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    private ProtoBuf.Message.CancelRaiseHandResult _OperationResult;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(CancelRaiseHandResult.Unknown)]
    public CancelRaiseHandResult OperationResult
    {
        get { return _OperationResult; }
        set { _OperationResult = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Carries the same two ids as CancelRaiseHand but at fields 1 and 2, because there is no
/// MessageNo. Bytes from the request, if read as this notification, would put ParticipantID into
/// ClientID, and the request's MessageNo would be kept only as an unknown field 1 entry.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CancelRaiseHandNotification")]
public class CancelRaiseHandNotification : global::ProtoBuf.IExtensible
{
    private ProtoBuf.Message.bcl.Guid _ParticipantID;
    private ProtoBuf.Message.bcl.Guid _ClientID;
    private global::ProtoBuf.IExtension extensionObject;

    /// <summary>
    /// Field 1. It is omitted while null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ParticipantID
    {
        get { return _ParticipantID; }
        set { _ParticipantID = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ClientID
    {
        get { return _ClientID; }
        set { _ClientID = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Uses exactly the same field numbers and types as CancelRaiseHand. Bytes written by either class
/// read cleanly as the other, since protocol buffers put no type tag in the data, so the receiver
/// has to pick the class from context outside these bytes.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ApproveRaiseHand")]
public class ApproveRaiseHand : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    private ProtoBuf.Message.bcl.Guid _ParticipantID;
    private ProtoBuf.Message.bcl.Guid _ClientID;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ParticipantID
    {
        get { return _ParticipantID; }
        set { _ParticipantID = value; }
    }

    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ClientID
    {
        get { return _ClientID; }
        set { _ClientID = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Pairs the MessageNo with an ApproveRaiseHandResult. It is laid out like CancelRaiseHandResponse,
/// but it uses its own result enum type.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ApproveRaiseHandResponse")]
public class ApproveRaiseHandResponse : global::ProtoBuf.IExtensible
{
    private uint _MessageNo;
    private ProtoBuf.Message.ApproveRaiseHandResult _OperationResult;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(uint))]
    public uint MessageNo
    {
        get { return _MessageNo; }
        set { _MessageNo = value; }
    }

    /// <summary>
    /// Omitted when it equals ApproveRaiseHandResult.Unknown. Any other value is written as its
    /// integer varint under field 2.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(ApproveRaiseHandResult.Unknown)]
    public ApproveRaiseHandResult OperationResult
    {
        get { return _OperationResult; }
        set { _OperationResult = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

/// <summary>
/// Same layout as CancelRaiseHandNotification, with ParticipantID as field 1 and ClientID as field
/// 2. As with the request pair, only context tells the two apart.
/// </summary>
[global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ApproveRaiseHandNotification")]
public class ApproveRaiseHandNotification : global::ProtoBuf.IExtensible
{
    private ProtoBuf.Message.bcl.Guid _ParticipantID;
    private ProtoBuf.Message.bcl.Guid _ClientID;
    private global::ProtoBuf.IExtension extensionObject;

    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ParticipantID
    {
        get { return _ParticipantID; }
        set { _ParticipantID = value; }
    }

    /// <summary>
    /// Field 2. A null client id is omitted and reads back as null.
    /// </summary>
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public ProtoBuf.Message.bcl.Guid ClientID
    {
        get { return _ClientID; }
        set { _ClientID = value; }
    }

    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
}

}
