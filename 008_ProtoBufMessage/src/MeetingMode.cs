/*
 * Meeting modes, normal or seminar, carried as protobuf integers. Zero is UnknownMeetingMode, so a
 * field that is never set names no mode.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"MeetingMode")]
  public enum MeetingMode
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownMeetingMode", Value = 0)]
    UnknownMeetingMode = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NormalMeetingMode", Value = 1)]
    NormalMeetingMode = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"SeminarMeetingMode", Value = 2)]
    SeminarMeetingMode = 2
  }
  
}

#pragma warning restore 1591
