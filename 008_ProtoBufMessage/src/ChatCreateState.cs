/*
 * Whether creating a chat is allowed, forbidden, or allowed only for facilitators, sent as these
 * fixed numbers.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ChatCreateState")]
    public enum ChatCreateState
    {
        /// <summary>
        /// Zero, so an unset field of this type reads as UnknownCreate.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"UnknownCreate", Value = 0)]
        UnknownCreate = 0,
        [ProtoBuf.ProtoEnum(Name = @"AllowCreate", Value = 1)]
        AllowCreate = 1,
        [ProtoBuf.ProtoEnum(Name = @"ForbidCreate", Value = 2)]
        ForbidCreate = 2,
        [ProtoBuf.ProtoEnum(Name = @"AllowFacilitatorCreate", Value = 3)]
        AllowFacilitatorCreate = 3,
    }
}
