/*
 * Meeting life-cycle states in the order before, started and ended, carried over protobuf as
 * integers.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"MeetingStatus")]
  public enum MeetingStatus
  {
    
    /// <summary>
    /// Before is 0 and so is the C# default. The unknown status is placed last, at 3.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"Before", Value = 0)]
    Before = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"StartedMeeting", Value = 1)]
    StartedMeeting = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"EndedMeeting", Value = 2)]
    EndedMeeting = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownMeetingStatus", Value = 3)]
    UnknownMeetingStatus = 3
  }
  
}

#pragma warning restore 1591
