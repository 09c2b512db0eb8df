/*
 * Voice server states sent as protobuf integers: ready, configuration error or creation error,
 * with the unknown state at 1.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"VoiceServerStatus")]
  public enum VoiceServerStatus
  {
    
    /// <summary>
    /// As in VidyoStatusCode, no member is numbered 0, so the C# default value matches no named
    /// member.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownVoiceServerStatus", Value = 1)]
    UnknownVoiceServerStatus = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"VoiceServerReady", Value = 2)]
    VoiceServerReady = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"VoiceServerConfigError", Value = 3)]
    VoiceServerConfigError = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"VoiceServerCreationError", Value = 4)]
    VoiceServerCreationError = 4
  }
  
}

#pragma warning restore 1591
