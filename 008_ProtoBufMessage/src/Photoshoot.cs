namespace ProtoBuf.Message
{
    /// <summary>
    /// Asks the server to have a participant take a photo, the way RequestDesktopCapture asks
    /// for a desktop capture.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestPhotoshoot")]
    public class RequestPhotoshoot : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// MessageNo is written as a plain varint. 0 is the default and is left off the wire, so a
        /// reader cannot tell 0 from a missing number. Values up to 127 take one byte and 300 takes
        /// two.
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
        /// The id is written as a nested message under field 2. Null leaves the field out, and a
        /// reader then gets null back rather than an empty id.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _TargetParticipantId = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"TargetParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid TargetParticipantId
        {
            get { return _TargetParticipantId; }
            set { _TargetParticipantId = value; }
        }
        /// <summary>
        /// Holds fields read from the wire that this class has no member for, so they are written
        /// back out again after a read and a write.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// With createIfMissing false this can return null when nothing unknown was read.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Tells the participant asked for a photo who asked (SenderParticipantId) and the token to
    /// upload it with.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PhotoshootNotification")]
    public class PhotoshootNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// This type has the same three field numbers and types as PhotoshootResultNotification.
        /// Bytes of one therefore parse as the other, with field 1 landing in whichever id sits at
        /// 1. Copy by property, not by bytes.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _SenderParticipantId = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SenderParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderParticipantId
        {
            get { return _SenderParticipantId; }
            set { _SenderParticipantId = value; }
        }
        /// <summary>
        /// AccessToken is field 2. Null is not written, so a notification without a token carries
        /// only SenderParticipantId.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _AccessToken = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"AccessToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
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
    /// The photographed participant's result: the uploaded file and how it went, sent back to
    /// the sender of the request.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PhotoshootResult")]
    public class PhotoshootResult : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _SenderParticipantId = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"SenderParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderParticipantId
        {
            get { return _SenderParticipantId; }
            set { _SenderParticipantId = value; }
        }
        private ProtoBuf.Message.bcl.Guid _FileGuid = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get { return _FileGuid; }
            set { _FileGuid = value; }
        }
        /// <summary>
        /// Unknown is the default and is never written, so a reader cannot tell an explicit Unknown
        /// from a result that was not sent.
        /// </summary>
        private PhotoshootNotificationResult _OperationResult = PhotoshootNotificationResult.Unknown;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(PhotoshootNotificationResult.Unknown)]
        public PhotoshootNotificationResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Passes a PhotoshootResult on to the participant who asked for the photo.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"PhotoshootResultNotification")]
    public class PhotoshootResultNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// The same field numbers as PhotoshootResult, with this id at 1 where PhotoshootResult has
        /// SenderParticipantId.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _TargetParticipantId = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"TargetParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid TargetParticipantId
        {
            get { return _TargetParticipantId; }
            set { _TargetParticipantId = value; }
        }
        private ProtoBuf.Message.bcl.Guid _FileGuid = null;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get { return _FileGuid; }
            set { _FileGuid = value; }
        }
        /// <summary>
        /// Unknown is left off the wire, the same as in PhotoshootResult.
        /// </summary>
        private PhotoshootNotificationResult _OperationResult = PhotoshootNotificationResult.Unknown;
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(PhotoshootNotificationResult.Unknown)]
        public PhotoshootNotificationResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
