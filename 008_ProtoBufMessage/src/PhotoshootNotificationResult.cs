/*
 * Outcomes of a photoshoot notification, with a code each for rights, camera state, upload
 * privilege, competing or failed uploads, conference membership and the capture itself. Each is
 * sent as the integer in its Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"PhotoshootNotificationResult")]
  public enum PhotoshootNotificationResult
  {
    
    /// <summary>
    /// The only negative code. Protobuf writes it as a ten-byte varint, while the codes from 0 up
    /// fit in one byte here.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"OtherError", Value = -1)]
    OtherError = -1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
    Unknown = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"CameraOff", Value = 3)]
    CameraOff = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoUploadPrivilege", Value = 4)]
    NoUploadPrivilege = 4,
    
    /// <summary>
    /// OtherUploading and UploadFailed are 5 and 6 here but 3 and 4 in
    /// DesktopCaptureNotificationResult. A value cast from one enum to the other would therefore
    /// land on a different member.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"OtherUploading", Value = 5)]
    OtherUploading = 5,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UploadFailed", Value = 6)]
    UploadFailed = 6,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NotJoinConferencing", Value = 7)]
    NotJoinConferencing = 7,
    
    [global::ProtoBuf.ProtoEnum(Name = @"PhotoshootFailed", Value = 8)]
    PhotoshootFailed = 8
  }
  
}

#pragma warning restore 1591
