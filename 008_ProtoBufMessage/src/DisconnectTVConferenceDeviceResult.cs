/*
 * Result codes for disconnecting a TV conference device, carried over protobuf as plain integers.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"DisconnectTVConferenceDeviceResult")]
  public enum DisconnectTVConferenceDeviceResult
  {
    
    /// <summary>
    /// Unlike the enums that keep 0 for Unknown, this one uses 0 for ServerError, so
    /// default(DisconnectTVConferenceDeviceResult) reads as a server error.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = 0)]
    ServerError = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
    Success = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 2)]
    NoRights = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NotConnected", Value = 3)]
    NotConnected = 3
  }
  
}

#pragma warning restore 1591
