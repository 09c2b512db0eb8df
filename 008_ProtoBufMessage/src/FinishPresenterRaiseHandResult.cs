/*
 * Result codes for ending a presenter's raise-hand session, which protobuf-net sends as the
 * integer in each Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"FinishPresenterRaiseHandResult")]
  public enum FinishPresenterRaiseHandResult
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingNotStarted", Value = 2)]
    MeetingNotStarted = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidTargetParticipant", Value = 3)]
    InvalidTargetParticipant = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"HasNoRightToFinish", Value = 4)]
    HasNoRightToFinish = 4,
    
    /// <summary>
    /// Returned when the target is not presenting through a raised hand. Codes 2 and 3 have the
    /// same names and numbers as in DirectNominatePresenterResult, and code 4 is the rights refusal
    /// in both enums.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"NotCurrentlyRaiseHandPresenting", Value = 5)]
    NotCurrentlyRaiseHandPresenting = 5
  }
  
}

#pragma warning restore 1591
