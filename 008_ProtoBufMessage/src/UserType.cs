/*
 * User kinds, normal or guest, carried as protobuf integers. Zero, the C# default, is
 * UnknownUserType.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"UserType")]
  public enum UserType
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownUserType", Value = 0)]
    UnknownUserType = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Normal", Value = 1)]
    Normal = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Guest", Value = 2)]
    Guest = 2
  }
  
}

#pragma warning restore 1591
