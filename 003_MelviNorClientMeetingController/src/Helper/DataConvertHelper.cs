/*
 * Translates between WPF Point and Rect, System.Guid and local enums on one side and
 * ProtoBuf.Message types on the other, as standalone extension methods with no shared state. A
 * Guid travels as two 64-bit halves, lo from bytes 0–7 and hi from bytes 8–15 of its byte array,
 * and is rebuilt in that order. Rect and point methods copy doubles field by field and differ in
 * whether a missing message yields null or an empty value. Enum mappings switch on each named
 * member; ToLocalType overloads fall back to Unknown or None, while both media-operation mappings
 * throw ArgumentException.
 */
using System;
using System.Windows;
using MelviNor.Client.MeetingController.Data;
using TOPoint = ProtoBuf.Message.TOPoint;
using ProtobufRect = ProtoBuf.Message.ProtobufRect;
using MediaStreamingOperation = ProtoBuf.Message.MediaStreamingOperation;

namespace MelviNor.Client.MeetingController.Helper
{
    /// <summary>
    /// Extension methods are chosen by overload resolution on the argument type: each ToLocalType
    /// overload takes a different ProtoBuf.Message enum, so a new enum mapping only needs a new
    /// overload with that parameter type.
    /// </summary>
    public static class DataConvertHelper
    {
        /// <summary>
        /// point 转化为 pb 的 TOPoint
        /// </summary>
        public static TOPoint ToProtoPoint(this Point point)
        {
            // Copies X and Y unchanged with no rounding or range checks, so ToPoint gives back the
            // same values.
            return new TOPoint { X = point.X, Y = point.Y };
        }

        /// <summary>
        /// pb 的 TOPoint 转化为 point
        /// </summary>
        public static Point ToPoint(this TOPoint toPoint)
        {
            // Reads X and Y straight back into a WPF Point, so a round trip through ToProtoPoint
            // returns the same coordinates; a null message is handled only by
            // NullablePointToPoint.
            return new Point(toPoint.X, toPoint.Y);
        }

        /// <summary>
        /// 二进制Guid 转化为 pb 的 ProtoBuf.Message.bcl.Guid
        /// </summary>
        public static ProtoBuf.Message.bcl.Guid ToProtoGuid(this Guid guid)
        {
            ProtoBuf.Message.bcl.Guid protoGuid = new ProtoBuf.Message.bcl.Guid();
            try
            {
                // ToByteArray yields 16 bytes in the Guid's internal order; the first eight become
                // lo and the last eight hi, read in the machine's byte order by BitConverter, and
                // ToGuid reverses exactly this split.
                byte[] bytes = guid.ToByteArray();
                // The cast from long to ulong keeps the bit pattern, so a negative Int64 such as
                // -1 becomes ulong.MaxValue rather than failing, outside a checked context.
                protoGuid.lo = (ulong)BitConverter.ToInt64(bytes, 0);
                protoGuid.hi = (ulong)BitConverter.ToInt64(bytes, 8);
            }
            catch
            {
                // Any exception during the split makes the result null instead of propagating, so
                // callers must accept a null message from this overload too.
                protoGuid = null;
            }
            return protoGuid;
        }

        /// <summary>
        /// Nullable二进制Guid 转化为 pb 的 ProtoBuf.Message.bcl.Guid
        /// </summary>
        public static ProtoBuf.Message.bcl.Guid ToProtoGuid(this Guid? guid)
        {
            // A message object is created up front, but for a null input it is discarded by the
            // early return below.
            var protoGuid = new ProtoBuf.Message.bcl.Guid();
            try
            {
                // A null Guid? short-circuits to null bytes, which returns null without touching
                // BitConverter; a present value follows the same lo/hi split as the non-nullable
                // overload.
                var bytes = (guid == null ? null : guid.Value.ToByteArray());
                if (bytes == null)
                    return null;

                protoGuid.lo = (ulong)BitConverter.ToInt64(bytes, 0);
                protoGuid.hi = (ulong)BitConverter.ToInt64(bytes, 8);
            }
            catch
            {
                protoGuid = null;
            }
            return protoGuid;
        }
        /// <summary>
        /// pb 的 ProtoBuf.Message.bcl.Guid 转化为 二进制Guid
        /// </summary>
        public static Guid? ToNullableGuid(this ProtoBuf.Message.bcl.Guid guid)
        {
            try
            {
                // A null message gives null here, whereas ToGuid gives Guid.Empty; pick the
                // overload by whether callers need to tell a missing id apart.
                if (guid != null)
                {
                    // Each GetBytes call returns eight bytes in the machine's byte order, the same
                    // order ToInt64 read them in, so a Guid sent by ToProtoGuid rebuilds unchanged
                    // on a machine of the same endianness.
                    byte[] loBytes = BitConverter.GetBytes(guid.lo);
                    byte[] hiBytes = BitConverter.GetBytes(guid.hi);
                    byte[] byteGuid = new byte[16];
                    int i = 0;
                    // The two loops fill byteGuid[0..7] from lo and byteGuid[8..15] from hi,
                    // leaving i at 16 so the array is full before the Guid constructor reads it.
                    foreach (byte lo in loBytes)
                    {
                        byteGuid[i] = lo;
                        i++;
                    }
                    foreach (byte hi in hiBytes)
                    {
                        byteGuid[i] = hi;
                        i++;
                    }
                    return new Guid(byteGuid);
                }
                return null;
            }
            catch
            {
                // Any exception while rebuilding is swallowed and reported as null, the same as a
                // missing message.
                return null;
            }
        }

