namespace ProtoBuf.Message
{
    /// <summary>
    /// Invites a TV conference by its invite id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InviteTVConferenceRequest")]
    public class InviteTVConferenceRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// InviteID uses field 2 and nothing uses 1 in this message. The number, not the property
        /// name, must match what the peer reads. An empty id is not written.
        /// </summary>
        private string _InviteID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers InviteTVConferenceRequest; InviteID repeats the invite it answers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"InviteTVConferenceResponse")]
    public class InviteTVConferenceResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 2, as in the request. Here InviteID is a string, unlike the int InviteID of the
        /// device and microphone messages.
        /// </summary>
        private string _InviteID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        /// <summary>
        /// False is the default and is left off the wire, so a failed answer carries only InviteID
        /// and an absent field reads as false.
        /// </summary>
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

    /// <summary>
    /// Asks the server to disconnect every TV conference of the meeting.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DisconnectTVConferencesRequest")]
    public class DisconnectTVConferencesRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// With no members this message encodes to zero bytes. Any fields a peer adds are kept in
        /// the extension object.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers DisconnectTVConferencesRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DisconnectTVConferencesResponse")]
    public class DisconnectTVConferencesResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// IsSuccessful is field 2 with nothing at 1. False is not written, so a failed answer is
        /// an empty message.
        /// </summary>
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

    /// <summary>
    /// Asks the server to disconnect the video device of one invite.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DisconnectVideoDeviceRequest")]
    public class DisconnectVideoDeviceRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// InviteID here is an int written as a plain varint. 0 is the default and is not written,
        /// and a negative id takes ten bytes.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers DisconnectVideoDeviceRequest; InviteID repeats the invite it answers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DisconnectVideoDeviceResponse")]
    public class DisconnectVideoDeviceResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same field number and format as in DisconnectVideoDeviceRequest.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        /// <summary>
        /// False is left off the wire, so an absent field reads as a failure.
        /// </summary>
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

    /// <summary>
    /// Asks the server to mute the microphone of one invite.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MuteMicRequest")]
    public class MuteMicRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Int, field 2, plain varint. 0 is not written, and a negative id takes ten bytes.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers MuteMicRequest; InviteID repeats the invite it answers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MuteMicResponse")]
    public class MuteMicResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same field number and format as in MuteMicRequest.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        /// <summary>
        /// False is not written, so a failed answer carries only InviteID.
        /// </summary>
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

    /// <summary>
    /// Asks the server to unmute the microphone of one invite.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UnmuteMicRequest")]
    public class UnmuteMicRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Int, field 2, plain varint. 0 is not written.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers UnmuteMicRequest; InviteID repeats the invite it answers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UnmuteMicResponse")]
    public class UnmuteMicResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Same field number and format as in UnmuteMicRequest.
        /// </summary>
        private int _InviteID = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"InviteID", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int InviteID
        {
            get { return _InviteID; }
            set { _InviteID = value; }
        }
        /// <summary>
        /// False is not written, and an absent field reads as a failure.
        /// </summary>
        private bool _IsSuccessful = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsSuccessful", DataFormat = global::ProtoBuf.DataFormat.Default)]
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

    /// <summary>
    /// Sends the status of the meeting's video devices, the same list the join response
    /// carries in VideoDeviceStatuses.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoDeviceStatusNotification")]
    public class VideoDeviceStatusNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Readonly with no setter. Deserializing adds items into this list instead of replacing
        /// it, so reading into an object that already holds entries appends to them.
        /// </summary>
        private readonly global::System.Collections.Generic.List<VideoDeviceStatus> _VideoDeviceStatuses = new global::System.Collections.Generic.List<VideoDeviceStatus>();
        /// <summary>
        /// Each item is written as its own field-1 entry, in list order. An empty list writes
        /// nothing, and a reader then gets an empty list, not null.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"VideoDeviceStatuses", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<VideoDeviceStatus> VideoDeviceStatuses
        {
            get { return _VideoDeviceStatuses; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
