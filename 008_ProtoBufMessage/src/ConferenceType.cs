/*
 * The kind of conference in use, sent by protobuf-net as these fixed numbers.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ConferenceType")]
    public enum ConferenceType
    {
        /// <summary>
        /// Numbering starts at 1, so the default value 0 matches no member.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"DisabledConference", Value = 1)]
        DisabledConference = 1,
        [ProtoBuf.ProtoEnum(Name = @"VidyoType", Value = 2)]
        VidyoType = 2,
        [ProtoBuf.ProtoEnum(Name = @"VoiceType", Value = 3)]
        VoiceType = 3,
    }
}
