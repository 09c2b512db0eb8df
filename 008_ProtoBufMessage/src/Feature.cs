/*
 * Names optional features by number for protobuf messages. Besides the zero Unknown value, its
 * only member is OperationalTransformation.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"Feature")]
  public enum Feature
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"OperationalTransformation", Value = 1)]
    OperationalTransformation = 1
  }
  
}

#pragma warning restore 1591