        /// <summary>
        /// pb 的 ProtoBuf.Message.bcl.Guid 转化为 二进制Guid
        /// </summary>
        public static Guid ToGuid(this ProtoBuf.Message.bcl.Guid guid)
        {
            try
            {
                // Same rebuild as ToNullableGuid, but both a null message and any exception
                // collapse to Guid.Empty, which callers cannot tell apart from a message that
                // actually encoded Guid.Empty.
                if (guid != null)
                {
                    byte[] loBytes = BitConverter.GetBytes(guid.lo);
                    byte[] hiBytes = BitConverter.GetBytes(guid.hi);
                    var byteGuid = new byte[16];
                    int i = 0;
                    foreach (byte lo in loBytes)
                    {
                        byteGuid[i] = lo;
                        i++;
                    }
                    foreach (byte hi in hiBytes)
                    {
                        byteGuid[i] = hi;
                        i++;
                    }
                    return new Guid(byteGuid);
                }
                // Reached only for a null message; an encoded id never takes this path.
                return Guid.Empty;
            }
            catch
            {
                return Guid.Empty;
            }
        }

        /// <summary>
        /// Rect 转化为 ProtobufRect
        /// </summary>
        public static ProtobufRect ToProtoRect(this Rect? rect)
        {
            // An absent Rect? gives a null message rather than an encoded Rect.Empty; a present
            // value is passed to the non-nullable overload.
            if (!rect.HasValue)
            {
                return null;
            }

            return ToProtoRect(rect.Value);
        }

        /// <summary>
        /// Rect 转化为 ProtobufRect
        /// </summary>
        public static ProtobufRect ToProtoRect(this Rect rect)
        {
            // The four doubles are copied unchanged, so WPF's Rect.Empty, whose X and Y are
            // positive infinity and whose width and height are negative infinity, is sent as
            // infinite values that ToRect and ToNullableRect map back to Rect.Empty.
            return new ProtobufRect { X = rect.X, Y = rect.Y, Width = rect.Width, Height = rect.Height };
        }

        /// <summary>
        /// ProtobufRect 转化为 Rect
        /// </summary>
        public static Rect? ToNullableRect(this ProtobufRect protoRect)
        {
            // A missing message gives null, while a message carrying infinities gives Rect.Empty,
            // so callers can tell "not sent" from "sent as empty".
            if (protoRect == null)
            {
                return null;
            }
            // Any single infinite field is enough to return Rect.Empty, which matches how
            // Rect.Empty itself is encoded by ToProtoRect.
            if (double.IsInfinity(protoRect.X) ||
                double.IsInfinity(protoRect.Y) ||
                double.IsInfinity(protoRect.Width) ||
                double.IsInfinity(protoRect.Height))
            {
                return Rect.Empty;
            }
            // Finite values go to the Rect constructor, which throws ArgumentException for a
            // negative width or height, for example Width = -5.
            return new Rect(protoRect.X, protoRect.Y, protoRect.Width, protoRect.Height);
        }

        /// <summary>
        /// ProtobufRect 转化为 Rect
        /// </summary>
        public static Rect ToRect(this ProtobufRect protoRect)
        {
            // Unlike ToNullableRect, a null message here also becomes Rect.Empty, so both
            // "missing" and "empty" arrive as the same value.
            if (protoRect == null)
            {
                return Rect.Empty;
            }
            if (double.IsInfinity(protoRect.X) ||
                double.IsInfinity(protoRect.Y) ||
                double.IsInfinity(protoRect.Width) ||
                double.IsInfinity(protoRect.Height))
            {
                return Rect.Empty;
            }
            return new Rect(protoRect.X, protoRect.Y, protoRect.Width, protoRect.Height);
        }

