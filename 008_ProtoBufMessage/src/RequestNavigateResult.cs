/*
 * Result codes for a navigation request, carried over protobuf as integers.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RequestNavigateResult")]
  public enum RequestNavigateResult
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
    ServerError = -1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    /// <summary>
    /// Here the success member is named RequestNavigateSuccess rather than Success. It still holds
    /// 1, with -1 for ServerError, as in the other result enums that use that layout.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"RequestNavigateSuccess", Value = 1)]
    RequestNavigateSuccess = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidNavigationValue", Value = 2)]
    InvalidNavigationValue = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
    NoRights = 3
  }
  
}

#pragma warning restore 1591
