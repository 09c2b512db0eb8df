/*
 * Reasons a participant is removed from a meeting, exchanged over protobuf as integers.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"KickReason")]
  public enum KickReason
  {
    
    /// <summary>
    /// DualJoin holds 0, the C# default, so a reason that is never set reads as DualJoin. The
    /// unknown reason is 1.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"DualJoin", Value = 0)]
    DualJoin = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownKickReason", Value = 1)]
    UnknownKickReason = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"DeviceBlocked", Value = 2)]
    DeviceBlocked = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"ClientNotResponding", Value = 3)]
    ClientNotResponding = 3,
    
    [global::ProtoBuf.ProtoEnum(Name = @"UserKick", Value = 4)]
    UserKick = 4
  }
  
}

#pragma warning restore 1591
