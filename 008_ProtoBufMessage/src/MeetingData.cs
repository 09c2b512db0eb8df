namespace ProtoBuf.Message
{
    /// <summary>
    /// Ends the meeting, in the layout of StartMeetingData. IsDeleteData and IsObsoleteData say
    /// what becomes of the meeting's data.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EndMeetingData")]
    public class EndMeetingData : global::ProtoBuf.IExtensible
    {
        private long _DataId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long DataId
        {
            get { return _DataId; }
            set { _DataId = value; }
        }
        private string _ClientID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
        private bool _IsDeleteData = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"IsDeleteData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsDeleteData
        {
            get { return _IsDeleteData; }
            set { _IsDeleteData = value; }
        }
        private bool _IsObsoleteData = default;
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"IsObsoleteData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool IsObsoleteData
        {
            get { return _IsObsoleteData; }
            set { _IsObsoleteData = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells the room that the meeting has ended and who ended it.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EndMeetingNotificationData")]
    public class EndMeetingNotificationData : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _SenderUserId = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SenderUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderUserId
        {
            get { return _SenderUserId; }
            set { _SenderUserId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Leaves the meeting, in the layout of StartMeetingData.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LeaveData")]
    public class LeaveData : global::ProtoBuf.IExtensible
    {
        private long _DataId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"DataId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(long))]
        public long DataId
        {
            get { return _DataId; }
            set { _DataId = value; }
        }
        private string _ClientID = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ClientID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ClientID
        {
            get { return _ClientID; }
            set { _ClientID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells the room that a participant (SenderUserId) has left, in the layout of
    /// JoinNotifyData.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LeaveNotifyData")]
    public class LeaveNotifyData : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _SenderUserId = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"SenderUserId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderUserId
        {
            get { return _SenderUserId; }
            set { _SenderUserId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Removes a guest participant from the meeting, in the layout of BlockJoin.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KickGuest")]
    public class KickGuest : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _ParticipantId = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantId
        {
            get { return _ParticipantId; }
            set { _ParticipantId = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells a client it has been removed from the meeting and why. UnknownKickReason is the
    /// default and is not written, so DualJoin (0) is written like any other reason.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"KickNotifyData")]
    public class KickNotifyData : global::ProtoBuf.IExtensible
    {
        private KickReason _Reason = KickReason.UnknownKickReason;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"Reason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(KickReason.UnknownKickReason)]
        public KickReason Reason
        {
            get { return _Reason; }
            set { _Reason = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A system message of the meeting. It carries only its kind; fields sent by the server are
    /// kept in the extension object.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SysMsgData")]
    public class SysMsgData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells the clients to reload the meeting. It carries only its kind.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReLoadNotifyData")]
    public class ReLoadNotifyData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Asks the server to make every client reload the meeting. It carries only its kind.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestReload")]
    public class RequestReload : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The server's keep-alive ping. It carries only its kind; the client answers with
    /// PingResponseData.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PingNotifyData")]
    public class PingNotifyData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The client's answer to PingNotifyData. It carries only its kind.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PingResponseData")]
    public class PingResponseData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Asks to join the meeting's video conference. It carries only its kind.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VidyoRequestJoin")]
    public class VidyoRequestJoin : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Leaves the meeting's video conference. It carries only its kind.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"VidyoLeave")]
    public class VidyoLeave : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