        /// <summary>
        /// TOPoint 转化为 Point
        /// </summary>
        public static Point? NullablePointToPoint(this TOPoint point)
        {
            // A null message gives a null Point?, letting callers skip points that were never set;
            // ToPoint has no such check.
            if (point == null)
            {
                return null;
            }
            return new Point(point.X, point.Y);
        }

        /// <summary>
        /// Maps the three known local members to their wire counterparts, for example
        /// MediaOperation.Unknown to UnknownOperation; any other value, such as an undefined number
        /// cast to the enum, falls out of the switch and throws ArgumentException carrying the
        /// value's text.
        /// </summary>
        public static MediaStreamingOperation ToProto(this MediaOperation operation)
        {
            switch (operation)
            {
                case MediaOperation.Pause: return MediaStreamingOperation.Pause;
                case MediaOperation.Play: return MediaStreamingOperation.Play;
                case MediaOperation.Unknown: return MediaStreamingOperation.UnknownOperation;
            }

            throw new ArgumentException(operation.ToString());
        }

        /// <summary>
        /// Inverse of ToProto with the same three pairs; an unlisted wire value throws
        /// ArgumentException with its ToString text, so callers decoding messages get an exception
        /// here rather than a fallback.
        /// </summary>
        public static MediaOperation ToMediaOperation(this MediaStreamingOperation operation)
        {
            switch (operation)
            {
                case MediaStreamingOperation.Pause: return MediaOperation.Pause;
                case MediaStreamingOperation.Play: return MediaOperation.Play;
                case MediaStreamingOperation.UnknownOperation: return MediaOperation.Unknown;
            }

            throw new ArgumentException(operation.ToString());
        }

        /// <summary>
        /// Each known wire member maps to the local member of the same name; anything else,
        /// including numeric values the enum does not define, becomes Unknown instead of throwing.
        /// </summary>
        public static CancelRaiseHandResult ToLocalType(this ProtoBuf.Message.CancelRaiseHandResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.CancelRaiseHandResult.Success:
                    return CancelRaiseHandResult.Success;
                case ProtoBuf.Message.CancelRaiseHandResult.MeetingNotStarted:
                    return CancelRaiseHandResult.MeetingNotStarted;
                case ProtoBuf.Message.CancelRaiseHandResult.InvalidTargetParticipant:
                    return CancelRaiseHandResult.InvalidTargetParticipant;
                case ProtoBuf.Message.CancelRaiseHandResult.HasNoRightToCancel:
                    return CancelRaiseHandResult.HasNoRightToCancel;
                case ProtoBuf.Message.CancelRaiseHandResult.HasNoExistingRaiseHandRequest:
                    return CancelRaiseHandResult.HasNoExistingRaiseHandRequest;
            }
            return CancelRaiseHandResult.Unknown;
        }

