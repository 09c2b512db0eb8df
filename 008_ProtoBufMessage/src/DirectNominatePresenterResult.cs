/*
 * Result codes for directly nominating a presenter, which protobuf-net maps to the integers given
 * in each ProtoEnum Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"DirectNominatePresenterResult")]
  public enum DirectNominatePresenterResult
  {
    
    /// <summary>
    /// Zero is the C# default, so a result that is never assigned comes out as Unknown. The failure
    /// codes 2 to 5 each name one reason, such as the meeting's state or the target participant's
    /// state.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingNotStarted", Value = 2)]
    MeetingNotStarted = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidTargetParticipant", Value = 3)]
    InvalidTargetParticipant = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"HasNoRightToDirectNominate", Value = 4)]
    HasNoRightToDirectNominate = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NotJoinedTargetParticipant", Value = 5)]
    NotJoinedTargetParticipant = 5
  }
  
}

#pragma warning restore 1591
