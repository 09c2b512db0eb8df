namespace ProtoBuf.Message
{
    /// <summary>
    /// Sets the presenter priority of the presenter sync mode.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PresenterSyncModeRequest")]
    public class PresenterSyncModeRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is left off the wire. Values up to 127 take one byte.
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
        /// Priority 0 is not written, so a request that sets priority 0 carries only MessageNo and
        /// reads back as 0.
        /// </summary>
        private uint _PresenterPriority = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"PresenterPriority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint PresenterPriority
        {
            get { return _PresenterPriority; }
            set { _PresenterPriority = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers PresenterSyncModeRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PresenterSyncModeResponse")]
    public class PresenterSyncModeResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Not written when 0.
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
        /// False is the default and is not written, so an absent field reads as a failure.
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
    /// Tells the room the new presenter priority.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PresenterSyncModeNotification")]
    public class PresenterSyncModeNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// PresenterPriority is field 1 here but field 2 in the request. Copy the value by
        /// property, not by bytes.
        /// </summary>
        private uint _PresenterPriority = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"PresenterPriority", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint PresenterPriority
        {
            get { return _PresenterPriority; }
            set { _PresenterPriority = value; }
        }
        /// <summary>
        /// Keeps fields this class does not know so they are written back out unchanged.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Sets how many videos participants and facilitators see.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetVideoDisplayNumberRequest")]
    public class SetVideoDisplayNumberRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is not written.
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
        /// A uint cannot carry a negative count. 0 is not written, so a request that sets both
        /// numbers to 0 carries only MessageNo.
        /// </summary>
        private uint _ParticipantNumber = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ParticipantNumber
        {
            get { return _ParticipantNumber; }
            set { _ParticipantNumber = value; }
        }
        /// <summary>
        /// Field 3, written as a plain varint. A count of 4 takes one byte and 200 takes two.
        /// </summary>
        private uint _FacilitatorNumber = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FacilitatorNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint FacilitatorNumber
        {
            get { return _FacilitatorNumber; }
            set { _FacilitatorNumber = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers SetVideoDisplayNumberRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetVideoDisplayNumberResponse")]
    public class SetVideoDisplayNumberResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Not written when 0.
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
        /// False is left off the wire.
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
    /// Tells the controlling clients both display numbers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoDisplayNumberForControlNotification")]
    public class VideoDisplayNumberForControlNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// ParticipantNumber is field 1 here but field 2 in SetVideoDisplayNumberRequest, so the
        /// two cannot share bytes.
        /// </summary>
        private uint _ParticipantNumber = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint ParticipantNumber
        {
            get { return _ParticipantNumber; }
            set { _ParticipantNumber = value; }
        }
        /// <summary>
        /// Field 2 here, field 3 in the request. 0 is not written.
        /// </summary>
        private uint _FacilitatorNumber = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FacilitatorNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint FacilitatorNumber
        {
            get { return _FacilitatorNumber; }
            set { _FacilitatorNumber = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells a client how many videos it shows.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoDisplayNumberNotification")]
    public class VideoDisplayNumberNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// One count for the receiving client instead of both. 0 is the default and is not written,
        /// so a zero count arrives as an empty message.
        /// </summary>
        private uint _DisplayNumber = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DisplayNumber", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint DisplayNumber
        {
            get { return _DisplayNumber; }
            set { _DisplayNumber = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Sets the video screen size of a participant.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetVideoScreenSizeRequest")]
    public class SetVideoScreenSizeRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is not written.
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
        /// The participant id is a nested message under field 2. Null leaves it out, and a reader
        /// gets null.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantId = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantId
        {
            get { return _ParticipantId; }
            set { _ParticipantId = value; }
        }
        /// <summary>
        /// VideoScreenSizeNone is the default and is not written, so a reader cannot tell it from a
        /// size that was never set.
        /// </summary>
        private VideoScreenSizeType _VideoScreenSize = VideoScreenSizeType.VideoScreenSizeNone;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"VideoScreenSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoScreenSizeType.VideoScreenSizeNone)]
        public VideoScreenSizeType VideoScreenSize
        {
            get { return _VideoScreenSize; }
            set { _VideoScreenSize = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers SetVideoScreenSizeRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetVideoScreenSizeResponse")]
    public class SetVideoScreenSizeResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Not written when 0.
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
        /// False is left off the wire, so an absent field reads as a failure.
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
    /// Tells a participant its new video screen size.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SetVideoScreenSizeNotification")]
    public class SetVideoScreenSizeNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 here, field 3 in the request. VideoScreenSizeNone is not written, so that
        /// setting arrives as an empty message.
        /// </summary>
        private VideoScreenSizeType _VideoScreenSize = VideoScreenSizeType.VideoScreenSizeNone;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"VideoScreenSize", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoScreenSizeType.VideoScreenSizeNone)]
        public VideoScreenSizeType VideoScreenSize
        {
            get { return _VideoScreenSize; }
            set { _VideoScreenSize = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Sets the video auto switching of the meeting.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoAutoSwitchingRequest")]
    public class VideoAutoSwitchingRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is not written.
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
        /// Written as a nested message under field 2. Null leaves it out, so a request with no
        /// setting carries only MessageNo and a reader gets null.
        /// </summary>
        private VideoAutoSwitching _VideoAutoSwitching = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VideoAutoSwitching", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public VideoAutoSwitching VideoAutoSwitching
        {
            get { return _VideoAutoSwitching; }
            set { _VideoAutoSwitching = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers VideoAutoSwitchingRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoAutoSwitchingResponse")]
    public class VideoAutoSwitchingResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Not written when 0.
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
        /// False is left off the wire.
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
    /// Tells the room the new video auto switching.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoAutoSwitchingNotification")]
    public class VideoAutoSwitchingNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 here, field 2 in the request. Null is not written, and the notification then
        /// encodes to zero bytes.
        /// </summary>
        private VideoAutoSwitching _VideoAutoSwitching = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"VideoAutoSwitching", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public VideoAutoSwitching VideoAutoSwitching
        {
            get { return _VideoAutoSwitching; }
            set { _VideoAutoSwitching = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Changes the video control mode of the meeting.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoControlModeChangedRequest")]
    public class VideoControlModeChangedRequest : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// 0 is the default and is not written.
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
        /// None is the default and is not written, so a request for None reads back the same as one
        /// without a mode.
        /// </summary>
        private VideoControlMode _VideoControlMode = VideoControlMode.None;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"VideoControlMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoControlMode.None)]
        public VideoControlMode VideoControlMode
        {
            get { return _VideoControlMode; }
            set { _VideoControlMode = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers VideoControlModeChangedRequest.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoControlModeChangedResponse")]
    public class VideoControlModeChangedResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Not written when 0.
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
        /// False is left off the wire, and an absent field reads as a failure.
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
    /// Tells the room the new video control mode.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VideoControlModeChangedNotification")]
    public class VideoControlModeChangedNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Field 1 here, field 2 in the request. None is not written, so that mode arrives as an
        /// empty message.
        /// </summary>
        private VideoControlMode _VideoControlMode = VideoControlMode.None;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"VideoControlMode", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(VideoControlMode.None)]
        public VideoControlMode VideoControlMode
        {
            get { return _VideoControlMode; }
            set { _VideoControlMode = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