        /// <summary>
        /// Same pattern as the cancel mapping: five named results pass through, anything else
        /// becomes RaiseHandResult.Unknown.
        /// </summary>
        public static RaiseHandResult ToLocalType(this ProtoBuf.Message.RaiseHandResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.RaiseHandResult.Success:
                    return RaiseHandResult.Success;
                case ProtoBuf.Message.RaiseHandResult.MeetingNotStarted:
                    return RaiseHandResult.MeetingNotStarted;
                case ProtoBuf.Message.RaiseHandResult.IsFacilitator:
                    return RaiseHandResult.IsFacilitator;
                case ProtoBuf.Message.RaiseHandResult.IsPresenter:
                    return RaiseHandResult.IsPresenter;
                case ProtoBuf.Message.RaiseHandResult.HasExistingRaiseHandRequest:
                    return RaiseHandResult.HasExistingRaiseHandRequest;
            }
            return RaiseHandResult.Unknown;
        }

        public static DirectNominatePresenterResult ToLocalType(this ProtoBuf.Message.DirectNominatePresenterResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.DirectNominatePresenterResult.Success:
                    return DirectNominatePresenterResult.Success;
                case ProtoBuf.Message.DirectNominatePresenterResult.MeetingNotStarted:
                    return DirectNominatePresenterResult.MeetingNotStarted;
                case ProtoBuf.Message.DirectNominatePresenterResult.NotJoinedTargetParticipant:
                    return DirectNominatePresenterResult.NotJoinedTargetParticipant;
                case ProtoBuf.Message.DirectNominatePresenterResult.InvalidTargetParticipant:
                    return DirectNominatePresenterResult.InvalidTargetParticipant;
                case ProtoBuf.Message.DirectNominatePresenterResult.HasNoRightToDirectNominate:
                    return DirectNominatePresenterResult.HasNoRightToDirectNominate;
            }
            return DirectNominatePresenterResult.Unknown;
        }

        public static ApproveRaiseHandResult ToLocalType(this ProtoBuf.Message.ApproveRaiseHandResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.ApproveRaiseHandResult.Success:
                    return ApproveRaiseHandResult.Success;
                case ProtoBuf.Message.ApproveRaiseHandResult.MeetingNotStarted:
                    return ApproveRaiseHandResult.MeetingNotStarted;
                case ProtoBuf.Message.ApproveRaiseHandResult.InvalidTargetParticipant:
                    return ApproveRaiseHandResult.InvalidTargetParticipant;
                case ProtoBuf.Message.ApproveRaiseHandResult.HasNoRightToApprove:
                    return ApproveRaiseHandResult.HasNoRightToApprove;
                case ProtoBuf.Message.ApproveRaiseHandResult.HasNoExistingRaiseHandRequest:
                    return ApproveRaiseHandResult.HasNoExistingRaiseHandRequest;
            }
            return ApproveRaiseHandResult.Unknown;
        }

        public static FinishPresenterRaiseHandResult ToLocalType(this ProtoBuf.Message.FinishPresenterRaiseHandResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.FinishPresenterRaiseHandResult.Success:
                    return FinishPresenterRaiseHandResult.Success;
                case ProtoBuf.Message.FinishPresenterRaiseHandResult.MeetingNotStarted:
                    return FinishPresenterRaiseHandResult.MeetingNotStarted;
                case ProtoBuf.Message.FinishPresenterRaiseHandResult.InvalidTargetParticipant:
                    return FinishPresenterRaiseHandResult.InvalidTargetParticipant;
                case ProtoBuf.Message.FinishPresenterRaiseHandResult.NotCurrentlyRaiseHandPresenting:
                    return FinishPresenterRaiseHandResult.NotCurrentlyRaiseHandPresenting;
                case ProtoBuf.Message.FinishPresenterRaiseHandResult.HasNoRightToFinish:
                    return FinishPresenterRaiseHandResult.HasNoRightToFinish;
            }
            return FinishPresenterRaiseHandResult.Unknown;
        }

        /// <summary>
        /// ServerError is matched explicitly, so only values outside the four listed members reach
        /// the Unknown fallback.
        /// </summary>
        public static AddNoteResult ToLocalType(this ProtoBuf.Message.AddNoteResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.AddNoteResult.ServerError:
                    return AddNoteResult.ServerError;
                case ProtoBuf.Message.AddNoteResult.Success:
                    return AddNoteResult.Success;
                case ProtoBuf.Message.AddNoteResult.InvalidOriginalFileId:
                    // The wire name InvalidOriginalFileId maps to the shorter local
                    // InvalidOriginalId.
                    return AddNoteResult.InvalidOriginalId;
                case ProtoBuf.Message.AddNoteResult.NoRights:
                    return AddNoteResult.NoRights;
            }
            return AddNoteResult.Unknown;
        }

        public static AddNotePageResult ToLocalType(this ProtoBuf.Message.AddNotePageResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.AddNotePageResult.ServerError:
                    return AddNotePageResult.ServerError;
                case ProtoBuf.Message.AddNotePageResult.Success:
                    return AddNotePageResult.Success;
                case ProtoBuf.Message.AddNotePageResult.InvalidNoteId:
                    return AddNotePageResult.InvalidNoteId;
                case ProtoBuf.Message.AddNotePageResult.NoRights:
                    return AddNotePageResult.NoRights;
                case ProtoBuf.Message.AddNotePageResult.PageLimit:
                    return AddNotePageResult.PageLimit;
            }
            return AddNotePageResult.Unknown;
        }

        public static DeleteNotePageResult ToLocalType(this ProtoBuf.Message.DeleteNotePageResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.DeleteNotePageResult.ServerError:
                    return DeleteNotePageResult.ServerError;
                case ProtoBuf.Message.DeleteNotePageResult.Success:
                    return DeleteNotePageResult.Success;
                case ProtoBuf.Message.DeleteNotePageResult.InvalidParameter:
                    return DeleteNotePageResult.InvalidParameter;
                case ProtoBuf.Message.DeleteNotePageResult.NoRights:
                    return DeleteNotePageResult.NoRights;
            }
            return DeleteNotePageResult.Unknown;
        }

        public static UpdateNotePageItemsResult ToLocalType(this ProtoBuf.Message.UpdateNotePageItemsResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.UpdateNotePageItemsResult.ServerError:
                    return UpdateNotePageItemsResult.ServerError;
                // The wire success member here is SuccessUpdateNotePageItems, not Success, so it
                // is matched by that name and reported as plain Success.
                case ProtoBuf.Message.UpdateNotePageItemsResult.SuccessUpdateNotePageItems:
                    return UpdateNotePageItemsResult.Success;
                case ProtoBuf.Message.UpdateNotePageItemsResult.InvalidParameter:
                    return UpdateNotePageItemsResult.InvalidParameter;
                case ProtoBuf.Message.UpdateNotePageItemsResult.NoRights:
                    return UpdateNotePageItemsResult.NoRights;
            }
            return UpdateNotePageItemsResult.Unknown;
        }

        /// <summary>
        /// Only three wire members are listed here, so every other value, whatever its name, is
        /// reported as Unknown.
        /// </summary>
        public static RequestCollaborateResult ToLocalType(this ProtoBuf.Message.RequestCollaborateResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.RequestCollaborateResult.ServerError:
                    return RequestCollaborateResult.ServerError;
                case ProtoBuf.Message.RequestCollaborateResult.Success:
                    return RequestCollaborateResult.Success;
                case ProtoBuf.Message.RequestCollaborateResult.NoRights:
                    return RequestCollaborateResult.NoRights;
            }
            return RequestCollaborateResult.Unknown;
        }

        public static SystemNotificationType ToLocalType(this ProtoBuf.Message.SystemNotificationType type)
        {
            switch (type)
            {
                case ProtoBuf.Message.SystemNotificationType.MeetingConcurrentConnectionLimitExceeded:
                    return SystemNotificationType.MeetingConcurrentConnectionLimitExceeded;
                case ProtoBuf.Message.SystemNotificationType.TenantConcurrentConnectionLimitExceeded:
                    return SystemNotificationType.TenantConcurrentConnectionLimitExceeded;
                case ProtoBuf.Message.SystemNotificationType.WarningBeforeMeetingTimeLimit:
                    return SystemNotificationType.WarningBeforeMeetingTimeLimit;
            }
            // Any notification type not listed above comes back as Unknown rather than throwing,
            // so a caller switching on the result needs an Unknown branch.
            return SystemNotificationType.Unknown;
        }

        public static MeetingMode ToLocalType(this ProtoBuf.Message.MeetingMode mode)
        {
            switch (mode)
            {
                // Wire names carry a MeetingMode suffix that the local members drop, for example
                // SeminarMeetingMode becomes Seminar.
                case ProtoBuf.Message.MeetingMode.NormalMeetingMode:
                    return MeetingMode.Normal;
                case ProtoBuf.Message.MeetingMode.SeminarMeetingMode:
                    return MeetingMode.Seminar;
            }
            return MeetingMode.Unknown;
        }

        public static ChangeMeetingModeResult ToLocalType(this ProtoBuf.Message.ChangeMeetingModeResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.ChangeMeetingModeResult.ServerError:
                    return ChangeMeetingModeResult.ServerError;
                case ProtoBuf.Message.ChangeMeetingModeResult.Success:
                    return ChangeMeetingModeResult.Success;
                case ProtoBuf.Message.ChangeMeetingModeResult.NoRights:
                    return ChangeMeetingModeResult.NoRights;
            }
            return ChangeMeetingModeResult.Unknown;
        }

        public static RequestSyncAllResult ToLocalType(this ProtoBuf.Message.RequestSyncAllResult result)
        {
            switch (result)
            {
                case ProtoBuf.Message.RequestSyncAllResult.ServerError:
                    return RequestSyncAllResult.ServerError;
                case ProtoBuf.Message.RequestSyncAllResult.Success:
                    return RequestSyncAllResult.Success;
                case ProtoBuf.Message.RequestSyncAllResult.NoRights:
                    return RequestSyncAllResult.NoRights;
            }
            return RequestSyncAllResult.Unknown;
        }

        public static VideoControlMode ToLocalType(this ProtoBuf.Message.VideoControlMode mode)
        {
            switch (mode)
            {
                case ProtoBuf.Message.VideoControlMode.DesignateMode:
                    return VideoControlMode.DesignateMode;
                case ProtoBuf.Message.VideoControlMode.FollowTalkerMode:
                    return VideoControlMode.FollowTalkerMode;
            }
            // The fallback here is None, not Unknown as in the other ToLocalType overloads.
            return VideoControlMode.None;
        }
    }
}
