/*
 * Result codes for a full-sync request, carried as protobuf integers. The members and numbers
 * match RequestCollaborateResult, from -1 ServerError through 2 NoRights.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RequestSyncAllResult")]
  public enum RequestSyncAllResult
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
