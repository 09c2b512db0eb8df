/*
 * Join, confirm and leave actions for conference control, sent by protobuf-net as these fixed
 * numbers.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ConferenceJoinControlType")]
    public enum ConferenceJoinControlType
    {
        /// <summary>
        /// Zero, so an unset field of this type reads as this member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ConferenceJoinControlNone", Value = 0)]
        ConferenceJoinControlNone = 0,
        [ProtoBuf.ProtoEnum(Name = @"Join", Value = 1)]
        Join = 1,
        [ProtoBuf.ProtoEnum(Name = @"Confirm", Value = 2)]
        Confirm = 2,
        [ProtoBuf.ProtoEnum(Name = @"Leave", Value = 3)]
        Leave = 3,
    }
}
