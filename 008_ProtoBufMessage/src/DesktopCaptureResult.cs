/*
 * Defines two messages that report the outcome of a desktop capture. One names the sending
 * participant and the other the target participant, and both carry the resulting file's Guid and a
 * DesktopCaptureNotificationResult. Their layouts match tag for tag, with the same types and
 * encodings, so bytes written for one decode into the other, with tag 1 read under the other name.
 * Both use Unknown as the initializer and the default for the result, so an unset result is
 * omitted and arrives as Unknown.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  请求截屏Notification
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DesktopCaptureResult")]
    public class DesktopCaptureResult : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Tag 1 matches TargetParticipantId in DesktopCaptureResultNotification in both type and
        /// number.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _SenderParticipantId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"SenderParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid SenderParticipantId
        {
            get => _SenderParticipantId;
            set => _SenderParticipantId = value;
        }

        /// <summary>
        /// Holds the Guid of the file the capture produced. It is not written when it is left at
        /// its default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _FileGuid = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get => _FileGuid;
            set => _FileGuid = value;
        }

        /// <summary>
        /// A result of Unknown is left off the wire. Any other value is sent as a varint at tag 3.
        /// </summary>
        private DesktopCaptureNotificationResult _OperationResult = DesktopCaptureNotificationResult.Unknown;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(DesktopCaptureNotificationResult.Unknown)]
        public DesktopCaptureNotificationResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  请求截屏Notification
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DesktopCaptureResultNotification")]
    public class DesktopCaptureResultNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// This field has the same tag and type as SenderParticipantId in DesktopCaptureResult,
        /// which is what keeps the two layouts interchangeable. Changing the tag number in only one
        /// of the classes breaks that.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _TargetParticipantId = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"TargetParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid TargetParticipantId
        {
            get => _TargetParticipantId;
            set => _TargetParticipantId = value;
        }

        private ProtoBuf.Message.bcl.Guid _FileGuid = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"FileGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FileGuid
        {
            get => _FileGuid;
            set => _FileGuid = value;
        }

        /// <summary>
        /// Must stay at tag 3 with the same enum type and default as
        /// DesktopCaptureResult.OperationResult, or the two layouts stop decoding each other.
        /// </summary>
        private DesktopCaptureNotificationResult _OperationResult = DesktopCaptureNotificationResult.Unknown;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(DesktopCaptureNotificationResult.Unknown)]
        public DesktopCaptureNotificationResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
