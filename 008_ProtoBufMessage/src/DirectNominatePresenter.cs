namespace ProtoBuf.Message
{
    /// <summary>
    /// Asks the server to make a participant the presenter directly, optionally on a file
    /// (FileID). Answered by DirectNominatePresenterResponse; the room gets DirectNominationNotification.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DirectNominatePresenter")]
    public class DirectNominatePresenter : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Set by the sender, and the response carries the same number so it can be paired with
        /// this request. 0 equals the default and is not written.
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
        /// Names the participant who is to become presenter; null leaves the field unsent.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantID = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"ParticipantID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantID
        {
            get { return _ParticipantID; }
            set { _ParticipantID = value; }
        }
        /// <summary>
        /// Null sends no file, for a nomination without one.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _FileID = null;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"FileID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FileID
        {
            get { return _FileID; }
            set { _FileID = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Answers DirectNominatePresenter with the request's MessageNo. Unknown (0) is the default
    /// and is not written.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"DirectNominatePresenterResponse")]
    public class DirectNominatePresenterResponse : global::ProtoBuf.IExtensible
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
        /// Readers get Unknown whenever the field is absent, so a missing result cannot be told
        /// apart from one sent as Unknown.
        /// </summary>
        private DirectNominatePresenterResult _OperationResult = DirectNominatePresenterResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(DirectNominatePresenterResult.Unknown)]
        public DirectNominatePresenterResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
