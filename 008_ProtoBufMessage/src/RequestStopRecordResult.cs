/*
 * Result codes for a request to stop recording, with 0 to 2 numbered the same as in
 * RequestStartRecordResult.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RequestStopRecordResult")]
  public enum RequestStopRecordResult
  {
    
    /// <summary>
    /// Zero is ServerError and is also default(RequestStopRecordResult), so an unset result reads
    /// as a server error.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = 0)]
    ServerError = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"AlreadyStoppedRecord", Value = 3)]
    AlreadyStoppedRecord = 3
  }
  
}

#pragma warning restore 1591
