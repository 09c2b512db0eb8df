/*
 * Result codes for updating items on a note page, which protobuf-net sends as the integer in each
 * Value.
 */
#pragma warning disable 1591

namespace ProtoBuf.Message
{
  [global::ProtoBuf.ProtoContract(Name = @"UpdateNotePageItemsResult")]
  public enum UpdateNotePageItemsResult
  {
    
    [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
    ServerError = -1,
    
    /// <summary>
    /// The numbers match DeleteNotePageResult, from -1 for a server error through 3 for no rights.
    /// Only the unknown and success members carry longer names here.
    /// </summary>
    [global::ProtoBuf.ProtoEnum(Name = @"UnknownUpdateNotePageItemsResult", Value = 0)]
    UnknownUpdateNotePageItemsResult = 0,
    
    [global::ProtoBuf.ProtoEnum(Name = @"SuccessUpdateNotePageItems", Value = 1)]
    SuccessUpdateNotePageItems = 1,
    
    [global::ProtoBuf.ProtoEnum(Name = @"InvalidParameter", Value = 2)]
    InvalidParameter = 2,
    
    [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
    NoRights = 3
  }
  
}

#pragma warning restore 1591
