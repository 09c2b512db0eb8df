/*
 * Recording settings that choose whether recording is off or goes to a local file, a meeting file,
 * or both. Protobuf-net serializes each setting as an integer.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"LocalRecordSetting")]
  public enum LocalRecordSetting
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"Disable", Value = 0)]
    Disable = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"LocalFileOnly", Value = 1)]
    LocalFileOnly = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingFileOnly", Value = 2)]
    MeetingFileOnly = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Both", Value = 3)]
    Both = 3,
    
    /// <summary>
    /// Values 4 and 5 are the WithoutAttribute forms of values 2 and 3. Zero, the C# default, means
    /// Disable.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"MeetingFileOnlyWithoutAttribute", Value = 4)]
    MeetingFileOnlyWithoutAttribute = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"BothWithoutAttribute", Value = 5)]
    BothWithoutAttribute = 5
  }
  
}

#pragma warning restore 1591
