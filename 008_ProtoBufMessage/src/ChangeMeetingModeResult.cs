/*
 * Result codes for a request to change the meeting mode, sent by protobuf-net as these fixed
 * numbers.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ChangeMeetingModeResult")]
    public enum ChangeMeetingModeResult
    {
        /// <summary>
        /// The only negative value, which protobuf writes as a ten-byte varint.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
        ServerError = -1,
        [ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
        Unknown = 0,
        [ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1,
        [ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
        NoRights = 2,
    }
}
