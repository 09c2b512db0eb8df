/*
 * Declares protobuf-net enum contracts for the result codes of adding notes and note pages and of
 * cancelling or approving raised hands. Each member's ProtoEnum Value is its number on the wire,
 * so renaming a member is harmless but changing a number breaks decoding of data already written.
 */
using ProtoBuf;

namespace ProtoBuf.Message
{
    #region Meeting Files

    #region File Payload

    #region AddNoteResult

    /// <summary>
    /// Zero is Unknown, the value an enum field holds when the message leaves it unset.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"AddNoteResult")]
    public enum AddNoteResult
    {
        /// <summary>
        /// Per the protobuf encoding, a negative enum value is sent as a sign-extended varint of
        /// ten bytes, unlike the one-byte positive codes.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
        ServerError = -1,
        [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
        Unknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"InvalidOriginalFileId", Value = 2)]
        InvalidOriginalFileId = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
        NoRights = 3,
    }

    #endregion

    #region AddNotePageResult

    /// <summary>
    /// Shares the first four numbers with AddNoteResult, but code 2 means InvalidNoteId here, so
    /// the two enums can't be cast into each other by number.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"AddNotePageResult")]
    public enum AddNotePageResult
    {
        [global::ProtoBuf.ProtoEnum(Name = @"ServerError", Value = -1)]
        ServerError = -1,
        [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
        Unknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"InvalidNoteId", Value = 2)]
        InvalidNoteId = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"NoRights", Value = 3)]
        NoRights = 3,
        /// <summary>
        /// PageLimit is the only code that exists here and not in AddNoteResult.
        /// </summary>
        [global::ProtoBuf.ProtoEnum(Name = @"PageLimit", Value = 4)]
        PageLimit = 4,
    }

    #endregion

    #endregion
    #endregion

    #region HandRaise

    /// <summary>
    /// Unlike the note result enums, this one has no negative ServerError member; the codes run
    /// from 0 to 5.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"CancelRaiseHandResult")]
    public enum CancelRaiseHandResult
    {
        [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
        Unknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"MeetingNotStarted", Value = 2)]
        MeetingNotStarted = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"InvalidTargetParticipant", Value = 3)]
        InvalidTargetParticipant = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"HasNoRightToCancel", Value = 4)]
        HasNoRightToCancel = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"HasNoExistingRaiseHandRequest", Value = 5)]
        HasNoExistingRaiseHandRequest = 5
    }

    /// <summary>
    /// Mirrors CancelRaiseHandResult number for number, except that code 4 is HasNoRightToApprove.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name = @"ApproveRaiseHandResult")]
    public enum ApproveRaiseHandResult
    {
        [global::ProtoBuf.ProtoEnum(Name = @"Unknown", Value = 0)]
        Unknown = 0,
        [global::ProtoBuf.ProtoEnum(Name = @"Success", Value = 1)]
        Success = 1,
        [global::ProtoBuf.ProtoEnum(Name = @"MeetingNotStarted", Value = 2)]
        MeetingNotStarted = 2,
        [global::ProtoBuf.ProtoEnum(Name = @"InvalidTargetParticipant", Value = 3)]
        InvalidTargetParticipant = 3,
        [global::ProtoBuf.ProtoEnum(Name = @"HasNoRightToApprove", Value = 4)]
        HasNoRightToApprove = 4,
        [global::ProtoBuf.ProtoEnum(Name = @"HasNoExistingRaiseHandRequest", Value = 5)]
        HasNoExistingRaiseHandRequest = 5
    }

    #endregion
}
