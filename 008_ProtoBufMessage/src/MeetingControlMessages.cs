/*
 * Defines protobuf-net message contracts for meeting control: muting all cameras or microphones,
 * switching one participant's microphone or camera, ordering the video display priority list,
 * showing or hiding a share note, start-meeting data and a start-record request. Each class is a
 * plain property bag. protobuf-net creates it through the parameterless constructor and fills
 * properties by their declared field numbers, so the numbers, not the property names, define the
 * wire format. Classes whose names pair as Request, Response and Notification share property names
 * but not always field numbers. Each class keeps an extension store, so fields it does not declare
 * survive a read and rewrite.
 */
using System.ComponentModel;
using ProtoBuf.Message.bcl;

namespace ProtoBuf.Message
{    
    [global::ProtoBuf.ProtoContract(Name=@"ServerCameraMuteAll")]
    [global::System.Serializable]
    public partial class ServerCameraMuteAll : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// protobuf-net creates the instance with this constructor before assigning fields read
        /// from the wire, so any field missing from the payload keeps its initial value.
        /// </summary>
        public ServerCameraMuteAll() {}
        
        /// <summary>
        /// Backing field for wire field 1. A value of 0 is both the C# default and the declared
        /// default, so MessageNo 0 writes no field 1, and a reader that finds no field 1 gets 0
        /// again.
        /// </summary>
        private uint _MessageNo;
        /// <summary>
        /// The field number is the wire identity. Renaming the property is harmless, but changing 1
        /// breaks exchange with peers that still use it. TwosComplement on a uint is a plain
        /// varint: 5 takes one byte and 300 takes two.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// Stays null until the serializer meets a field number this contract does not declare, or
        /// until code asks for the store with createIfMissing true. The store holds those unknown
        /// fields so they are written back out when the object is serialized again.
        /// </summary>
        private IExtension extensionObject;

        #region IExtensible Members

        /// <summary>
        /// Implemented explicitly, so callers reach it only through IExtensible, which is how
        /// protobuf-net calls it during reads and writes.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            // Passing the field by ref lets the helper create the store on first use and assign it
            // into this instance. With createIfMissing false and no store yet, the result is null.
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
      
    [global::ProtoBuf.ProtoContract(Name=@"ServerMuteAll")]
    [global::System.Serializable]
    public partial class ServerMuteAll : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same layout as ServerCameraMuteAll, with only a uint at field 1. For the same MessageNo
        /// the two produce identical bytes, so the payload alone cannot tell them apart. The
        /// message type has to be known some other way.
        /// </summary>
        public ServerMuteAll() {}
        
