// Stand-in for the meeting controller, the server that the client (part 003) joins and that
// commands the meetings; the real one cannot be had. A small TCP server on 127.0.0.1 speaking the
// client's framing, session-key encryption and protobuf messages. It answers a join with the
// meeting's participants and relays between the joined clients what the meeting jobs need: join
// and leave, chat, navigation, note page items, raise hand and its approval, meeting mode, local
// recording (its meetings allow it, as a file on the device or in the meeting's documents). What it
// sends follows from what the clients sent; the meetings and users it knows are given at start.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MelviNor.Utilities;
using ProtoBuf.Message;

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
        /// The user behind a session id (the join's security token); the users given are the
        /// participants of every meeting and the first organizes it. A session not given joins
        /// under its own id, as organizer when no organizer is known.
        /// </summary>
        public void AddUser(Guid sessionId, Guid userId, string displayName)
        {
            lock (gate)
            {
                users[sessionId] = new Member { Id = userId, Name = displayName, IsOrganizer = users.Count == 0 };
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
                if (meeting == null)
                {
                    Log.WriteLine("join to an unknown meeting; closing");
                    return;
                }
                Join(session, meeting, (JoinData)Frame.Open(frame, meeting.Key, true));

                while ((frame = Frame.Read(session.Stream)) != null)
                {
                    Handle(session, Frame.Open(frame, session.Key, false));
                }
            }
            catch (Exception exception) when (exception is IOException || exception is InvalidDataException ||
                exception is ObjectDisposedException || exception is NotSupportedException || exception is InvalidCastException)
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
                if (meeting.Members.Count == 0)
                {
                    meeting.Members.AddRange(users.Values);
                }
                Member user;
                users.TryGetValue(sessionId, out user);
                session.Member = meeting.Members.FirstOrDefault(m => m.Id == (user?.Id ?? sessionId));
                if (session.Member == null)
                {
                    session.Member = new Member { Id = sessionId, Name = "Participant " + (meeting.Members.Count + 1), IsOrganizer = !meeting.Members.Any(m => m.IsOrganizer) };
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
                            AccessToken = request.IsMeetingFile ? Guid.NewGuid().GetBclGuid() : null,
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

                    case PingResponseData _:
                        break;
                }
            }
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
