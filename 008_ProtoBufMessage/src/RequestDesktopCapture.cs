/*
 * Defines the request and response for asking the server for a TV conference desktop capture. The
 * request names the target by a participant Guid and a client Guid. The response returns only a
 * message number and a nested result code whose values run from -1 to 2. The response carries no
 * file id; DesktopCaptureResult has the FileGuid field.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  向服务端发起TV会议桌面截图请求Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RequestDesktopCapture")]
    public class RequestDesktopCapture : global::ProtoBuf.IExtensible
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
        /// The two target ids are separate optional fields, and each is left off the wire when it
        /// is at its default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _TargetParticipantId = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"TargetParticipantId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid TargetParticipantId
        {
            get => _TargetParticipantId;
            set => _TargetParticipantId = value;
        }

        /// <summary>
        /// Holds the client id at tag 3. A receiver given only the participant id sees the default
        /// Guid here.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _TargetClientId = default;
        [global::ProtoBuf.ProtoMember(3, IsRequired=false, Name=@"TargetClientId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid TargetClientId
        {
            get => _TargetClientId;
            set => _TargetClientId = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  向服务端发起TV会议桌面截图请求Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RequestDesktopCaptureResponse")]
    public class RequestDesktopCaptureResponse : global::ProtoBuf.IExtensible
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
        /// Unknown (0) is the default and is omitted. Success, NoRights and ServerError are always
        /// written.
        /// </summary>
        private RequestDesktopCaptureResponse.RequestDesktopCaptureResult _OperationResult = RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestDesktopCaptureResponse.RequestDesktopCaptureResult.Unknown)]
        public RequestDesktopCaptureResponse.RequestDesktopCaptureResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name = @"RequestDesktopCaptureResult")]
        public enum RequestDesktopCaptureResult
        {
            /// <summary>
            /// Under TwosComplement, -1 is sent as a sign-extended 64-bit varint of ten bytes,
            /// while 1 and 2 take one byte each. Any reader has to accept a negative value at tag
            /// 2.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
            ServerError = -1,
            [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
            NoRights = 2,
        }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
