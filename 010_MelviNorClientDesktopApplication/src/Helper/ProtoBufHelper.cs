/*
 * Converts data between the meeting service's protobuf messages and the desktop client's model
 * objects, mostly through extension methods so callers can write message.ToX(). Incoming
 * participants, appointments, chats and note items are rebuilt into model types, while outgoing
 * note items, colors, text edits and control choices are packed into messages. Larger conversions
 * are built from smaller ones: a participant first gets its user, guest or conference record, and
 * then the shared fields such as role, join times and client info are filled in. Timestamps in
 * every message pass through ReadTimeSpanTicks and ToDateTime. Text edits travel in both
 * directions between protobuf TextOperation lists and operational-transformation operations. The
 * class keeps no mutable state, and EpochOrigin is its only field.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Utilities;
using MelviNor.OperationalTransformation;
using MelviNor.OperationalTransformation.Operations;
using ProtoBuf.Message;
using BclDateTime = ProtoBuf.Message.bcl.DateTime;
using Participant = MelviNor.Client.Desktop.Application.Model.Data.Participant;
using MediaChannelStatus = MelviNor.Client.Desktop.Application.Model.Data.MediaChannelStatus;
using Chat = MelviNor.Client.Desktop.Application.Model.Data.Chat;
using ChatParticipant = MelviNor.Client.Desktop.Application.Model.Data.ChatParticipant;
using NoteTextItem = MelviNor.Client.Desktop.Application.Model.Data.NoteTextItem;
using NoteImageItem = MelviNor.Client.Desktop.Application.Model.Data.NoteImageItem;
using MeetingMode = MelviNor.Client.MeetingController.Data.MeetingMode;
using static System.String;
using NoteItem = ProtoBuf.Message.NoteItem;
using NotePage = MelviNor.Client.Desktop.Application.Model.Data.NotePage;
using StylusPoint = System.Windows.Input.StylusPoint;

namespace MelviNor.Client.Desktop.Application.Helper
{
    internal static class ProtoBufHelper
    {
        /// <summary>
        ///     Convert Proto Buffer Participant message to TO Participant
        /// </summary>
        /// <param name="p"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        internal static Participant ToParticipant(this ProtoBuf.Message.Participant p, Guid sessionId)
        {
            // The user part comes from ToUser, so the picture URL already carries the session id.
            // A UserID that is not a GUID string makes the Guid constructor throw before any
            // participant exists. Role comes from ToRoleType, and JoinedAt or LeftAt stay null
            // when the message has no timestamp.
            var participant = new Participant(p.ToUser(sessionId))
            {
                ParticipantId = DataConvertHelper.ToGuid(p.ParticipantGuid),
                MeetingRole = ToRoleType(p.RoleID),
                JoinedAt = ToDateTime(p.JoinedAt),
                LeftAt = ToDateTime(p.LeftAt)
            };
            // The camera, mic, video-meeting and photoshoot flags are set only when the message
            // carries a video status; otherwise they keep the values the constructor gave them.
            // EnablePhotoshoot is read from the participant itself, not from VideoUserStatus, yet
            // it is still skipped when VideoUserStatus is null.
            if (p.VideoUserStatus != null)
            {
                participant.CameraOn = p.VideoUserStatus.CameraOn;
                participant.MicOn = p.VideoUserStatus.MicOn;
                participant.JoinVideoMeeting = p.VideoUserStatus.JoinVideoMeeting;
                participant.EnablePhotoshoot = p.EnablePhotoshoot;
            }

            // Rules are assigned only when present, so a missing field leaves the property as the
            // constructor set it.
            if (p.ParticipantRules != null)
            {
                participant.ParticipantRules = p.ParticipantRules;
            }



            // TOParticipantClientInfo keeps only clients that have desktop capture on and a
            // machine name. Every kept entry therefore has EnableDesktopCapture true, and the Any
            // check is true exactly when the list is not empty. Example: one client with capture
            // on and machine name PC1, plus one with capture off, gives a one-entry list and
            // EnableDesktopCapture true.
            if (p.ClientInfoList != null)
            {
                participant.ParticipantClientInfo = p.ClientInfoList.TOParticipantClientInfo();
                participant.EnableDesktopCapture =
                    participant.ParticipantClientInfo.Any(pd => pd.EnableDesktopCapture == true);
            }


            return participant;
        }


        /// <summary>
        ///     Convert Proto Buffer Participant message to TO Userdirectory
        /// </summary>
        /// <param name="p"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        internal static UserDirectoryParticipant ToUserDirectoryParticipant(this ProtoBuf.Message.Participant p,
            Guid sessionId)
        {
            // Same shape as ToParticipant, but built on a UserDirectoryMember from ToUserDir.
            // Client info is not read here, so the desktop-capture fields keep their defaults.
            var participant = new UserDirectoryParticipant(p.ToUserDir(sessionId))
            {
                ParticipantId = DataConvertHelper.ToGuid(p.ParticipantGuid),
                MeetingRole = ToRoleType(p.RoleID),
                JoinedAt = ToDateTime(p.JoinedAt),
                LeftAt = ToDateTime(p.LeftAt)
            };
            if (p.VideoUserStatus != null)
            {
                participant.CameraOn = p.VideoUserStatus.CameraOn;
                participant.MicOn = p.VideoUserStatus.MicOn;
                participant.JoinVideoMeeting = p.VideoUserStatus.JoinVideoMeeting;
                participant.EnablePhotoshoot = p.EnablePhotoshoot;
            }

            if (p.ParticipantRules != null)
            {
                participant.ParticipantRules = p.ParticipantRules;
            }

            return participant;
        }


        /// <summary>
        /// Convert Proto Buffer Participant message to TO TV conference Participant
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static TVConferenceParticipant ToTVConferenceParticipant(this ProtoBuf.Message.Participant p)
        {

            // Built on ToTVConference, which uses only the user id and names. No session id or
            // picture URL is involved, which is why this method takes no sessionId.
            var participant = new TVConferenceParticipant(p.ToTVConference())
            {
                ParticipantId = DataConvertHelper.ToGuid(p.ParticipantGuid),
                MeetingRole = ToRoleType(p.RoleID),
                JoinedAt = ToDateTime(p.JoinedAt),
                LeftAt = ToDateTime(p.LeftAt)
            };
            if (p.VideoUserStatus != null)
            {
                participant.CameraOn = p.VideoUserStatus.CameraOn;
                participant.MicOn = p.VideoUserStatus.MicOn;
                participant.JoinVideoMeeting = p.VideoUserStatus.JoinVideoMeeting;
                participant.EnablePhotoshoot = p.EnablePhotoshoot;
            }

            if (p.ParticipantRules != null)
            {
                participant.ParticipantRules = p.ParticipantRules;
            }

            // The channel list is replaced only when the message holds four or more entries, and
            // the new entries keep message order. With three or fewer entries, none are converted
            // and TVMediaChannelStatusList keeps whatever it held before.
            if (p.TVConferenceMediaChannelStatusList.Count >= 4)
            {

                InterObservable<MediaChannelStatus> mediaChannel = new InterObservable<MediaChannelStatus>();

                foreach (ProtoBuf.Message.MediaChannelStatus item in p.TVConferenceMediaChannelStatusList)
                {
                    mediaChannel.Add(item.ToMediaChannelStatus());
                }

                participant.TVMediaChannelStatusList = mediaChannel;
            }

            return participant;
        }

        internal static MediaChannelStatus ToMediaChannelStatus(this ProtoBuf.Message.MediaChannelStatus p)
        {
            // The channel type goes through ToMediaChannelType, and the status value is passed to
            // the constructor unchanged.
            return new MediaChannelStatus(p.ChannelType.ToMediaChannelType(), p.Status);
        }

        internal static MediaChannelStatus.MediaChannelType ToMediaChannelType(this ProtoBuf.Message.MediaChannelStatus.MediaChannelType p)
        {

            // Starts as AudioIn, so a message value outside the four listed cases also yields
            // AudioIn instead of throwing.
            MediaChannelStatus.MediaChannelType mediaChannel = MediaChannelStatus.MediaChannelType.AudioIn;
            switch (p)
            {
                case ProtoBuf.Message.MediaChannelStatus.MediaChannelType.AudioIn:
                    mediaChannel = MediaChannelStatus.MediaChannelType.AudioIn;
                    break;
                case ProtoBuf.Message.MediaChannelStatus.MediaChannelType.AudioOut:
                    mediaChannel = MediaChannelStatus.MediaChannelType.AudioOut;
                    break;
                case ProtoBuf.Message.MediaChannelStatus.MediaChannelType.VideoIn:
                    mediaChannel = MediaChannelStatus.MediaChannelType.VideoIn;
                    break;
                case ProtoBuf.Message.MediaChannelStatus.MediaChannelType.VideoOut:
                    mediaChannel = MediaChannelStatus.MediaChannelType.VideoOut;
                    break;
            }

            return mediaChannel;
        }
        /// <summary>
        /// Convert Proto Buffer Participant message to TO User
        /// </summary>
        /// <param name="p"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        internal static User ToUser(this ProtoBuf.Message.Participant p, Guid sessionId)
        {
            // The session id is appended to PictureUrl as a query string. Example: img/p1.png with
            // session g gives img/p1.png?sessionId= followed by g in its default hyphenated form.
            // String.Format writes a null PictureUrl as empty, which leaves only the query part.
            // UserRole is not set here.
            var participant = new User()
            {
                ID = new Guid(p.UserID),
                FirstName = p.FirstName,
                LastName = p.LastName,
                PictureUrl = Format("{0}?sessionId={1}", p.PictureUrl, sessionId),
                Company = p.CompanyName,
                Department = p.DepartmentName,
                Email = p.Email,
            };
            return participant;
        }

        /// <summary>
        /// Convert Proto Buffer Participant message to TO User Dir
        /// </summary>
        /// <param name="p"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        internal static UserDirectoryMember ToUserDir(this ProtoBuf.Message.Participant p, Guid sessionId)
        {
            // Copies the same fields as ToUser under the directory member's property names.
            // IsForParticipant is always true for members made here.
            var participant = new UserDirectoryMember()
            {
                ID = new Guid(p.UserID),
                FirstName = p.FirstName,
                LastName = p.LastName,
                ProfilePictureUrl = Format("{0}?sessionId={1}", p.PictureUrl, sessionId),
                CompanyName = p.CompanyName,
                DepartmentName = p.DepartmentName,
                Email = p.Email,
                IsForParticipant = true,
            };
            return participant;
        }

        /// <summary>
        /// Convert Proto Buffer Participant message to TO Tv Conference
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static TVConference ToTVConference(this ProtoBuf.Message.Participant p)
        {
            // The user id goes into the constructor, and only first and last name are copied.
            // Email, company and picture stay unset.
            var participant = new TVConference(new Guid(p.UserID))
            {
                FirstName = p.FirstName,
                LastName = p.LastName,

            };
            return participant;
        }

        /// <summary>
        /// Convert Proto Buffer Participant message to TO GuestParticipant
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static GuestParticipant ToGuestParticipant(this ProtoBuf.Message.Participant p)
        {
            // Guest counterpart of ToParticipant, with identical handling of role, times, video
            // status, rules and client info; only the base object comes from ToGuest.
            var participant = new GuestParticipant(p.ToGuest())
            {
                ParticipantId = DataConvertHelper.ToGuid(p.ParticipantGuid),
                MeetingRole = ToRoleType(p.RoleID),
                JoinedAt = ToDateTime(p.JoinedAt),
                LeftAt = ToDateTime(p.LeftAt)
            };
            if (p.VideoUserStatus != null)
            {
                participant.CameraOn = p.VideoUserStatus.CameraOn;
                participant.MicOn = p.VideoUserStatus.MicOn;
                participant.JoinVideoMeeting = p.VideoUserStatus.JoinVideoMeeting;
                participant.EnablePhotoshoot = p.EnablePhotoshoot;
            }

            if (p.ParticipantRules != null)
            {
                participant.ParticipantRules = p.ParticipantRules;
            }

            if (p.ClientInfoList != null)
            {
                participant.ParticipantClientInfo = p.ClientInfoList.TOParticipantClientInfo();
                participant.EnableDesktopCapture =
                    participant.ParticipantClientInfo.Any(pd => pd.EnableDesktopCapture == true);
            }

            return participant;
        }

        /// <summary>
        /// Convert Proto Buffer Participant message to TO Guest
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        internal static Guest ToGuest(this ProtoBuf.Message.Participant p)
        {
            // Email goes into the Guest constructor and DisplayName becomes Name. First and last
            // name are not used for guests.
            return new Guest(p.Email)
            {
                ID = new Guid(p.UserID),
                Name = p.DisplayName,
            };
        }

        /// <summary>
        /// Only the exact, case-sensitive string Facilitator gives the facilitator role. Lower-case
        /// facilitator, null, an empty string and every other value all give Participant.
        /// </summary>
        private static MeetingRoleType ToRoleType(string roleId)
        {
            if (roleId == "Facilitator")
            {
                return MeetingRoleType.Facilitator;
            }
            return MeetingRoleType.Participant;
        }

        /// <summary>
        /// Builds a new collection on each call, with entries in input order. A null list would
        /// throw in foreach, so both callers test ClientInfoList for null before calling.
        /// </summary>
        internal static InterObservable<ParticipantClientInfo> TOParticipantClientInfo(this List<ClientInfo> clientInfo)
        {
            var clientInfoPar = new InterObservable<ParticipantClientInfo>();
            foreach (var ci in clientInfo)
            {
                // A client with capture on but a null or empty machine name is dropped, and so is
                // every client with capture off.
                if (ci.EnableDesktopCapture && !IsNullOrEmpty(ci.MachineName))
                {
                    clientInfoPar.Add(new ParticipantClientInfo()
                    {
                        ClientID = DataConvertHelper.ToGuid(ci.ClientId),
                        EnableDesktopCapture = ci.EnableDesktopCapture,
                        MachineName = ci.MachineName
                    });
                }
            }

            return clientInfoPar;
        }

        /// <summary>
        /// Built without a DateTimeKind, so its Kind is Unspecified, and values derived from it
        /// with AddTicks keep that Kind.
        /// </summary>
        internal static readonly DateTime EpochOrigin = new DateTime(1970, 1, 1, 0, 0, 0, 0);

        /// <summary>
        /// Turns the bcl DateTime message's scale and offset into a signed tick count from the
        /// epoch, by multiplying the offset by the tick length of its unit. Example: scale
        /// MILLISECONDS with offset 1500 gives 1500 × 10,000 = 15,000,000 ticks, which is 1.5
        /// seconds after the epoch.
        /// </summary>
        internal static long ReadTimeSpanTicks(BclDateTime bclDateTime)
        {
            var tickscale = BclDateTime.TimeSpanScale.DAYS;
            var offset = 0L;
            tickscale = bclDateTime.scale;
            offset = bclDateTime.offset;

            switch (tickscale)
            {
                case BclDateTime.TimeSpanScale.DAYS:
                    return offset * TimeSpan.TicksPerDay;

                case BclDateTime.TimeSpanScale.HOURS:
                    return offset * TimeSpan.TicksPerHour;

                case BclDateTime.TimeSpanScale.MINUTES:
                    return offset * TimeSpan.TicksPerMinute;

                case BclDateTime.TimeSpanScale.SECONDS:
                    return offset * TimeSpan.TicksPerSecond;

                case BclDateTime.TimeSpanScale.MILLISECONDS:
                    return offset * TimeSpan.TicksPerMillisecond;

                case BclDateTime.TimeSpanScale.TICKS:
                    return offset;

                // MINMAX marks the ends of the range. Offset -1 gives long.MinValue and offset 1
                // gives long.MaxValue, and ToDateTime maps these sentinels to DateTime.MinValue
                // and MaxValue. Offset 0 or any other value gives 0, which is the epoch itself.
                case BclDateTime.TimeSpanScale.MINMAX:
                    switch (offset)
                    {
                        case -1:
                            return System.Int64.MinValue;

                        case 1:
                            return System.Int64.MaxValue;

                        case 0:
                        default:
                            return 0;
                    }

                // An unrecognized scale also gives 0 ticks, so such a timestamp reads as the epoch
                // instead of failing.
                default:
                    return 0;
            }
        }

        /// <summary>
        /// A missing timestamp gives null, so optional fields stay unset. The MINMAX extremes give
        /// DateTime.MinValue and MaxValue as they are. Otherwise the ticks count from 1970-01-01
        /// and the result is shown in local time. AddTicks throws ArgumentOutOfRangeException if
        /// the sum falls outside the DateTime range.
        /// </summary>
        internal static DateTime? ToDateTime(this BclDateTime p)
        {
            if (p == null) return null;
            var ticks = ReadTimeSpanTicks(p);
            // The sentinels are tested before AddTicks, because adding either extreme tick count
            // to the epoch would go beyond the DateTime range.
            if (ticks == long.MinValue) return DateTime.MinValue;
            if (ticks == long.MaxValue) return DateTime.MaxValue;
            // AddTicks keeps EpochOrigin's Unspecified Kind, so the local-time conversion on the
            // next line treats the value as UTC. Example: 0 ticks is midnight at the epoch in UTC,
            // shown as 09:00 on a machine at UTC+9.
            var result = EpochOrigin.AddTicks(ticks);
            return result.ToLocalTime();
        }

        /// <summary>
        /// The target zone is always the machine's local zone. Utc and Local values are rebuilt
        /// with their own Kind and converted, so a Local value comes back unchanged. An Unspecified
        /// value is relabelled as Utc first; for example, an Unspecified 12:00 becomes 13:00 on a
        /// machine at UTC+1.
        /// </summary>
        internal static DateTime ToLocalTime(this DateTime p)
        {
            DateTime destination;
            switch (p.Kind)
            {
                case DateTimeKind.Utc:
                case DateTimeKind.Local:
                    destination = TimeZoneInfo.ConvertTime(new DateTime(p.Ticks, p.Kind), TimeZoneInfo.Local);
                    break;
                default:
                    destination = TimeZoneInfo.ConvertTime(new DateTime(p.Ticks, DateTimeKind.Utc), TimeZoneInfo.Local);
                    break;
            }
            return destination;
        }

        /// <summary>
        /// Convert Proto Buffer Appointment message to TO Appointment
        /// </summary>
        /// <param name="md"></param>
        /// <param name="participants"></param>
        /// <param name="confrenceType"></param>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        internal static Appointment ToAppointment(this BasicDetails md, List<ProtoBuf.Message.Participant> participants, ProtoBuf.Message.ConferenceType confrenceType,
            Guid sessionId)
        {
            // The organizer is found among the participants by exact, ordinal match on the UserID
            // string, and the first match wins.
            string organizerUserId = md.Organizer;

            var orgPart = participants.FirstOrDefault(participant => participant.UserID == organizerUserId); // md.Organizer

            Participant organizer = null;
            // If the organizer is not in the list, a minimal participant is made from the
            // organizer id, with BasicUser role and the organizer display name as FirstName. It
            // has no picture URL or session id. An Organizer value that is not a GUID string
            // throws at this point.
            if (orgPart != null)
            {
                organizer = orgPart.ToParticipant(sessionId);
            }
            else
            {
                organizer = new Participant(new User()
                {
                    ID = new Guid(organizerUserId),
                    UserRole = UserRole.BasicUser,
                    FirstName = md.OrganizerDisplayName
                });
            }

            Appointment meeting = new Appointment()
            {
                MeetingId = md.MeetingGuid.ToGuid(),
                MeetingTitle = md.MeetingTitle,
                MeetingObjective = md.MeetingObjective,
                Organizer = organizer,
                GuestAutoJoin = md.GuestAutoJoin

            };

            // Only the Vidyo and Voice types are mapped. Any other value leaves
            // meeting.ConferenceType at the Appointment default.
            switch (confrenceType)
            {
                case ProtoBuf.Message.ConferenceType.VidyoType:
                    meeting.ConferenceType = Client.Desktop.Application.Model.ConferenceType.Vidyo;
                    break;
                case ProtoBuf.Message.ConferenceType.VoiceType:
                    meeting.ConferenceType = Client.Desktop.Application.Model.ConferenceType.Voice;
                    break;
            }

            // Start and end are assigned only when present, so a missing timestamp keeps the
            // Appointment's own value. The nullable guest library date is likewise assigned only
            // when the message has one.
            DateTime? startTime = md.MeetingStartTime.ToDateTime();
            if (startTime != null)
                meeting.StartTime = (DateTime)startTime;

            DateTime? endTime = md.MeetingEndTime.ToDateTime();
            if (endTime != null)
                meeting.EndTime = (DateTime)endTime;

            DateTime? guestLibraryExpireDate = md.GuestLibraryExpireDate.ToDateTime();
            if (guestLibraryExpireDate != null)
                meeting.GuestLibraryEndDate = guestLibraryExpireDate;

            return meeting;
        }

        #region ShareAtBoardCast

        /// <summary>
        /// Convert Proto TextOperationMessage message to TO OTMessage
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static OTMessage ToOTMessage(this TextOperationMessage m)
        {
            // The message field RemoveVersion feeds the remote version of the OTMessage.
            // ToTextOperationMessage writes RemoteVersion back into the same field, so the two
            // conversions mirror each other.
            return new OTMessage(m.LocalVersion, m.RemoveVersion, m.Operations.ToOTOperation());
        }

        /// <summary>
        /// Convert Proto TO OTMessage message to TextOperationMessage 
        /// </summary>
        /// <param name="m"></param>
        /// <param name="textId"></param>
        /// <param name="isSubView"></param>
        /// <returns></returns>
        internal static TextOperationMessage ToTextOperationMessage(this OTMessage m, Guid textId, bool isSubView= false)
        {
            // TextId and the sub-view flag come from the caller, not from the OTMessage. The OT
            // operation tree is flattened into the message's Operations list on the next
            // statement.
            var textOperationMessage = new TextOperationMessage()
            {
                LocalVersion = (int)m.LocalVersion,
                RemoveVersion = (int)m.RemoteVersion,
                TextId = textId.ToProtoGuid(),
                IsSubView = isSubView
            };
            textOperationMessage.Operations.AddRange(m.Operation.ToTextOperation());
            return textOperationMessage;
        }


        /// <summary>
        /// Convert Proto TextOperation message to OTOperation
        /// </summary>
        /// <param name="operations"></param>
        /// <returns></returns>
        internal static OTOperation ToOTOperation(this IEnumerable<TextOperation> operations)
        {
            // Each protobuf operation becomes one OT operation, in list order. The result is
            // always wrapped in an OTCompositeOperation, even for one operation or an empty list,
            // and Ack becomes the shared OTNoOperation.NOOPERATION instance. Example: [TextInsert
            // at 3 "ab", TextDelete at 0 length 1] gives a composite holding an insert and then a
            // delete.
            List<OTOperation> otoperation = new List<OTOperation>();
            // Select is lazy, but AddRange enumerates it at once, so every operation is converted
            // before the composite is built.
            otoperation.AddRange(operations.Select<TextOperation, OTOperation>(o =>
            {
                switch (o.Type)
                {
                    case TextOperation.OperationType.Ack:
                        return OTNoOperation.NOOPERATION;
                    case TextOperation.OperationType.TextDelete:
                        return new OTTextDeleteOperation(o.DeleteOperation.Position, o.DeleteOperation.Length);
                    case TextOperation.OperationType.TextInsert:
                        return new OTTextInsertOperation(o.InsertOperation.Position, o.InsertOperation.Text);
                }
                return null;
            }));
            return new OTCompositeOperation(otoperation);
        }


        /// <summary>
        /// Convert OTOperation to Proto TextOperation message
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static IEnumerable<TextOperation> ToTextOperation(this OTOperation m)
        {
            // Dispatches on the runtime type. Because noop, ins and del have specific static
            // types, each call below binds to the matching overload rather than recursing into
            // this method. A composite goes through its own overload, which calls this method for
            // each child, so nested composites flatten depth first into one list. An operation of
            // any other type gives an empty list.
            var result = new List<TextOperation>();
            var noop = m as OTNoOperation;
            if (noop != null)
            {
                result.Add(noop.ToTextOperation());
                return result;
            }
            var ins = m as OTTextInsertOperation;
            if (ins != null)
            {
                result.Add(ins.ToTextOperation());
                return result;
            }
            var del = m as OTTextDeleteOperation;
            if (del != null)
            {
                result.Add(del.ToTextOperation());
            }
            var com = m as OTCompositeOperation;
            if (com != null)
            {
                result.AddRange(com.ToTextOperation());
                return result;
            }
            return result;
        }


        /// <summary>
        /// Convert OTNoOperation to Proto TextOperation message
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static TextOperation ToTextOperation(this OTNoOperation m)
        {
            // Ack carries no insert or delete payload; only Type is set.
            return new TextOperation()
            {
                Type = TextOperation.OperationType.Ack
            };
        }


        /// <summary>
        /// Convert OTTextInsertOperation to Proto TextInsertOperation message
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static TextOperation ToTextOperation(this OTTextInsertOperation m)
        {
            // Position and Text are copied as they are, so ToOTOperation rebuilds an equal insert
            // from this message.
            return new TextOperation()
            {
                Type = TextOperation.OperationType.TextInsert,
                InsertOperation = new TextInsertOperation()
                {
                    Position = m.Position,
                    Text = m.Text
                }
            };
        }


        /// <summary>
        /// Convert OTTextDeleteOperation to Proto TextDeleteOperation message
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static TextOperation ToTextOperation(this OTTextDeleteOperation m)
        {
            // Position and Length are copied as they are, matching the OTTextDeleteOperation that
            // ToOTOperation builds on the way in.
            return new TextOperation()
            {
                Type = TextOperation.OperationType.TextDelete,
                DeleteOperation = new TextDeleteOperation()
                {
                    Position = m.Position,
                    Length = m.Length
                }
            };
        }


        /// <summary>
        /// Convert OTCompositeOperation to Proto TextOperation messages
        /// </summary>
        /// <param name="m"></param>
        /// <returns></returns>
        internal static IEnumerable<TextOperation> ToTextOperation(this OTCompositeOperation m)
        {
            // SelectMany concatenates the children's lists in child order, and nothing is
            // converted until the caller enumerates the result. Example: a composite of [insert,
            // composite[delete, no-op]] yields insert, delete, Ack.
            return m.Operations.Select(o => o.ToTextOperation()).SelectMany(o => o);
        }





        /// <summary>
        /// Note and Original files both count as documents, and Media maps to media. Any other
        /// value throws ArgumentOutOfRangeException, so only these three types may be passed.
        /// </summary>
        public static FileType ToFileType(this MeetingFile.MeetingFileType fileType)
        {
            switch (fileType)
            {
                case MeetingFile.MeetingFileType.Note:
                case MeetingFile.MeetingFileType.Original:
                    return FileType.Document;

                case MeetingFile.MeetingFileType.Media:
                    return FileType.Media;

                default:
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Each of the four channels is assigned by name, so the field order of the message does
        /// not matter.
        /// </summary>
        public static ProtoBuf.Message.Color ToProtoBufColor(this System.Windows.Media.Color color)
        {
            return new ProtoBuf.Message.Color
            {
                A = color.A,
                B = color.B,
                G = color.G,
                R = color.R
            };
        }

        /// <summary>
        /// FromArgb takes alpha, red, green and blue in that order, and each protobuf channel is
        /// cast to byte.
        /// </summary>
        public static System.Windows.Media.Color ToColor(this ProtoBuf.Message.Color color)
        {
            return System.Windows.Media.Color.FromArgb(
                (byte)color.A,
                (byte)color.R,
                (byte)color.G,
                (byte)color.B);
        }


        /// <summary>
        /// A null input gives null, so a message can leave out its drawing attributes. Only color,
        /// height and width are sent; other WPF ink settings are not carried.
        /// </summary>
        public static ProtoBuf.Message.DrawingAttributes ToProtoBufDrawingAttributes(
            this System.Windows.Ink.DrawingAttributes drawingAttributes)
        {
            if (drawingAttributes == null)
            {
                return null;
            }

            return new ProtoBuf.Message.DrawingAttributes
            {
                Color = drawingAttributes.Color.ToProtoBufColor(),
                Height = drawingAttributes.Height,
                Width = drawingAttributes.Width
            };
        }

        /// <summary>
        /// Builds a fresh WPF DrawingAttributes, so every property the message does not carry keeps
        /// its WPF default.
        /// </summary>
        public static System.Windows.Ink.DrawingAttributes ToDrawingAttributes(
            this ProtoBuf.Message.DrawingAttributes drawingAttributes)
        {
            return new System.Windows.Ink.DrawingAttributes()
            {
                Color = drawingAttributes.Color.ToColor(),
                Height = drawingAttributes.Height,
                Width = drawingAttributes.Width
            };
        }

        /// <summary>
        /// Pressure is copied as it is, along with X and Y.
        /// </summary>
        public static ProtoBuf.Message.NoteStylusPoint ToProtoBufNoteStylusPoint(
           this System.Windows.Input.StylusPoint stylusPoint)
        {
            return new ProtoBuf.Message.NoteStylusPoint
            {
                X = stylusPoint.X,
                Y = stylusPoint.Y,
                PressureFactor = stylusPoint.PressureFactor
            };
        }

        /// <summary>
        /// A NaN coordinate in the message becomes 0 on that axis, and pressure is copied
        /// unchanged.
        /// </summary>
        public static StylusPoint ToStylusPoint(this ProtoBuf.Message.NoteStylusPoint stylusPoint)
        {
            return new StylusPoint()
            {
                X = Double.IsNaN(stylusPoint.X) ? 0 : stylusPoint.X,
                Y = Double.IsNaN(stylusPoint.Y) ? 0 : stylusPoint.Y,
                PressureFactor = stylusPoint.PressureFactor
            };
        }

        /// <summary>
        /// Packs an ink stroke: identity fields, drawing attributes, every stylus point in stroke
        /// order, and the action. A null stroke gives null. Action is read without a null check, so
        /// the stroke must have one.
        /// </summary>
        public static ProtoBuf.Message.NoteItem ToProtoBufNoteItem(
            this ToStroke stroke)
        {
            if (stroke == null)
            {
                return null;
            }

            var noteItem = new ProtoBuf.Message.NoteItem
            {
                Type = ProtoBuf.Message.NoteItem.NoteItemType.Stroke,
                Creator = DataConvertHelper.ToProtoGuid(stroke.Creator),
                LastAuthor = DataConvertHelper.ToProtoGuid(stroke.LastAuthor),
                Id = DataConvertHelper.ToProtoGuid(stroke.Id)

            };
            var noteStroke = new NoteStrokeItem
            {
                DrawingAttributes = ToProtoBufDrawingAttributes(stroke.DrawingAttributes),
            };
            foreach (StylusPoint stylusPoint in stroke.StylusPoints)
            {
                noteStroke.StylusPoints.Add(ToProtoBufNoteStylusPoint(stylusPoint));
            }
            noteItem.NoteStroke = noteStroke;

            // The action name travels as command and its arguments as parameter. The reverse
            // conversions read them back into ActionName and ActionArgs.
            noteItem.Action = new ActionItem() { command = stroke.Action.ActionName, parameter = stroke.Action.ActionArgs };
            return noteItem;
        }

        /// <summary>
        /// With isSetTextEmpty the item is sent with empty text, but its position, size, colors and
        /// font size are kept. Left and Top become the message position.
        /// </summary>
        public static ProtoBuf.Message.NoteItem ToProtoBufNoteItem(this NoteTextItem noteText, bool isSetTextEmpty = false)
        {
            if (noteText == null)
            {
                return null;
            }
            var noteItem = new ProtoBuf.Message.NoteItem
            {
                Type = ProtoBuf.Message.NoteItem.NoteItemType.Text,
                Creator = DataConvertHelper.ToProtoGuid(noteText.Creator),
                LastAuthor = DataConvertHelper.ToProtoGuid(noteText.LastAuthor),
                Id = DataConvertHelper.ToProtoGuid(noteText.Id)

            };

            noteItem.Position = new ProtoBuf.Message.TOPoint { X = noteText.Left, Y = noteText.Top };
            noteItem.Width = noteText.Width;
            noteItem.Height = noteText.Height;
            var textNote = new ProtoBuf.Message.NoteTextItem

            {
                FontColor = noteText.FontColor.ToProtoBufColor(),
                BackgroundColor = noteText.BackgroundColor.ToProtoBufColor(),
                FontSize = noteText.FontSize,
                Text = isSetTextEmpty ? string.Empty : noteText.Text,
            };

            noteItem.Action = new ActionItem() { command = noteText.Action.ActionName, parameter = noteText.Action.ActionArgs };
            noteItem.NoteText = textNote;

            return noteItem;
        }

        /// <summary>
        /// Only ImageId describes the image itself. Position, size and action go on the shared
        /// NoteItem fields, the same way as for text items.
        /// </summary>
        public static ProtoBuf.Message.NoteItem ToProtoBufNoteItem(this NoteImageItem image)
        {
            if (image == null)
            {
                return null;
            }
            var noteItem = new ProtoBuf.Message.NoteItem
            {
                Type = ProtoBuf.Message.NoteItem.NoteItemType.Image,
                Creator = DataConvertHelper.ToProtoGuid(image.Creator),
                LastAuthor = DataConvertHelper.ToProtoGuid(image.LastAuthor),
                Id = DataConvertHelper.ToProtoGuid(image.Id)

            };

            noteItem.Position = new ProtoBuf.Message.TOPoint { X = image.Left, Y = image.Top };
            noteItem.Width = image.Width;
            noteItem.Height = image.Height;
            noteItem.Action = new ActionItem() { command = image.Action.ActionName, parameter = image.Action.ActionArgs };
            var imageNote = new ProtoBuf.Message.NoteImageItem
            {
                ImageId = DataConvertHelper.ToProtoGuid(image.ImageId),
            };
            noteItem.NoteImage = imageNote;

            return noteItem;
        }


        /// <summary>
        /// Rebuilds an image item on the given page, with IsImageSaved starting true.
        /// UpdateImageUri runs after the initializer, so ImageId and position are already set when
        /// it uses apiService. The action is copied only when the message has one; otherwise the
        /// item keeps its own.
        /// </summary>
        public static NoteImageItem ToImageNoteItem(this NoteItem item, NotePage parent, IAPIService apiService, INoteImageItemEventListener eventlistener = null, bool isfromUpdatingDetails = false)
        {
            NoteImageItem returnValue = new NoteImageItem(parent, item.Id.ToGuid(), item.Width, item.Height, eventlistener, isfromUpdatingDetails)
            {
                ImageId = item.NoteImage.ImageId.ToGuid(),
                Left = item.Position.X,
                Top = item.Position.Y,
                IsImageSaved = true
            };

            returnValue.UpdateImageUri(apiService);
            if (item.Action != null)
            {
                returnValue.Action.ActionName = item.Action.command;
                returnValue.Action.ActionArgs = item.Action.parameter;
            }
            return returnValue;
        }

        public static NoteTextItem ToTextNoteItem(this NoteItem item, NotePage parent, INoteTextItemEventListener eventlistener = null)
        {
            // Text and listener go to the constructor. Width comes from the message, but Height is
            // set to NaN instead of using item.Height.
            NoteTextItem returnValue = new NoteTextItem(parent, item.Id.ToGuid(), item.NoteText.Text, eventlistener)
            {
                FontSize = item.NoteText.FontSize,
                FontColor = item.NoteText.FontColor.ToColor(),
                BackgroundColor = item.NoteText.BackgroundColor.ToColor(),
                Left = item.Position.X,
                Top = item.Position.Y,
                Width = item.Width,
                Height = double.NaN
            };
            if (item.Action != null)
            {
                returnValue.Action.ActionName = item.Action.command;
                returnValue.Action.ActionArgs = item.Action.parameter;
            }
            // Only shared notes mark their text box as connected, and only when that box is a
            // TOOTTextBox; other box types and other note types are left as they are.
            // parent.Parent must be set for this check.
            if (parent.Parent.NoteType == NoteType.Share)
            {
                var textBox = returnValue.TextBox as TOOTTextBox;
                if (textBox != null)
                {
                    textBox.IsConnectedToMC = true;
                }
            }
            return returnValue;
        }

        /// <summary>
        /// Points are converted first, and a stroke with no points gives null, so callers must be
        /// ready for a null stroke. Identity fields and drawing attributes are copied next, and the
        /// action only when present.
        /// </summary>
        public static ToStroke ToToStoke(
            this NoteItem item)
        {
            var points = new StylusPointCollection();
            foreach (NoteStylusPoint point in item.NoteStroke.StylusPoints)
            {
                points.Add(point.ToStylusPoint());
            }

            if (points.Count == 0)
            {
                return null;
            }

            var toStroke = new ToStroke(points)
            {
                Creator = item.Creator.ToGuid(),
                LastAuthor = item.LastAuthor.ToGuid(),
                Id = item.Id.ToGuid(),
                DrawingAttributes = item.NoteStroke.DrawingAttributes.ToDrawingAttributes()
            };
            if (item.Action != null)
            {
                toStroke.Action.ActionName = item.Action.command;
                toStroke.Action.ActionArgs = item.Action.parameter;
            }
            return toStroke;
        }

        public static ProtoBuf.Message.MeetingMode ToProtoBufMeetingMode(this MeetingMode meetingMode)
        {
            switch (meetingMode)
            {
                case MeetingMode.Normal:
                    return ProtoBuf.Message.MeetingMode.NormalMeetingMode;
                case MeetingMode.Seminar:
                    return ProtoBuf.Message.MeetingMode.SeminarMeetingMode;
                // Unknown and any other mode map to UnknownMeetingMode.
                case MeetingMode.Unknown:
                default:
                    return ProtoBuf.Message.MeetingMode.UnknownMeetingMode;
            }
        }

        #endregion

        /// <summary>
        /// Convert from ProtoBuf chat data to TO chat data
        /// </summary>
        /// <param name="c"></param>
        /// <returns></returns>
        internal static Chat ToChat(this ProtoBuf.Message.Chat c)
        {
            // Only CreateState is carried over; every other Chat property keeps its default.
            var chat = new Chat()
            {
                ChatCreateState = c.CreateState
            };

            return chat;
        }

        /// <summary>
        /// Convert ProtoBuf ChatList (ChatInfo) to Chat Data
        /// </summary>
        /// <param name="chatInfoList"></param>
        /// <returns></returns>
        internal static ObservableCollection<ChatList> ToChatInfoList(List<ChatInfo> chatInfoList)
        {
            // Makes one ChatList per ChatInfo, in input order, and an empty input gives an empty
            // collection.
            var chatList = new ObservableCollection<ChatList>();
            foreach (var ci in chatInfoList)
            {
                chatList.Add(ci.ToChatInfo());
            }

            return chatList;
        }



        /// <summary>
        /// Convert to TO ChatList, from Proto Buf ChatInfo Message
        /// </summary>
        /// <param name="ci"></param>
        /// <returns></returns>
        internal static ChatList ToChatInfo(this ChatInfo ci)
        {
            // Messages and participants are converted through TOChatMessageList and
            // TOChatParticipantList, so a chat arrives with all its history and members filled in.
            var chatList = new ChatList()
            {
                ChatId = ci.ChatId.ToGuid(),
                ChatMessagesList = TOChatMessageList(ci.Messages),
                ChatName = ci.ChatName,
                ChatParticipants = TOChatParticipantList(ci.Participants),
                ChatSendMessageState = ci.SendMessageState,
                ChatReadMessageId = ci.ChatReadMessageId.ToGuid()
            };

            return chatList;
        }

        /// <summary>
        /// Convert from ProtoBuf chat participant list to TO chat participant list
        /// </summary>
        /// <param name="pariticipantList"></param>
        /// <returns></returns>
        internal static List<ChatParticipant> TOChatParticipantList(this List<ProtoBuf.Message.ChatParticipant> pariticipantList)
        {
            // Participants keep their input order, and an empty input gives an empty list.
            var chatPariticipantList = new List<ChatParticipant>();

            foreach (var participant in pariticipantList)
            {
                chatPariticipantList.Add(participant.TOChatParticipant());
            }

            return chatPariticipantList;
        }

        /// <summary>
        /// Convert from ProtoBuf chat message list to TO chat message list
        /// </summary>
        /// <param name="chatMessages"></param>
        /// <returns></returns>
        internal static InterObservable<ChatMessage> TOChatMessageList(List<ChatMessageInfo> chatMessages)
        {
            // Builds each entry the same way TOChatMessage does, in input order. CreatedAt is null
            // for a message without a timestamp and local time otherwise.
            InterObservable<ChatMessage> chatMessageList = new InterObservable<ChatMessage>();

            foreach (var chatMessage in chatMessages)
            {
                chatMessageList.Add(new ChatMessage()
                {
                    CreatedAt = chatMessage.CreatedAt.ToDateTime(),
                    Message = chatMessage.Message,
                    MessageId = chatMessage.MessageId.ToGuid(),
                    Sender = chatMessage.Sender.TOChatParticipant(),
                });
            }
            return chatMessageList;
        }

        /// <summary>
        /// Convert TO ChatMessage from PB-ChatMessageItem Message
        /// </summary>
        /// <param name="chatMessages"></param>
        /// <returns></returns>
        internal static ChatMessage TOChatMessage(this ChatMessageInfo chatMessages)
        {
            // The sender is converted through TOChatParticipant, so it carries only an id and
            // names.
            return new ChatMessage()
            {
                CreatedAt = chatMessages.CreatedAt.ToDateTime(),
                Message = chatMessages.Message,
                MessageId = chatMessages.MessageId.ToGuid(),
                Sender = chatMessages.Sender.TOChatParticipant(),
            };
        }

        /// <summary>
        /// Convert from ProtoBuf chat participant to TO chat participant
        /// </summary>
        /// <param name="participant"></param>
        /// <returns></returns>
        internal static ChatParticipant TOChatParticipant(this ProtoBuf.Message.ChatParticipant participant)
        {
            // Only the id and the two names are copied.
            return new ChatParticipant()
            {
                ParticipantID = participant.ParticipantId.ToGuid(),
                FirstName = participant.FirstName,
                LastName = participant.LastName
            };
        }

        /// <summary>
        /// Convert from TO conference action to ProtoBuf conference join control
        /// </summary>
        /// <param name="conferenceAction"></param>
        /// <returns></returns>
        public static ConferenceJoinControlType ToProtoBufConferenceJoinControlType(this VideoConferenceActions conferenceAction)
        {
            // Any action other than Confirm, Join or Leave maps to ConferenceJoinControlNone
            // instead of throwing.
            switch (conferenceAction)
            {
                case VideoConferenceActions.Confirm:
                    return ConferenceJoinControlType.Confirm;

                case VideoConferenceActions.Join:
                    return ConferenceJoinControlType.Join;

                case VideoConferenceActions.Leave:
                    return ConferenceJoinControlType.Leave;
                default:
                    return ConferenceJoinControlType.ConferenceJoinControlNone;
            }
        }


        /// <summary>
        /// Convert from TO VideoScreenSizeList to ProtoBuf VideoScreenSizeType
        /// </summary>
        /// <param name="videoSize"></param>
        /// <returns></returns>
        public static VideoScreenSizeType ToProtoBufVideoScreenSizeType(this VideoScreenSizeList videoSize)
        {
            // A size other than the four listed ones maps to VideoScreenSizeNone instead of
            // throwing.
            switch (videoSize)
            {                
                case VideoScreenSizeList.Large:
                    return VideoScreenSizeType.Large;

                case VideoScreenSizeList.Medium:
                    return VideoScreenSizeType.Medium;

                case VideoScreenSizeList.MenuOnly:
                    return VideoScreenSizeType.MenuOnly;

                case VideoScreenSizeList.Small:
                    return VideoScreenSizeType.Small;

                default:
                    return VideoScreenSizeType.VideoScreenSizeNone;
            }
        }

        /// <summary>
        /// Convert from TO ChatControlAction to ProtoBuf ChatControlType
        /// </summary>
        /// <param name="chatControlAction"></param>
        /// <returns></returns>
        public static ChatControlType ToProtoBufChatControlType(this ChatControlAction chatControlAction)
        {
            // A value other than On or Off maps to ChatControlNone.
            switch (chatControlAction)
            {
                case ChatControlAction.On:
                    return ChatControlType.On;

                case ChatControlAction.Off:
                    return ChatControlType.Off;

                default:
                    return ChatControlType.ChatControlNone;
            }
        }
    }
}
