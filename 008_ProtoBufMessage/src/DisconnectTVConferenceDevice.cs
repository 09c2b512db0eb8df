/*
 * Defines the request, response and notification for disconnecting TV conference hardware. The
 * request and the notification name the device by a participant Guid. The request and response
 * share a message number at tag 1. The notification has no message number and puts the participant
 * Guid at tag 1. Unlike the connect result, DisconnectTVConferenceDeviceResult is not nested in
 * the response, and the response defaults it to ServerError.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  断开TV会议硬件Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DisconnectTVConferenceDeviceRequest")]
    public class DisconnectTVConferenceDeviceRequest : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// In the request the participant Guid sits at tag 2, after the message number.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantGuid = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantGuid
        {
            get => _ParticipantGuid;
            set => _ParticipantGuid = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  断开TV会议硬件Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DisconnectTVConferenceDeviceResponse")]
    public class DisconnectTVConferenceDeviceResponse : global::ProtoBuf.IExtensible
    {
        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get => _MessageNo;
            set => _MessageNo = value;
        }

        /// <summary>
        /// ServerError is both the initializer and the DefaultValue. A response that never sets the
        /// result looks the same on the wire as one that reports ServerError.
        /// </summary>
        private DisconnectTVConferenceDeviceResult _OperationResult = DisconnectTVConferenceDeviceResult.ServerError;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(DisconnectTVConferenceDeviceResult.ServerError)]
        public DisconnectTVConferenceDeviceResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  断开TV会议硬件Notify
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"DisconnectTVConferenceDeviceNotification")]
    public class DisconnectTVConferenceDeviceNotification : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Here tag 1 is a Guid, while in the request tag 1 is the uint message number. The two
        /// layouts are not interchangeable, even though both carry ParticipantGuid.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _ParticipantGuid = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired=false, Name=@"ParticipantGuid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid ParticipantGuid
        {
            get => _ParticipantGuid;
            set => _ParticipantGuid = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
