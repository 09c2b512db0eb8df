/*
 * Lists the outcomes of a desktop capture notification, with one code each for rights, a competing
 * upload, a failed upload, a failed capture and cancellation. Protobuf-net sends each outcome as
 * the integer in its Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"DesktopCaptureNotificationResult")]
  public enum DesktopCaptureNotificationResult
  {
    
    /// <summary>
    /// This is the one negative code, a catch-all failure. A value of 0, which is also the C#
    /// default, reads as Unknown rather than as an error.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"OtherError", Value = -1)]
    OtherError = -1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"OtherUploading", Value = 3)]
    OtherUploading = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UploadFailed", Value = 4)]
    UploadFailed = 4,
    
    [global::ProtoBuf.ProtoEnum(Name = @"DesktopCaptureFailed", Value = 5)]
    DesktopCaptureFailed = 5,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Canceled", Value = 6)]
    Canceled = 6
  }
  
}

#pragma warning restore 1591
