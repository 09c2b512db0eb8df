/*
 * Whether sending chat messages is allowed, forbidden, or allowed only for facilitators, sent as
 * these fixed numbers.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ChatSendMessageState")]
    public enum ChatSendMessageState
    {
        /// <summary>
        /// Zero, so an unset field of this type reads as UnknownSend.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"UnknownSend", Value = 0)]
        UnknownSend = 0,
        [ProtoBuf.ProtoEnum(Name = @"AllowSend", Value = 1)]
        AllowSend = 1,
        [ProtoBuf.ProtoEnum(Name = @"ForbidSend", Value = 2)]
        ForbidSend = 2,
        [ProtoBuf.ProtoEnum(Name = @"AllowFacilitatorSend", Value = 3)]
        AllowFacilitatorSend = 3,
    }
}
