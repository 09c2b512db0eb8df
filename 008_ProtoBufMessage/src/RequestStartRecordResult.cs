/*
 * Result codes for a request to start recording, which protobuf-net sends as the integer in each
 * Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RequestStartRecordResult")]
  public enum RequestStartRecordResult
  {
    
    /// <summary>
    /// ServerError is 0, the C# default, so a result that is never set reads as a server error.
    /// Codes 4 and 5 report the tenant quota limit and the concurrent-record limit.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = 0)]
    ServerError = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"AlreadyStartedRecord", Value = 3)]
    AlreadyStartedRecord = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"TenantQuotaLimitExceeded", Value = 4)]
    TenantQuotaLimitExceeded = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"ConcurrentRecordCountLimitExceeded", Value = 5)]
    ConcurrentRecordCountLimitExceeded = 5
  }
  
}

#pragma warning restore 1591
