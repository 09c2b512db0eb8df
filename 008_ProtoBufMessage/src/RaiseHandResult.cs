/*
 * Results of a raise-hand request, which protobuf-net serializes as the integer in each Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"RaiseHandResult")]
  public enum RaiseHandResult
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingNotStarted", Value = 2)]
    MeetingNotStarted = 2,
    
    /// <summary>
    /// Codes 3 and 4 refuse the request because of the requester's current role. Code 5 refuses it
    /// because a raise-hand request already exists.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"IsFacilitator", Value = 3)]
    IsFacilitator = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"IsPresenter", Value = 4)]
    IsPresenter = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"HasExistingRaiseHandRequest", Value = 5)]
    HasExistingRaiseHandRequest = 5
  }
  
}

#pragma warning restore 1591
