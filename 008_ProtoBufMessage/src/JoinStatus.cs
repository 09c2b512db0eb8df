/*
 * Status codes returned for an attempt to join a meeting, running from success through capacity,
 * blocking, approval and meeting-state outcomes. Protobuf-net sends each status as the integer in
 * its Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"JoinStatus")]
  public enum JoinStatus
  {
    
    /// <summary>
    /// Success is 0, which is also default(JoinStatus), so a status that is never set reads as a
    /// successful join. The unknown case sits at 5 instead of 0.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"JoinSuccess", Value = 0)]
    JoinSuccess = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"JoinError", Value = 1)]
    JoinError = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidMeetingID", Value = 2)]
    InvalidMeetingID = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Full", Value = 3)]
    Full = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"AlreadyJoined", Value = 4)]
    AlreadyJoined = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownJoinStatus", Value = 5)]
    UnknownJoinStatus = 5,
    
    [global::ProtoBuf.ProtoEnum(Name = @"DeviceBlocked", Value = 6)]
    DeviceBlocked = 6,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingIsEnding", Value = 7)]
    MeetingIsEnding = 7,
    
    [global::ProtoBuf.ProtoEnum(Name = @"WaitingForOrganizerApproval", Value = 8)]
    WaitingForOrganizerApproval = 8,
    
    [global::ProtoBuf.ProtoEnum(Name = @"JoinRejected", Value = 9)]
    JoinRejected = 9,
    
    [global::ProtoBuf.ProtoEnum(Name = @"JoinBlocked", Value = 10)]
    JoinBlocked = 10,
    
    /// <summary>
    /// Codes 11 and 12 share their names with SystemNotificationType members 1 and 2, but the
    /// numbers differ. A cast between the two enums would therefore pick the wrong member, so any
    /// mapping has to go by name.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingConcurrentConnectionLimitExceeded", Value = 11)]
    MeetingConcurrentConnectionLimitExceeded = 11,
    
    [global::ProtoBuf.ProtoEnum(Name = @"TenantConcurrentConnectionLimitExceeded", Value = 12)]
    TenantConcurrentConnectionLimitExceeded = 12
  }
  
}

#pragma warning restore 1591
