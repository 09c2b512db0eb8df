#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"DeleteNotePageResult")]
  public enum DeleteNotePageResult
  {
    
    /// <summary>
    /// The only code below zero here. Protobuf writes a negative enum as a ten-byte varint, while
    /// every other code in this enum fits in one byte.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
    ServerError = -1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidParameter", Value = 2)]
    InvalidParameter = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
    NoRights = 3
  }
  
}

#pragma warning restore 1591
