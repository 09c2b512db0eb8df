/*
 * Defines the request and response for opening a footnote by its Guid, with a result enum nested
 * in the response. The layout follows RequestDesktopCapture: the message number at tag 1 and a
 * result at tag 2 that defaults to Unknown.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace ProtoBuf.Message
{

    /// <summary>
    ///  请求打开脚注Request
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RequestOpenFootnote")]
    public class RequestOpenFootnote : global::ProtoBuf.IExtensible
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
        /// Holds the footnote id at tag 2. It is not written when it is left at its default.
        /// </summary>
        private ProtoBuf.Message.bcl.Guid _FootnoteId = default;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"FootnoteId", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public ProtoBuf.Message.bcl.Guid FootnoteId
        {
            get => _FootnoteId;
            set => _FootnoteId = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    ///  请求打开脚注Response
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name = @"RequestOpenFootnoteResponse")]
    public class RequestOpenFootnoteResponse : global::ProtoBuf.IExtensible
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
        /// Unknown is the default and is not sent. A receiver sees Unknown both for a response that
        /// never set the field and for one that set Unknown.
        /// </summary>
        private RequestOpenFootnoteResponse.RequestOpenFootnoteResult _OperationResult = RequestOpenFootnoteResponse.RequestOpenFootnoteResult.Unknown;
        [global::ProtoBuf.ProtoMember(2, IsRequired=false, Name=@"OperationResult", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(RequestOpenFootnoteResponse.RequestOpenFootnoteResult.Unknown)]
        public RequestOpenFootnoteResponse.RequestOpenFootnoteResult OperationResult
        {
            get => _OperationResult;
            set => _OperationResult = value;
        }
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name = @"RequestOpenFootnoteResult")]
        public enum RequestOpenFootnoteResult
        {
            /// <summary>
            /// As in RequestDesktopCaptureResult, -1 takes ten bytes on the wire. The same member
            /// names do not share numbers across the two enums: NoRights is 2 there and 3 here,
            /// because InvalidValue takes 2.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
            ServerError = -1,
            [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
            Unknown = 0,
            [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
            Success = 1,
            [global::ProtoBuf.ProtoEnum(Name = @"InvalidValue", Value = 2)]
            InvalidValue = 2,
            [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
            NoRights = 3,
        }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
