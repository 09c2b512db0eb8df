/*
 * Defines the messages for reporting the status of one media channel on a TV conference device.
 * MediaChannelStatus pairs a channel type with an on/off flag, and the notification wraps one such
 * status together with the device's participant Guid. Each notification carries a single channel,
 * so reporting all four channel types takes four notifications.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  媒体通道状态 - protoBuf只支持bool，但对具体响应不能描述
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"MediaChannelStatus")]
    public class MediaChannelStatus : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// MediaChannelType has no zero member, so this field starts at AudioIn, which is also its
        /// DefaultValue. A status of AudioIn with Status false serializes to zero bytes. As a
        /// nested message it is still present, and it decodes as a non-null object with those
        /// values.
        /// </summary>
        private MediaChannelStatus.MediaChannelType _ChannelType = MediaChannelStatus.MediaChannelType.AudioIn;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"ChannelType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(MediaChannelStatus.MediaChannelType.AudioIn)]
        public MediaChannelStatus.MediaChannelType ChannelType
        {
            get => _ChannelType;
            set => _ChannelType = value;
        }

        private bool _Status = false;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"Status", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(false)]
        public bool Status
        {
            get => _Status;
            set => _Status = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// The values start at 1 and cover audio and video, each in both directions. Changing a
        /// Value breaks any peer that still uses the old number.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"MediaChannelType")]
        public enum MediaChannelType
        {
            [global::ProtoBuf.ProtoEnum(Name = @"AudioIn", Value = 1)]
            AudioIn = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"AudioOut", Value = 2)]
            AudioOut = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"VideoIn", Value = 3)]
            VideoIn = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"VideoOut", Value = 4)]
            VideoOut = 4,
        }

    }

    /// <summary>
    ///  TV会议硬件媒体通道状态Notify
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"TVConferenceDeviceMediaChannelStatusNotification")]
    public class TVConferenceDeviceMediaChannelStatusNotification : global::ProtoBuf.IExtensible
    {
        private ProtoBuf.Message.bcl.Guid _ParticipantGuid = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantGuid
        {
            get => _ParticipantGuid;
            set => _ParticipantGuid = value;
        }

        /// <summary>
        /// The nested status starts as null and is not written while null. A receiver can therefore
        /// get a notification whose MediaChannelStatus is null and must check it before reading
        /// ChannelType or Status.
        /// </summary>
        private ProtoBuf.Message.MediaChannelStatus _MediaChannelStatus = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"MediaChannelStatus", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.MediaChannelStatus MediaChannelStatus
        {
            get => _MediaChannelStatus;
            set => _MediaChannelStatus = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
