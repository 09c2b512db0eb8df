/*
 * Defines the request and response for connecting TV conference hardware. The request names a
 * profile, a device connect string and a device display name. The response returns a result code
 * and whether all media channels are ready. The result enum is nested in the response class, and
 * ProtoEnum ties each member to a fixed wire value. A field equal to its DefaultValue is left off
 * the wire, so an initializer and its DefaultValue attribute must be changed together.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  连接TV会议硬件Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ConnectTVConferenceDeviceRequest")]
    public class ConnectTVConferenceDeviceRequest : global::ProtoBuf.IExtensible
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
        /// This string and the two after it all default to empty and are not written when empty. A
        /// receiver cannot tell an empty value from one that was never set.
        /// </summary>
        private string _ProfileId = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"ProfileId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ProfileId
        {
            get => _ProfileId;
            set => _ProfileId = value;
        }

        private string _DeviceConnectString = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"DeviceConnectString", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DeviceConnectString
        {
            get => _DeviceConnectString;
            set => _DeviceConnectString = value;
        }

        private string _DeviceDisplayName = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired=false, Name=@"DeviceDisplayName", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string DeviceDisplayName
        {
            get => _DeviceDisplayName;
            set => _DeviceDisplayName = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  连接TV会议硬件Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"ConnectTVConferenceDeviceResponse")]
    public class ConnectTVConferenceDeviceResponse : global::ProtoBuf.IExtensible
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
        /// ServerError is value 0 and also the default. A response that never sets OperationResult,
        /// or sets it to ServerError, sends no tag 2 and decodes as ServerError, so Success has to
        /// be set explicitly.
        /// </summary>
        private ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult _OperationResult = ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.ServerError;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult.ServerError)]
        public ConnectTVConferenceDeviceResponse.ConnectTVConferenceDeviceResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }

        /// <summary>
        /// Unlike the other bools in these messages, this one defaults to true, so true is never
        /// written and only false goes on the wire. If the initializer were changed to false but
        /// DefaultValue(true) kept, a sender's true would be omitted and would arrive as false.
        /// </summary>
        private bool _TVConferenceAllMediaChannelsReady = true;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"TVConferenceAllMediaChannelsReady", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(true)]
        public bool TVConferenceAllMediaChannelsReady
        {
            get => _TVConferenceAllMediaChannelsReady;
            set => _TVConferenceAllMediaChannelsReady = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        /// <summary>
        /// The ProtoEnum values are what goes on the wire. Renaming a member leaves peers working,
        /// but changing a Value breaks any peer that still uses the old number.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name = @"ConnectTVConferenceDeviceResult")]
        public enum ConnectTVConferenceDeviceResult
        {
            /// <summary>
            /// Here 0 is ServerError, while RequestDesktopCaptureResult and
            /// RequestOpenFootnoteResult put Unknown at 0. A check for 0 therefore means different
            /// things depending on the enum.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = 0)]
            ServerError = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
            NoRights = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"AlreadyConnected", Value = 3)]
            AlreadyConnected = 3,
            [global::ProtoBuf.ProtoEnum(Name = @"MaxConnectCountLimited", Value = 4)]
            MaxConnectCountLimited = 4,
        }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
