/*
 * Kinds of system notification, sent over protobuf as integers. Zero, the C# default, is the
 * unknown type.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"SystemNotificationType")]
  public enum SystemNotificationType
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownSystemNotificationType", Value = 0)]
    UnknownSystemNotificationType = 0,
    
    /// <summary>
    /// This member shares its name with JoinStatus member 11 but holds 1, so converting between the
    /// two enums has to go by name.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingConcurrentConnectionLimitExceeded", Value = 1)]
    MeetingConcurrentConnectionLimitExceeded = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"TenantConcurrentConnectionLimitExceeded", Value = 2)]
    TenantConcurrentConnectionLimitExceeded = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"WarningBeforeMeetingTimeLimit", Value = 3)]
    WarningBeforeMeetingTimeLimit = 3
  }
  
}

#pragma warning restore 1591
