/*
 * Status codes sent as protobuf integers, covering ready, disabled, configuration error and room
 * creation error.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"VidyoStatusCode")]
  public enum VidyoStatusCode
  {
    
    /// <summary>
    /// Numbering starts at 1, so default(VidyoStatusCode), which is 0, matches no named member.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownVidyoStatusCode", Value = 1)]
    UnknownVidyoStatusCode = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Ready", Value = 2)]
    Ready = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"VidyoDisabled", Value = 3)]
    VidyoDisabled = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"ConfigError", Value = 4)]
    ConfigError = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"RoomCreationError", Value = 5)]
    RoomCreationError = 5
  }
  
}

#pragma warning restore 1591
