/*
 * Play and pause commands for media streaming, sent as integers. Zero, the C# default, is
 * UnknownOperation rather than a command.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"MediaStreamingOperation")]
  public enum MediaStreamingOperation
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownOperation", Value = 0)]
    UnknownOperation = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Play", Value = 1)]
    Play = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Pause", Value = 2)]
    Pause = 2
  }
  
}

#pragma warning restore 1591
