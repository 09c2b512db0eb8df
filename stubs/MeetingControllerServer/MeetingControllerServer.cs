// Stand-in for the meeting controller, the server that the client (part 003) joins and that
// commands the meetings; the real one cannot be had. A small TCP server on 127.0.0.1 speaking the
// client's framing, session-key encryption and protobuf messages. It answers a join with the
// meeting's participants and files and relays between the joined clients what the meeting jobs
// need: join and leave, chat, navigation, note page items and note pages, raise hand and its
// approval, meeting mode, local recording (its meetings allow it, as a file on the device or in the
// meeting's documents), and each request of the relay table (text operations, laser pointer,
// presenter, survey, app sharing, mute, ...). What it sends follows from what the clients sent;
// the REST API stand-in that starts it tells it the meetings, their participants and files, and
// the user behind each session, and is told each upload token handed out.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using MelviNor.Utilities;
using ProtoBuf.Message;
using Bcl = ProtoBuf.Message.bcl;

namespace MeetingControllerServer
{
    public class MeetingControllerServer : IDisposable
    {
        private readonly TcpListener listener;
        private readonly Dictionary<Guid, Meeting> meetings = new Dictionary<Guid, Meeting>();
        private readonly Dictionary<Guid, Member> users = new Dictionary<Guid, Member>();
        private readonly List<Session> sessions = new List<Session>();
        private readonly object gate = new object();
        private Thread acceptThread;

        public MeetingControllerServer(int port = 0)
        {
            listener = new TcpListener(IPAddress.Loopback, port);
        }

        public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

        public TextWriter Log { get; set; } = TextWriter.Null;

        /// <summary>
        /// Told of each upload token handed out (token, user, meeting): the REST API takes it for
        /// the user's upload into the meeting.
        /// </summary>
        public Action<Guid, Guid, Guid> TokenGiven { get; set; }

        /// <summary>
        /// A meeting the server holds: a join names its id and is sealed with its key.
        /// </summary>
        public void AddMeeting(Guid meetingId, Guid encryptionKey, string title)
        {
            lock (gate)
            {
                meetings[meetingId] = new Meeting { Id = meetingId, Key = encryptionKey.ToByteArray(), Title = title, StartTime = DateTime.UtcNow };
            }
        }

        /// <summary>
        /// The user behind a session id (the join's security token). A session not given joins
        /// under its own id; a user the meeting does not list joins as a participant added to it,
        /// as organizer when the meeting has none.
        /// </summary>
        public void AddUser(Guid sessionId, Guid userId, string displayName)
        {
            lock (gate)
            {
                users[sessionId] = new Member { Id = userId, Name = displayName };
            }
        }

        /// <summary>
        /// The meeting's participants (id and name), in order, the first organizing it; joined
        /// participants the list leaves out stay. Joined clients get the new list.
        /// </summary>
        public void SetParticipants(Guid meetingId, IEnumerable<KeyValuePair<Guid, string>> participants)
        {
            lock (gate)
            {
                var meeting = meetings[meetingId];
                var listed = participants.Select((p, i) =>
                {
                    var member = meeting.Members.FirstOrDefault(m => m.Id == p.Key) ?? new Member { Id = p.Key };
                    member.Name = p.Value;
                    member.IsOrganizer = i == 0;
                    return member;
                }).ToList();
                listed.AddRange(meeting.Members.Where(m => !listed.Contains(m) && meeting.Sessions.Any(s => s.Member == m)));
                meeting.Members.Clear();
                meeting.Members.AddRange(listed);
                var notification = new AddParticipantsNotification();
                notification.ParticipantList.AddRange(listed.Select(m => ToParticipant(meeting, m)));
                SendAll(meeting, notification);
            }
        }

        /// <summary>
        /// The meeting's files, in order; joined clients get the new list.
        /// </summary>
        public void SetFiles(Guid meetingId, IEnumerable<MeetingFile> files)
        {
            lock (gate)
            {
                var meeting = meetings[meetingId];
                meeting.Files.Clear();
                meeting.Files.AddRange(files);
                var notification = new AddFilesNotification();
                notification.Files.AddRange(meeting.Files);
                SendAll(meeting, notification);
            }
        }

