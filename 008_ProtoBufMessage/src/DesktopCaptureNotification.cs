/*
 * A notification that carries the participant asking for a desktop capture and an access token,
 * both as optional Guid fields.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  请求截屏Notification
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DesktopCaptureNotification")]
    public class DesktopCaptureNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Both Guids are skipped when left at their default. A message with neither set is empty
        /// on the wire, and the receiver sees two default values.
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
        /// The token is a Guid at tag 2, not a string. This class passes it through as a plain
        /// field and does nothing else with it.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _AccessToken = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"AccessToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid AccessToken
        {
            get => _AccessToken;
            set => _AccessToken = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
