/*
 * The current recording state: stopped, or recording to a meeting file or to a local file. Zero,
 * the C# default, is Stopped.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"LocalRecordStatus")]
  public enum LocalRecordStatus
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"Stopped", Value = 0)]
    Stopped = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"RecordingAsMeetingFile", Value = 1)]
    RecordingAsMeetingFile = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"RecordingAsLocalFile", Value = 2)]
    RecordingAsLocalFile = 2
  }
  
}

#pragma warning restore 1591
