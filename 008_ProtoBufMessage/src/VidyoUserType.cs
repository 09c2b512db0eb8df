/*
 * User kinds, named or shared, sent as protobuf integers. Numbering starts at 1 with the unknown
 * type, so 0 names no member.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"VidyoUserType")]
  public enum VidyoUserType
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownVidyoUserType", Value = 1)]
    UnknownVidyoUserType = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Named", Value = 2)]
    Named = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Shared", Value = 3)]
    Shared = 3
  }
  
}

#pragma warning restore 1591
