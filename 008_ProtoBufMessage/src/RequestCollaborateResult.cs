/*
 * Result codes for a collaboration request, sent as integers. A value of -1 marks a server error,
 * and 0, the C# default, is Unknown.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RequestCollaborateResult")]
  public enum RequestCollaborateResult
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
    ServerError = -1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2
  }
  
}

#pragma warning restore 1591