        public void Start()
        {
            listener.Start();
            acceptThread = new Thread(Accept) { IsBackground = true, Name = "accept" };
            acceptThread.Start();
        }

        public void Dispose()
        {
            listener.Stop();
            lock (gate)
            {
                foreach (var session in sessions.ToList())
                {
                    session.Client.Close();
                }
            }
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    var client = listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "session" }.Start();
                }
            }
            catch (SocketException)
            {
                // The listener was stopped.
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            var session = new Session { Client = client, Stream = client.GetStream(), ClientId = Guid.NewGuid() };
            lock (gate)
            {
                sessions.Add(session);
            }
            try
            {
                var frame = Frame.Read(session.Stream);
                Meeting meeting;
                lock (gate)
                {
                    meetings.TryGetValue(frame == null ? Guid.Empty : Frame.MeetingIdOf(frame), out meeting);
                }
                var join = meeting == null ? null : Frame.Open(frame, meeting.Key, true) as JoinData;
                if (join == null)
                {
                    Log.WriteLine("no join to a known meeting; closing");
                    return;
                }
                Join(session, meeting, join);

                while ((frame = Frame.Read(session.Stream)) != null)
                {
                    Handle(session, Frame.Open(frame, session.Key, false));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException ||
                exception is ObjectDisposedException)
            {
                Log.WriteLine("session {0}: {1}", session.ClientId, exception.Message);
            }
            finally
            {
                Leave(session);
                lock (gate)
                {
                    sessions.Remove(session);
                }
                client.Close();
            }
        }

        private void Join(Session session, Meeting meeting, JoinData join)
        {
            var sessionId = join.SecurityToken.GetSystemGuid();
            session.Key = sessionId.ToByteArray();
            session.MachineName = join.MachineName;
            session.EnableDesktopCapture = join.EnableDesktopCapture;

            lock (gate)
            {
                Member user;
                users.TryGetValue(sessionId, out user);
                session.Member = meeting.Members.FirstOrDefault(m => m.Id == (user?.Id ?? sessionId));
                if (session.Member == null)
                {
                    session.Member = new Member
                    {
                        Id = user?.Id ?? sessionId,
                        Name = user?.Name ?? "Participant " + (meeting.Members.Count + 1),
                        IsOrganizer = !meeting.Members.Any(m => m.IsOrganizer),
                    };
                    meeting.Members.Add(session.Member);
                }
                session.Meeting = meeting;
                meeting.Sessions.Add(session);
                Log.WriteLine("{0} joined {1}", session.Member.Name, meeting.Title);

                var response = new JoinResponseData
                {
                    StatusCode = JoinStatus.JoinSuccess,
                    StartTime = meeting.StartTime.GetBclDateTime(),
                    BasicDetails = new BasicDetails
                    {
                        MeetingGuid = meeting.Id.GetBclGuid(),
                        MeetingTitle = meeting.Title,
                        Organizer = meeting.Members.First(m => m.IsOrganizer).Id.ToString(),
                        OrganizerDisplayName = meeting.Members.First(m => m.IsOrganizer).Name,
                        MeetingStartTime = meeting.StartTime.GetBclDateTime(),
                    },
                    ConferenceData = new ConferenceData { ConferenceType = ConferenceType.DisabledConference },
                    Navigation = meeting.Navigation,
                    MeetingMode = meeting.Mode,
                    ClientID = session.ClientId.GetBclGuid(),
                    MultipleJoin = join.MultipleJoin,
                    Chat = new Chat { CreateState = ChatCreateState.AllowCreate },
                    LocalRecordSetting = LocalRecordSetting.Both,
                    LocalRecordStatus = RecordStatusOf(meeting),
                };
                response.ParticipantList.AddRange(meeting.Members.Select(m => ToParticipant(meeting, m)));
                response.Files.AddRange(meeting.Files);
                response.RaiseHandParticipantList.AddRange(meeting.RaisedHands.Keys.Select(p => p.GetBclGuid()));
                response.RaiseHandParticipantClientList.AddRange(meeting.RaisedHands.Select(r =>
                    new ParticipantClientPair { ParticipantID = r.Key.GetBclGuid(), ClientID = r.Value.GetBclGuid() }));
                response.Chat.InfoList.AddRange(meeting.Chats.Values.Where(c => c.Participants.Any(p => p.ParticipantId.GetSystemGuid() == session.Member.Id)));
                Send(session, response);

                var notification = new JoinNotifyData { SenderUserId = session.Member.Id.GetBclGuid(), EnablePhotoshoot = join.EnablePhotoshoot };
                notification.ClientInfoList.AddRange(ClientsOf(meeting, session.Member.Id));
                SendOthers(session, notification);
            }
        }

        private void Leave(Session session)
        {
            lock (gate)
            {
                var meeting = session.Meeting;
                if (meeting == null || !meeting.Sessions.Remove(session))
                {
                    return;
                }
                Log.WriteLine("{0} left {1}", session.Member.Name, meeting.Title);
                foreach (var other in meeting.Sessions)
                {
                    Send(other, new LeaveNotifyData { SenderUserId = session.Member.Id.GetBclGuid() });
                }
                if (meeting.Recordings.Remove(session))
                {
                    SendAll(meeting, new LocalRecordStatusNotification { LocalRecordStatus = RecordStatusOf(meeting) });
                }
            }
        }

        private void Handle(Session session, object message)
        {
            lock (gate)
            {
                var meeting = session.Meeting;
                var sender = session.Member;
                switch (message)
                {
                    case LeaveData _:
                        Leave(session);
                        break;

                    case RequestNavigate request:
                        Send(session, new RequestNavigateResponse
                        {
                            MessageNo = request.MessageNo,
                            OperationResult = request.Navigation == null ? RequestNavigateResult.InvalidNavigationValue : RequestNavigateResult.RequestNavigateSuccess,
                        });
                        // The presenter's ordinary moves (sync false) and its sync button's (sync
                        // true) are both passed on: the notification carries no flag.
                        if (request.Navigation != null)
                        {
                            meeting.Navigation = request.Navigation;
                            SendOthers(session, new NavigateNotification { Navigation = request.Navigation });
                        }
                        break;

                    case UpdateNotePageItems request:
                        var response = new UpdateNotePageItemsResponse { MessageNo = request.MessageNo, OperationResult = UpdateNotePageItemsResult.SuccessUpdateNotePageItems };
                        response.Delta.AddRange(request.NoteOperation);
                        Send(session, response);
                        var delta = new UpdateNotePageItemsNotification { NoteId = request.NoteId, NotePageId = request.NotePageId };
                        delta.Delta.AddRange(request.NoteOperation);
                        SendOthers(session, delta);
                        break;

                    case ChatCreateRequest request:
                        CreateChat(session, request);
                        break;

                    case ChatSendMessageRequest request:
                        SendChatMessage(session, request);
                        break;

                    case PresenterRaiseHand request:
                        var raiseResult = sender.IsOrganizer ? RaiseHandResult.IsFacilitator
                            : meeting.RaisedHands.ContainsKey(sender.Id) ? RaiseHandResult.HasExistingRaiseHandRequest
                            : RaiseHandResult.Success;
                        Send(session, new RaiseHandResponse { MessageNo = request.MessageNo, OperationResult = raiseResult });
                        if (raiseResult == RaiseHandResult.Success)
                        {
                            meeting.RaisedHands[sender.Id] = session.ClientId;
                            SendAll(meeting, new RaiseHandNotification { ParticipantID = sender.Id.GetBclGuid(), ClientID = session.ClientId.GetBclGuid() });
                        }
                        break;

                    case ApproveRaiseHand request:
                        var approved = request.ParticipantID.GetSystemGuid();
                        var approveResult = !sender.IsOrganizer ? ApproveRaiseHandResult.HasNoRightToApprove
                            : !meeting.RaisedHands.ContainsKey(approved) ? ApproveRaiseHandResult.HasNoExistingRaiseHandRequest
                            : ApproveRaiseHandResult.Success;
                        Send(session, new ApproveRaiseHandResponse { MessageNo = request.MessageNo, OperationResult = approveResult });
                        if (approveResult == ApproveRaiseHandResult.Success)
                        {
                            var raisedClient = meeting.RaisedHands[approved];
                            meeting.RaisedHands.Remove(approved);
                            SendAll(meeting, new ApproveRaiseHandNotification { ParticipantID = request.ParticipantID, ClientID = raisedClient.GetBclGuid() });
                        }
                        break;

                    case RequestChangeMeetingMode request:
                        var modeResult = sender.IsOrganizer ? ChangeMeetingModeResult.Success : ChangeMeetingModeResult.NoRights;
                        Send(session, new RequestChangeMeetingModeResponse { MessageNo = request.MessageNo, RequestResult = modeResult });
                        if (modeResult == ChangeMeetingModeResult.Success)
                        {
                            meeting.Mode = request.Mode;
                            SendAll(meeting, new ChangeMeetingModeNotification { Mode = request.Mode });
                        }
                        break;

                    case StartLocalRecordRequest request:
                        // A meeting file is uploaded later with the token given here.
                        meeting.Recordings[session] = request.IsMeetingFile ? LocalRecordStatus.RecordingAsMeetingFile : LocalRecordStatus.RecordingAsLocalFile;
                        Send(session, new StartLocalRecordResponse
                        {
                            MessageNo = request.MessageNo,
                            IsSuccessful = true,
                            AccessToken = request.IsMeetingFile ? NewToken(session) : null,
                        });
                        SendAll(meeting, new LocalRecordStatusNotification { LocalRecordStatus = RecordStatusOf(meeting) });
                        break;

                    case StopLocalRecordRequest request:
                        bool wasRecording = meeting.Recordings.Remove(session);
                        Send(session, new StopLocalRecordResponse { MessageNo = request.MessageNo, IsSuccessful = wasRecording });
                        if (wasRecording)
                        {
                            SendAll(meeting, new LocalRecordStatusNotification { LocalRecordStatus = RecordStatusOf(meeting) });
                        }
                        break;

                    case AddNotePage request:
                        var pages = PagesOf(meeting, request.NoteId);
                        var page = Guid.NewGuid().GetBclGuid();
                        pages.Add(page);
                        var added = new AddNotePageResponse { MessageNo = request.MessageNo, OperationResult = AddNotePageResult.Success, NotePageId = page };
                        added.PageList.AddRange(pages);
                        Send(session, added);
                        var pageList = new UpdateNotePageListNotification { NoteId = request.NoteId };
                        pageList.PageList.AddRange(pages);
                        SendAll(meeting, pageList);
                        break;

                    case DeleteNotePage request:
                        bool deleted = PagesOf(meeting, request.NoteId).RemoveAll(p => p.GetSystemGuid() == request.NotePageId.GetSystemGuid()) > 0;
                        Send(session, new DeleteNotePageResponse { MessageNo = request.MessageNo, OperationResult = deleted ? DeleteNotePageResult.Success : DeleteNotePageResult.InvalidParameter });
                        if (deleted)
                        {
                            SendAll(meeting, new DeleteNotePageNotification { NoteId = request.NoteId, NotePageId = request.NotePageId });
                        }
                        break;

                    case CancelRaiseHand _:
                    case FinishPresenterRaiseHand _:
                        meeting.RaisedHands.Remove(((Bcl.Guid)Property(message.GetType(), "ParticipantID").GetValue(message)).GetSystemGuid());
                        Relay(session, message);
                        break;

                    case PingResponseData _:
                        break;

                    case null:
                        break;

                    default:
                        Relay(session, message);
                        break;
                }
            }
        }

        private static List<Bcl.Guid> PagesOf(Meeting meeting, Bcl.Guid noteId)
        {
            List<Bcl.Guid> pages;
            if (!meeting.NotePages.TryGetValue(noteId.GetSystemGuid(), out pages))
            {
                pages = meeting.NotePages[noteId.GetSystemGuid()] = new List<Bcl.Guid>();
            }
            return pages;
        }

        /// <summary>
        /// A request passed on as it is: the relay table names the notification it becomes (none
        /// for a request that is only answered), whether its sender gets it too, and what the
        /// request means beyond its fields.
        /// </summary>
        internal class RelayEntry
        {
            public Type Notification;
            public bool ToSender = true;
            public Action<object> Means;
        }

        internal static readonly Dictionary<Type, RelayEntry> Relays = new Dictionary<Type, RelayEntry>
        {
            // Shared notes, the laser pointer, media, footnotes and actions.
            { typeof(TextOperationMessage), new RelayEntry { Notification = typeof(TextOperationMessage), ToSender = false } },
            { typeof(PlaceLaserPointer), new RelayEntry { Notification = typeof(PlaceLaserPointerNotification) } },
            { typeof(StopLaserPointer), new RelayEntry { Notification = typeof(StopLaserPointerNotification) } },
            { typeof(MediaStreamingControl), new RelayEntry { Notification = typeof(MediaStreamingControlNotification) } },
            { typeof(AddNote), new RelayEntry { Notification = typeof(AddNoteNotification) } },
            { typeof(RequestCollaborate), new RelayEntry { Notification = typeof(CollaborateNotification) } },
            { typeof(RequestSyncAll), new RelayEntry { Notification = typeof(SyncAllNotification) } },
            { typeof(RequestOpenFootnote), new RelayEntry { Notification = typeof(OpenFootnoteNotification) } },
            { typeof(RequestCloseFootnote), new RelayEntry { Notification = typeof(CloseFootnoteNotification) } },
            { typeof(RequestShowShareNote), new RelayEntry { Notification = typeof(ShowShareNoteNotification) } },
            { typeof(RequestHideShareNote), new RelayEntry { Notification = typeof(HideShareNoteNotification) } },
            { typeof(RequestAction), new RelayEntry { Notification = typeof(ActionNotification) } },
            // The meeting's start and end, and the presenter.
            { typeof(StartMeetingData), new RelayEntry { Notification = typeof(StartMeetingNotificationData) } },
            { typeof(EndMeetingData), new RelayEntry { Notification = typeof(EndMeetingNotificationData) } },
            { typeof(DirectNominatePresenter), new RelayEntry { Notification = typeof(DirectNominationNotification) } },
            { typeof(CancelRaiseHand), new RelayEntry { Notification = typeof(CancelRaiseHandNotification) } },
            { typeof(FinishPresenterRaiseHand), new RelayEntry { Notification = typeof(FinishPresenterRaiseHandNotification) } },
            { typeof(PresenterSyncModeRequest), new RelayEntry { Notification = typeof(PresenterSyncModeNotification) } },
            // Survey and its summary.
            { typeof(StartSurveyRequest), new RelayEntry { Notification = typeof(StartSurveyNotification) } },
            { typeof(EndSurveyRequest), new RelayEntry { Notification = typeof(EndSurveyNotification) } },
            { typeof(ShowSummaryRequest), new RelayEntry { Notification = typeof(ShowSummaryNotification) } },
            { typeof(CloseSummaryRequest), new RelayEntry { Notification = typeof(CloseSummaryNotification) } },
            // Application sharing.
            { typeof(StartAppSharing), new RelayEntry { Notification = typeof(StartAppSharingNotification) } },
            { typeof(StopAppSharing), new RelayEntry { Notification = typeof(StopAppSharingNotification) } },
            { typeof(SwitchAppSharing), new RelayEntry { Notification = typeof(SwitchAppSharingNotification) } },
            { typeof(ScreenSharingDisplayChangeRequest), new RelayEntry { Notification = typeof(ScreenSharingDisplayChangeNotification) } },
            // Voice, video and recording.
            { typeof(MuteAll), new RelayEntry { Notification = typeof(MuteNotification), ToSender = false } },
            { typeof(SetMicrophoneMuteRequest), new RelayEntry { Notification = typeof(SetMicrophoneMuteNotification) } },
            { typeof(SetVideoChannelRequest), new RelayEntry { Notification = typeof(SetVideoChannelNotification) } },
            { typeof(VideoControlModeChangedRequest), new RelayEntry { Notification = typeof(VideoControlModeChangedNotification) } },
            { typeof(VideoAutoSwitchingRequest), new RelayEntry { Notification = typeof(VideoAutoSwitchingNotification) } },
            { typeof(SetVideoDisplayNumberRequest), new RelayEntry { Notification = typeof(VideoDisplayNumberForControlNotification) } },
            { typeof(SetVideoScreenSizeRequest), new RelayEntry { Notification = typeof(SetVideoScreenSizeNotification) } },
            { typeof(SetVideoDisplayPriorityRequest), new RelayEntry() },
            { typeof(ConferenceJoinControlRequest), new RelayEntry { Notification = typeof(ConferenceJoinControlNotification) } },
            { typeof(DisconnectTVConferenceDeviceRequest), new RelayEntry { Notification = typeof(DisconnectTVConferenceDeviceNotification) } },
            { typeof(RequestStartRecord), new RelayEntry { Notification = typeof(RecordNotification), Means = n => ((RecordNotification)n).IsRecording = true } },
            { typeof(RequestStopRecord), new RelayEntry { Notification = typeof(RecordNotification) } },
            // Chat settings, guests.
            { typeof(ChatCreateStateChangedRequest), new RelayEntry { Notification = typeof(ChatCreateStateNotification) } },
            { typeof(ChatSendMessageStateChangedRequest), new RelayEntry { Notification = typeof(ChatSendMessageStateNotification) } },
            { typeof(ChatControlRequest), new RelayEntry { Notification = typeof(ChatControlNotification) } },
            { typeof(UpdateChatReadRequest), new RelayEntry() },
            { typeof(GuestAutoJoinSettingRequest), new RelayEntry { Notification = typeof(GuestAutoJoinSettingNotification) } },
            { typeof(KickGuest), new RelayEntry { Notification = typeof(KickNotifyData), Means = n => ((KickNotifyData)n).Reason = KickReason.UserKick } },
            // Photoshoot and desktop capture: the request reaches its target, the result the requester.
            { typeof(RequestPhotoshoot), new RelayEntry { Notification = typeof(PhotoshootNotification) } },
            { typeof(PhotoshootResult), new RelayEntry { Notification = typeof(PhotoshootResultNotification) } },
            { typeof(RequestDesktopCapture), new RelayEntry { Notification = typeof(DesktopCaptureNotification) } },
            { typeof(DesktopCaptureResult), new RelayEntry { Notification = typeof(DesktopCaptureResultNotification) } },
        };

        /// <summary>
        /// The fields that name whom a request is for: when the notification leaves the field out,
        /// it goes to that client or participant alone.
        /// </summary>
        private static readonly string[] Addressees = { "TargetClientId", "TargetParticipantId", "SenderParticipantId", "ParticipantId" };

        /// <summary>
        /// Answers a request that has a MessageNo with the response of its name (XRequest or X ->
        /// XResponse), a success; then sends its notification to the meeting, or to the one it
        /// is for. Both are built from the request (see Build).
        /// </summary>
        private void Relay(Session session, object request)
        {
            RelayEntry entry;
            if (!Relays.TryGetValue(request.GetType(), out entry))
            {
                return;
            }
            var name = request.GetType().Name;
            var responseType = request.GetType().Assembly.GetType(request.GetType().Namespace + "." +
                (name.EndsWith("Request") ? name.Substring(0, name.Length - "Request".Length) : name) + "Response");
            object response = null;
            if (responseType != null && Property(request.GetType(), "MessageNo") != null)
            {
                response = Build(responseType, session, request);
                Send(session, response);
            }
            if (entry.Notification == null)
            {
                return;
            }

            var notification = Build(entry.Notification, session, request, response);
            entry.Means?.Invoke(notification);
            var audience = session.Meeting.Sessions.Where(s => entry.ToSender || s != session);
            var addressee = Addressees.FirstOrDefault(a => Property(request.GetType(), a) != null && Property(entry.Notification, a) == null);
            var to = addressee == null ? null : (Property(request.GetType(), addressee).GetValue(request) as Bcl.Guid)?.GetSystemGuid();
            if (to != null)
            {
                audience = session.Meeting.Sessions.Where(s => (addressee == "TargetClientId" ? s.ClientId : s.Member.Id) == to);
            }
            foreach (var receiver in audience.ToList())
            {
                Send(receiver, notification);
            }
        }

        /// <summary>
        /// A message built from what was sent: each field takes the value of the field of the same
        /// name in the sources (a list takes its items; a list of ids the one id of its singular
        /// name), else the sender's part (SenderId, SenderClientId, the presenter, the target of a
        /// result), a participant's client, a new token or note id, success.
        /// </summary>
        private object Build(Type type, Session sender, params object[] sources)
        {
            var message = Activator.CreateInstance(type);
            foreach (var property in type.GetProperties().Where(p => p.GetCustomAttribute<ProtoBuf.ProtoMemberAttribute>() != null))
            {
                var value = sources.Where(s => s != null).Select(s => Property(s.GetType(), property.Name)?.GetValue(s)).FirstOrDefault(v => v != null);
                if (value is IList items && property.GetValue(message) is IList list)
                {
                    foreach (var item in items)
                    {
                        list.Add(item);
                    }
                    continue;
                }
                if (property.GetValue(message) is IList ids && property.Name.EndsWith("s"))
                {
                    var id = sources.Where(s => s != null).Select(s => Property(s.GetType(), property.Name.TrimEnd('s'))?.GetValue(s)).FirstOrDefault(v => v != null);
                    if (id != null)
                    {
                        ids.Add(id);
                    }
                    continue;
                }
                value = value ?? Missing(property, sender, message);
                if (value != null && property.CanWrite && property.PropertyType.IsInstanceOfType(value))
                {
                    property.SetValue(message, value);
                }
            }
            return message;
        }

        private object Missing(PropertyInfo property, Session sender, object message)
        {
            switch (property.Name)
            {
                case "SenderId":
                case "SenderUserId":
                case "SenderParticipantId":
                case "TargetParticipantId":
                case "PresenterUserId":
                    return sender.Member.Id.GetBclGuid();
                case "SenderClientId":
                case "PresenterUserClientId":
                    return sender.ClientId.GetBclGuid();
                case "ClientID":
                    var participant = Property(message.GetType(), "ParticipantID")?.GetValue(message) as Bcl.Guid;
                    return sender.Meeting.Sessions.FirstOrDefault(s => participant != null && s.Member.Id == participant.GetSystemGuid())?.ClientId.GetBclGuid();
                case "AccessToken":
                    return NewToken(sender);
                case "NoteId":
                    return Guid.NewGuid().GetBclGuid();
                case "IsSuccessful":
                case "Successful":
                    return true;
            }
            return property.PropertyType.IsEnum && Enum.IsDefined(property.PropertyType, "Success") ? Enum.Parse(property.PropertyType, "Success") : null;
        }

        private Bcl.Guid NewToken(Session session)
        {
            var token = Guid.NewGuid();
            TokenGiven?.Invoke(token, session.Member.Id, session.Meeting.Id);
            return token.GetBclGuid();
        }

        private static PropertyInfo Property(Type type, string name)
        {
            return type.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
        }

        private void CreateChat(Session session, ChatCreateRequest request)
        {
            var meeting = session.Meeting;
            var members = new[] { session.Member.Id }.Concat(request.ParticipantIds.Select(p => p.GetSystemGuid())).Distinct()
                .Select(id => meeting.Members.FirstOrDefault(m => m.Id == id)).ToList();
            if (members.Contains(null))
            {
                Send(session, new ChatCreateResponse { MessageNo = request.MessageNo, OperationResult = ChatCreateResponse.Result.ParticipantError });
                return;
            }

            var chat = new ChatInfo { ChatId = Guid.NewGuid().GetBclGuid(), ChatName = string.Join(", ", members.Select(m => m.Name)), SendMessageState = ChatSendMessageState.AllowSend };
            chat.Participants.AddRange(members.Select(ToChatParticipant));
            meeting.Chats[chat.ChatId.GetSystemGuid()] = chat;
            Send(session, new ChatCreateResponse { MessageNo = request.MessageNo, OperationResult = ChatCreateResponse.Result.Success });
            SendToChat(meeting, chat, new ChatInfoNotification { Info = chat });
        }

        private void SendChatMessage(Session session, ChatSendMessageRequest request)
        {
            ChatInfo chat;
            session.Meeting.Chats.TryGetValue(request.ChatId.GetSystemGuid(), out chat);
            var result = chat == null || !chat.Participants.Any(p => p.ParticipantId.GetSystemGuid() == session.Member.Id) ? ChatSendMessageResponse.Result.InvalidChatId
                : string.IsNullOrEmpty(request.Message) ? ChatSendMessageResponse.Result.InvalidMessage
                : ChatSendMessageResponse.Result.Success;
            Send(session, new ChatSendMessageResponse { MessageNo = request.MessageNo, OperationResult = result });
            if (result != ChatSendMessageResponse.Result.Success)
            {
                return;
            }

            var message = new ChatMessageInfo
            {
                MessageId = Guid.NewGuid().GetBclGuid(),
                Message = request.Message,
                Sender = ToChatParticipant(session.Member),
                CreatedAt = DateTime.UtcNow.GetBclDateTime(),
            };
            chat.Messages.Add(message);
            SendToChat(session.Meeting, chat, new ChatMessageNotification { ChatId = chat.ChatId, Message = message });
        }

        private static Participant ToParticipant(Meeting meeting, Member member)
        {
            var participant = new Participant
            {
                ParticipantGuid = member.Id.GetBclGuid(),
                UserID = member.Id.ToString(),
                FirstName = member.Name,
                DisplayName = member.Name,
                RoleID = member.IsOrganizer ? "Facilitator" : "Participant",
                UserType = UserType.Normal,
                VideoUserStatus = new VideoUserStatus(),
                ParticipantRules = new ParticipantRules { ControlVideoMicAndCamera = member.IsOrganizer },
            };
            participant.ClientInfoList.AddRange(ClientsOf(meeting, member.Id));
            return participant;
        }

        /// <summary>
        /// The meeting is recorded while anyone records it (as one of the recordings still going).
        /// </summary>
        private static LocalRecordStatus RecordStatusOf(Meeting meeting)
        {
            return meeting.Recordings.Values.DefaultIfEmpty(LocalRecordStatus.Stopped).First();
        }

        private static ChatParticipant ToChatParticipant(Member member)
        {
            return new ChatParticipant { ParticipantId = member.Id.GetBclGuid(), FirstName = member.Name };
        }

        private static IEnumerable<ClientInfo> ClientsOf(Meeting meeting, Guid memberId)
        {
            return meeting.Sessions.Where(s => s.Member.Id == memberId).Select(s =>
                new ClientInfo { ClientId = s.ClientId.GetBclGuid(), MachineName = s.MachineName, EnableDesktopCapture = s.EnableDesktopCapture }).ToList();
        }

        private void SendToChat(Meeting meeting, ChatInfo chat, object message)
        {
            foreach (var session in meeting.Sessions.Where(s => chat.Participants.Any(p => p.ParticipantId.GetSystemGuid() == s.Member.Id)))
            {
                Send(session, message);
            }
        }

        private void SendAll(Meeting meeting, object message)
        {
            foreach (var session in meeting.Sessions)
            {
                Send(session, message);
            }
        }

        private void SendOthers(Session sender, object message)
        {
            foreach (var session in sender.Meeting.Sessions.Where(s => s != sender))
            {
                Send(session, message);
            }
        }

        private void Send(Session session, object message)
        {
            var frame = Frame.Seal(message, session.Key);
            try
            {
                session.Stream.Write(frame, 0, frame.Length);
            }
            catch (Exception exception) when (exception is IOException || exception is ObjectDisposedException)
            {
                Log.WriteLine("send to {0}: {1}", session.ClientId, exception.Message);
            }
        }

        private class Meeting
        {
            public Guid Id;
            public byte[] Key;
            public string Title;
            public DateTime StartTime;
            public MeetingMode Mode = MeetingMode.NormalMeetingMode;
            public Navigation Navigation;
            public readonly List<Member> Members = new List<Member>();
            public readonly List<MeetingFile> Files = new List<MeetingFile>();
            public readonly Dictionary<Guid, List<Bcl.Guid>> NotePages = new Dictionary<Guid, List<Bcl.Guid>>();
            public readonly List<Session> Sessions = new List<Session>();
            public readonly Dictionary<Guid, Guid> RaisedHands = new Dictionary<Guid, Guid>();
            public readonly Dictionary<Guid, ChatInfo> Chats = new Dictionary<Guid, ChatInfo>();
            public readonly Dictionary<Session, LocalRecordStatus> Recordings = new Dictionary<Session, LocalRecordStatus>();
        }

        private class Member
        {
            public Guid Id;
            public string Name;
            public bool IsOrganizer;
        }

        private class Session
        {
            public TcpClient Client;
            public NetworkStream Stream;
            public byte[] Key;
            public Guid ClientId;
            public string MachineName;
            public bool EnableDesktopCapture;
            public Meeting Meeting;
            public Member Member;
        }
    }
}
