namespace ProtoBuf.Message
{
    /// <summary>
    /// Asks the server to end the raised-hand presenting of a participant.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"FinishPresenterRaiseHand")]
    public class FinishPresenterRaiseHand : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Echoed in FinishPresenterRaiseHandResponse to pair the response with this request. 0
        /// equals the default and is not written.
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
        /// The participant whose presenting ends. A null id is left out of the message.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantID = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers FinishPresenterRaiseHand with the request's MessageNo.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"FinishPresenterRaiseHandResponse")]
    public class FinishPresenterRaiseHandResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Must carry the request's number, or the sender cannot tell which request this answers.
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
        /// A result that is absent on the wire reads as Unknown, the declared default.
        /// </summary>
        private FinishPresenterRaiseHandResult _OperationResult = FinishPresenterRaiseHandResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(FinishPresenterRaiseHandResult.Unknown)]
        public FinishPresenterRaiseHandResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells the room that a participant's (and which client's) raised-hand presenting has
    /// ended, in the layout of CancelRaiseHandNotification.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"FinishPresenterRaiseHandNotification")]
    public class FinishPresenterRaiseHandNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// There is no MessageNo, because this is pushed to the room and does not answer a request.
        /// Fields 1 and 2 keep the numbering of CancelRaiseHandNotification, so changing one side
        /// breaks the shared layout.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantID = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }
        /// <summary>
        /// Names the client as well, since one participant can join from several clients.
        /// </summary>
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
    /// Tells the room that a participant has stepped in as presenter from the given client, in
    /// the layout of StepBackNotification.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"StepInAsPresenterNotification")]
    public class StepInAsPresenterNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Participant is field 1 and client is field 2, as in StepBackNotification; change both
        /// messages or neither.
        /// </summary>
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
}
