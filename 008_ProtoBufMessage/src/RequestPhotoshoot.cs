namespace ProtoBuf.Message
{
    /// <summary>
    /// Answers RequestPhotoshoot, the same way RequestDesktopCaptureResponse answers a desktop
    /// capture request. Unknown (0) is the default and is not written.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RequestPhotoshootResponse")]
    public class RequestPhotoshootResponse : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Enum values are written as their numbers. TwosComplement does not zigzag, so ServerError
        /// (-1) takes ten bytes, while Success and NoRights take one byte each.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"RequestPhotoshootResult")]
        public enum RequestPhotoshootResult
        {
            [global::ProtoBuf.ProtoEnum(Name=@"ServerError", Value=-1)]
            ServerError = -1,
            [global::ProtoBuf.ProtoEnum(Name=@"Unknown", Value=0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"Success", Value=1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"NoRights", Value=2)]
            NoRights = 2
        }

        private uint _MessageNo = default;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"MessageNo", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint MessageNo
        {
            get { return _MessageNo; }
            set { _MessageNo = value; }
        }
        /// <summary>
        /// Unknown (0) is the default and is not written. A response that carries only MessageNo
        /// therefore reads back as Unknown.
        /// </summary>
        private RequestPhotoshootResult _OperationResult = RequestPhotoshootResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestPhotoshootResult.Unknown)]
        public RequestPhotoshootResult OperationResult
        {
            get { return _OperationResult; }
            set { _OperationResult = value; }
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }
}
