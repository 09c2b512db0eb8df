/*
 * An on/off setting for chat control, with ChatControlNone as the zero value.
 */
namespace ProtoBuf.Message
{
    [ProtoBuf.ProtoContract(Name = @"ChatControlType")]
    public enum ChatControlType
    {
        /// <summary>
        /// Zero is also default(ChatControlType), so an unset field reads as this.
        /// </summary>
        [ProtoBuf.ProtoEnum(Name = @"ChatControlNone", Value = 0)]
        ChatControlNone = 0,
        [ProtoBuf.ProtoEnum(Name = @"On", Value = 1)]
        On = 1,
        [ProtoBuf.ProtoEnum(Name = @"Off", Value = 2)]
        Off = 2,
    }
}
