/*
 * Screen size choices for video, from none and menu only up through small, medium and large. They
 * are numbered 0 to 4 in growing order and sent as protobuf integers.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"VideoScreenSizeType")]
  public enum VideoScreenSizeType
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"VideoScreenSizeNone", Value = 0)]
    VideoScreenSizeNone = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MenuOnly", Value = 1)]
    MenuOnly = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Small", Value = 2)]
    Small = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Medium", Value = 3)]
    Medium = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Large", Value = 4)]
    Large = 4
  }
  
}

#pragma warning restore 1591
