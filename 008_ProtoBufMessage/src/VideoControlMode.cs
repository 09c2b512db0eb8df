/*
 * Video control modes carried as protobuf integers. None is at 0, which is also the C# default,
 * followed by designate mode and follow-talker mode.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"VideoControlMode")]
  public enum VideoControlMode
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"None", Value = 0)]
    None = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"DesignateMode", Value = 1)]
    DesignateMode = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"FollowTalkerMode", Value = 2)]
    FollowTalkerMode = 2
  }
  
}

#pragma warning restore 1591