        /// <summary>
        /// Field 1 varint. Zero is not written, so a default instance serializes to zero bytes.
        /// </summary>
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        /// <summary>
        /// Same lazy extension-store pattern as every contract here.
        /// </summary>
        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"SetMicrophoneMuteRequest")]
    [global::System.Serializable]
    public partial class SetMicrophoneMuteRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries a message number, a participant identifier and the desired microphone state in
        /// fields 1 to 3.
        /// </summary>
        public SetMicrophoneMuteRequest() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// ParticipantID is field 2 here but field 1 in SetMicrophoneMuteNotification. Code that
        /// moves data between the two must copy by property, never by raw field number.
        /// </summary>
        private Guid _ParticipantID;
        /// <summary>
        /// The null default marks the identifier as optional. When it is unset, nothing is written
        /// for field 2, and a reader that finds no field 2 leaves the property at its initial
        /// value.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        /// <summary>
        /// False equals the declared default and is not written. A receiver cannot tell an explicit
        /// false from an absent field 3, because both read as false.
        /// </summary>
        private bool _MicOn;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"MicOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool MicOn
        {
          get { return _MicOn; }
          set { _MicOn = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetMicrophoneMuteResponse")]
    [global::System.Serializable]
    public partial class SetMicrophoneMuteResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Fields 1 and 2 match the request's numbering, but field 3 is IsSuccessful instead of
        /// MicOn. Request bytes decoded with this type would therefore read MicOn as IsSuccessful.
        /// </summary>
        public SetMicrophoneMuteResponse() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// Same optional identifier at field 2 as in the request, so a handler can copy it across
        /// unchanged.
        /// </summary>
        private Guid _ParticipantID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        /// <summary>
        /// False is not written. A response with no field 3 reads as IsSuccessful false, the same
        /// as an explicit failure.
        /// </summary>
        private bool _IsSuccessful;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
          get { return _IsSuccessful; }
          set { _IsSuccessful = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetMicrophoneMuteNotification")]
    [global::System.Serializable]
    public partial class SetMicrophoneMuteNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Has no message number. ParticipantID moves to field 1 and MicOn to field 2, so this
        /// layout differs from both the request and the response.
        /// </summary>
        public SetMicrophoneMuteNotification() {}
        
        private Guid _ParticipantID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        /// <summary>
        /// As in the request, false is omitted and an absent field 2 reads as false.
        /// </summary>
        private bool _MicOn;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"MicOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool MicOn
        {
          get { return _MicOn; }
          set { _MicOn = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetVideoChannelRequest")]
    [global::System.Serializable]
    public partial class SetVideoChannelRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same field numbers and types as SetMicrophoneMuteRequest, with CameraOn in place of
        /// MicOn. The two payloads are byte-for-byte interchangeable for equal values.
        /// </summary>
        public SetVideoChannelRequest() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private Guid _ParticipantID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        /// <summary>
        /// Field 3 boolean. False is omitted on the wire and an absent field reads as false.
        /// </summary>
        private bool _CameraOn;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"CameraOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool CameraOn
        {
          get { return _CameraOn; }
          set { _CameraOn = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetVideoChannelResponse")]
    [global::System.Serializable]
    public partial class SetVideoChannelResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Identical layout to SetMicrophoneMuteResponse: uint at 1, identifier at 2, success flag
        /// at 3.
        /// </summary>
        public SetVideoChannelResponse() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private Guid _ParticipantID;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        /// <summary>
        /// False is not written, so a missing field 3 is read as an unsuccessful result.
        /// </summary>
        private bool _IsSuccessful;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
          get { return _IsSuccessful; }
          set { _IsSuccessful = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetVideoChannelNotification")]
    [global::System.Serializable]
    public partial class SetVideoChannelNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Like SetMicrophoneMuteNotification, it has no message number and puts the identifier at
        /// field 1. It also carries a display priority at field 3.
        /// </summary>
        public SetVideoChannelNotification() {}
        
        private Guid _ParticipantID;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid ParticipantID
        {
          get { return _ParticipantID; }
          set { _ParticipantID = value; }
        }
        private bool _CameraOn;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"CameraOn", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool CameraOn
        {
          get { return _CameraOn; }
          set { _CameraOn = value; }
        }
        /// <summary>
        /// Varint uint at field 3. Zero matches the declared default and is not written, so a
        /// priority of 0 and a missing priority read the same.
        /// </summary>
        private uint _VideoDisplayPriority;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"VideoDisplayPriority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint VideoDisplayPriority
        {
          get { return _VideoDisplayPriority; }
          set { _VideoDisplayPriority = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"SetVideoDisplayPriorityRequest")]
    [global::System.Serializable]
    public partial class SetVideoDisplayPriorityRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries a message number and an ordered list of participant identifiers.
        /// </summary>
        public SetVideoDisplayPriorityRequest() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// The list is readonly and has only a getter. On read, protobuf-net adds decoded items to
        /// this existing instance, so callers also fill it with Add instead of assigning a new
        /// list. Wire order is kept, duplicates stay as separate entries, and an empty list writes
        /// no field 2.
        /// </summary>
        private readonly System.Collections.Generic.List<Guid> _VideoDisplayPriorityList = new System.Collections.Generic.List<Guid>();
        /// <summary>
        /// A repeated member has no IsRequired or DefaultValue. Each element is written as its own
        /// field 2 entry, in list order.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"VideoDisplayPriorityList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<Guid> VideoDisplayPriorityList
        {
          get { return _VideoDisplayPriorityList; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"SetVideoDisplayPriorityResponse")]
    [global::System.Serializable]
    public partial class SetVideoDisplayPriorityResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Moves the list to field 3 and puts IsSuccessful at field 2. Request bytes read with this
        /// type would land the identifiers in the wrong member.
        /// </summary>
        public SetVideoDisplayPriorityResponse() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// False is omitted, so a response with no field 2 reads as unsuccessful.
        /// </summary>
        private bool _IsSuccessful;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsSuccessful
        {
          get { return _IsSuccessful; }
          set { _IsSuccessful = value; }
        }
        /// <summary>
        /// Same in-place fill semantics as the request's list. Its items are appended in wire
        /// order, starting from the empty list created here.
        /// </summary>
        private readonly System.Collections.Generic.List<Guid> _VideoDisplayPriorityList = new System.Collections.Generic.List<Guid>();
        [global::ProtoBuf.ProtoMember(3, Name=@"VideoDisplayPriorityList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public System.Collections.Generic.List<Guid> VideoDisplayPriorityList
        {
          get { return _VideoDisplayPriorityList; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"RequestShowShareNote")]
    [global::System.Serializable]
    public partial class RequestShowShareNote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries only MessageNo at field 1. Its bytes are indistinguishable from
        /// RequestHideShareNote and from the two mute-all messages with the same number.
        /// </summary>
        public RequestShowShareNote() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"RequestShowShareNoteResponse")]
    [global::System.Serializable]
    public partial class RequestShowShareNoteResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Pairs the message number with a result code from the nested enum.
        /// </summary>
        public RequestShowShareNoteResponse() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// Backing field starts at 0, which is Unknown, so a fresh response reports Unknown until a
        /// result is set.
        /// </summary>
        private RequestShowShareNoteResult _OperationResult;
        /// <summary>
        /// An enum with TwosComplement is written as the varint of its int value. Success (1) and
        /// NoRights (2) take one byte, while ServerError (-1) is sign-extended to ten bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestShowShareNoteResult.Unknown)]
        public RequestShowShareNoteResult OperationResult
        {
          get { return _OperationResult; }
          set { _OperationResult = value; }
        }

        /// <summary>
        /// Nested type, referred to from outside as
        /// RequestShowShareNoteResponse.RequestShowShareNoteResult. Each ProtoEnum pins a wire
        /// value to a member, so renumbering a member changes what peers decode.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RequestShowShareNoteResult")]
        public enum RequestShowShareNoteResult
        {
            [global::ProtoBuf.ProtoEnum(Name=@"ServerError", Value=-1)]
            ServerError = -1,
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
            NoRights = 2
        }

        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"ShowShareNoteNotification")]
    [global::System.Serializable]
    public partial class ShowShareNoteNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Declares no fields. It serializes to zero bytes unless its extension store holds fields,
        /// so only its type tells a receiver anything.
        /// </summary>
        public ShowShareNoteNotification() {}
        
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"RequestHideShareNote")]
    [global::System.Serializable]
    public partial class RequestHideShareNote : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same single-field layout as RequestShowShareNote, so the two requests produce identical
        /// bytes for the same number.
        /// </summary>
        public RequestHideShareNote() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"RequestHideShareNoteResponse")]
    [global::System.Serializable]
    public partial class RequestHideShareNoteResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Mirrors RequestShowShareNoteResponse in layout and enum values. Its nested enum is a
        /// separate type, though, so converting a value between the two needs a cast.
        /// </summary>
        public RequestHideShareNoteResponse() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        private RequestHideShareNoteResult _OperationResult;
        /// <summary>
        /// Varint of the enum's int. -1 takes ten bytes, and Unknown (0) is omitted and read back
        /// as Unknown.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestHideShareNoteResult.Unknown)]
        public RequestHideShareNoteResult OperationResult
        {
          get { return _OperationResult; }
          set { _OperationResult = value; }
        }

        /// <summary>
        /// Same wire values as the show-note result enum: -1, 0, 1 and 2.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RequestHideShareNoteResult")]
        public enum RequestHideShareNoteResult
        {
            [global::ProtoBuf.ProtoEnum(Name=@"ServerError", Value=-1)]
            ServerError = -1,
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
            NoRights = 2
        }

        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"HideShareNoteNotification")]
    [global::System.Serializable]
    public partial class HideShareNoteNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field-less like ShowShareNoteNotification. An empty instance of either serializes to the
        /// same zero bytes.
        /// </summary>
        public HideShareNoteNotification() {}
        
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"StartMeetingData")]
    [global::System.Serializable]
    public partial class StartMeetingData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Pairs a 64-bit identifier with a client identifier string.
        /// </summary>
        public StartMeetingData() {}

        /// <summary>
        /// Field 1 long written as a varint. Zero is omitted, and negative values are sign-extended
        /// to ten bytes.
        /// </summary>
        private long _DataId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long DataId
        {
          get { return _DataId; }
          set { _DataId = value; }
        }
        /// <summary>
        /// Declared between DataId and ClientID. Declaration order has no effect on output, because
        /// protobuf-net writes fields in ascending field-number order.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Starts as "" to match DefaultValue(""). An empty ClientID is not written, and a reader
        /// that finds no field 2 leaves it as "" rather than null.
        /// </summary>
        private string _ClientID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClientID
        {
          get { return _ClientID; }
          set { _ClientID = value; }
        }

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
  
    [global::ProtoBuf.ProtoContract(Name=@"StartMeetingNotificationData")]
    [global::System.Serializable]
    public partial class StartMeetingNotificationData : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Declares fields 1 to 6 and 9 to 12. Numbers 7 and 8 are not declared, so any such fields
        /// received go to the extension store and are re-emitted. A property later added with
        /// either number would start taking those values.
        /// </summary>
        public StartMeetingNotificationData() {}
        
        /// <summary>
        /// Long at field 1 with the same varint rules as DataId: zero is omitted and a negative
        /// value takes ten bytes.
        /// </summary>
        private long _CurrentMessageId;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"CurrentMessageId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long CurrentMessageId
        {
          get { return _CurrentMessageId; }
          set { _CurrentMessageId = value; }
        }
        /// <summary>
        /// Empty-string default, as in StartMeetingData. An absent field 2 reads as "".
        /// </summary>
        private string _ClientID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClientID
        {
          get { return _ClientID; }
          set { _ClientID = value; }
        }
        private Guid _SenderUserId;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"SenderUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid SenderUserId
        {
          get { return _SenderUserId; }
          set { _SenderUserId = value; }
        }
        /// <summary>
        /// Long at field 4. Zero is omitted on the wire and reads back as 0.
        /// </summary>
        private long _SenderDataId;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"SenderDataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long SenderDataId
        {
          get { return _SenderDataId; }
          set { _SenderDataId = value; }
        }
        private DateTime _StartTime;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"StartTime", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public DateTime StartTime
        {
          get { return _StartTime; }
          set { _StartTime = value; }
        }
        /// <summary>
        /// String at field 6. It starts as "" and is omitted when empty.
        /// </summary>
        private string _MeetingCode = "";
        [global::ProtoBuf.ProtoMember(6, IsRequired = false, Name=@"MeetingCode", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string MeetingCode
        {
          get { return _MeetingCode; }
          set { _MeetingCode = value; }
        }
        /// <summary>
        /// Field 9 is the first number after the undeclared 7 and 8.
        /// </summary>
        private Guid _FileId;
        [global::ProtoBuf.ProtoMember(9, IsRequired = false, Name=@"FileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid FileId
        {
          get { return _FileId; }
          set { _FileId = value; }
        }
        /// <summary>
        /// Identifier at field 10, optional like the other identifiers here.
        /// </summary>
        private Guid _PresenterUserId;
        [global::ProtoBuf.ProtoMember(10, IsRequired = false, Name=@"PresenterUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid PresenterUserId
        {
          get { return _PresenterUserId; }
          set { _PresenterUserId = value; }
        }
        private Navigation _Navigation;
        [global::ProtoBuf.ProtoMember(11, IsRequired = false, Name=@"Navigation", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Navigation Navigation
        {
          get { return _Navigation; }
          set { _Navigation = value; }
        }
        /// <summary>
        /// Field 12 is the highest number in this contract.
        /// </summary>
        private Guid _PresenterUserClientId;
        [global::ProtoBuf.ProtoMember(12, IsRequired = false, Name=@"PresenterUserClientId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public Guid PresenterUserClientId
        {
          get { return _PresenterUserClientId; }
          set { _PresenterUserClientId = value; }
        }
        private IExtension extensionObject;

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion

    }
    
    [global::ProtoBuf.ProtoContract(Name=@"RequestStartRecord")]
    [global::System.Serializable]
    public partial class RequestStartRecord : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Carries a message number and a profile string.
        /// </summary>
        public RequestStartRecord() {}
        
        private uint _MessageNo;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
          get { return _MessageNo; }
          set { _MessageNo = value; }
        }
        /// <summary>
        /// The extension store is declared before Profile. Output order still follows field
        /// numbers, so MessageNo is written first and Profile second.
        /// </summary>
        private IExtension extensionObject;
        /// <summary>
        /// Initialized to "" to match its declared default. An empty Profile writes no field 2, and
        /// an absent field reads back as "".
        /// </summary>
        private string _Profile = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"Profile", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Profile
        {
          get { return _Profile; }
          set { _Profile = value; }
        }

        #region IExtensible Members

        IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }

        #endregion
    }
}
