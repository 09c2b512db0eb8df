/*
 * Runs MeetingControllerClient against an in-process MeetingControllerServer over loopback. xUnit
 * builds a new instance for each test, so every test gets fresh ids and its own server, with the
 * meeting and both users registered before Start and the server disposed afterwards. A typical
 * test joins both clients, hooks a client event into a TaskCompletionSource, sends a request from
 * one client, and then checks both the response and what the other client was notified of. Two
 * tests instead play the server with a bare TcpListener, to check how the client reacts to a reset
 * connection and what it sends after a WebSocket handshake.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using System.Windows;
using log4net;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using ProtoBuf.Message;
using Xunit;
using RaiseHandResult = MelviNor.Client.MeetingController.Data.RaiseHandResult;
using ApproveRaiseHandResult = MelviNor.Client.MeetingController.Data.ApproveRaiseHandResult;

namespace MelviNor.Client.MeetingController.Tests
{
    /// <summary>
    /// Two clients, an organizer and a participant, joined to one meeting of the stand-in meeting
    /// controller started on 127.0.0.1 with a free port.
    /// </summary>
    public class MeetingJobTests : IDisposable
    {
        /// <summary>
        /// Bounds every wait on a notification, so an event that never arrives fails its assertion
        /// after 10 seconds instead of hanging the run.
        /// </summary>
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private static readonly ILog logger = LogManager.GetLogger(typeof(MeetingJobTests));

        private readonly Guid meetingId = Guid.NewGuid();
        private readonly Guid encryptionKey = Guid.NewGuid();
        private readonly Guid organizerSession = Guid.NewGuid();
        private readonly Guid participantSession = Guid.NewGuid();
        private readonly Guid organizerId = Guid.NewGuid();
        private readonly Guid participantId = Guid.NewGuid();
        private readonly MeetingControllerServer.MeetingControllerServer server = new MeetingControllerServer.MeetingControllerServer();
        private readonly MeetingControllerClient organizer = new MeetingControllerClient(logger);
        private readonly MeetingControllerClient participant = new MeetingControllerClient(logger);

        /// <summary>
        /// Join later connects with these session ids and this meeting id and key, so they must
        /// match what is registered here.
        /// </summary>
        public MeetingJobTests()
        {
            server.AddMeeting(meetingId, encryptionKey, "Weekly");
            server.AddUser(organizerSession, organizerId, "Olga");
            server.AddUser(participantSession, participantId, "Paul");
            server.Start();
        }

        /// <summary>
        /// ServerClosingRaisesDisconnectedAndCancelsPendingAndLaterRequests already disposes the
        /// server during the test, so in that test this is the second Dispose call.
        /// </summary>
        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// The session id is used both to connect and, as a string, in the join itself; machineName
        /// "test" is what JoinSeesTheOtherParticipant later reads back from the organizer's join
        /// notification.
        /// </summary>
        private async Task<JoinResponseData> Join(MeetingControllerClient client, Guid sessionId)
        {
            client.Connect("127.0.0.1", server.Port, sessionId);
            return await client.JoinMeeting(meetingId, sessionId.ToString(), encryptionKey, machineName: "test");
        }

        /// <summary>
        /// The organizer joins first. Tests that call this subscribe to their events only
        /// afterwards, so the join notifications themselves are not captured.
        /// </summary>
        private async Task JoinBoth()
        {
            await Join(organizer, organizerSession);
            await Join(participant, participantSession);
        }

        /// <summary>
        /// Blocks synchronously; on timeout the assertion fails with the args type in its message,
        /// e.g. "no ChatMessageNotificationEventArgs arrived". After a successful wait, Result
        /// returns at once, so calling Wait again on the same source is cheap and gives the same
        /// object.
        /// </summary>
        private static T Wait<T>(TaskCompletionSource<T> source)
        {
            Assert.True(source.Task.Wait(Timeout), "no " + typeof(T).Name + " arrived");
            return source.Task.Result;
        }

        [Fact]
        public async Task JoinSeesTheOtherParticipant()
        {
            var joined = new TaskCompletionSource<JoinNotificationEventArgs>();
            // TrySetResult keeps only the first notification and ignores any later one, where
            // SetResult would throw on a second call.
            organizer.JoinNotificationReceived += (s, e) => joined.TrySetResult(e);

            // The organizer is already in the meeting when the participant joins, so the
            // participant's join is what fires the organizer's notification, and the second
            // response lists the organizer as present.
            var first = await Join(organizer, organizerSession);
            var second = await Join(participant, participantSession);

            Assert.Equal(JoinStatus.JoinSuccess, first.StatusCode);
            Assert.False(participant.IsJoining);
            Assert.Equal(participantId, Wait(joined).ParticipantId);
            Assert.Equal("test", Wait(joined).ClientList.Single().MachineName);
            var present = second.ParticipantList.Single(p => p.ParticipantGuid.ToGuid() == organizerId);
            Assert.Single(present.ClientInfoList);
            Assert.Equal("Facilitator", present.RoleID);
        }

        [Fact]
        public async Task ChatMessageIsDelivered()
        {
            await JoinBoth();
            var created = new TaskCompletionSource<ChatInfoNotificationEventArgs>();
            var received = new TaskCompletionSource<ChatMessageNotificationEventArgs>();
            participant.ChatCreateNotificationReceived += (s, e) => created.TrySetResult(e);
            participant.ChatSendMessageNotificationReceived += (s, e) => received.TrySetResult(e);

            // The create response is only checked for Success; the chat id is taken from the
            // participant's create notification, so that notification must arrive before the
            // message can be sent.
            var create = await organizer.ChatCreateRequestAsync(new List<Guid> { participantId });
            var chatId = Wait(created).ChatInfo.ChatId.ToGuid();
            var send = await organizer.ChatSendMessageRequestAsync(chatId, "hello");

            Assert.Equal(ChatCreateResponse.Result.Success, create.Result);
            Assert.Equal(ChatSendMessageResponse.Result.Success, send.Result);
            Assert.Equal(chatId, Wait(received).ChatId);
            Assert.Equal("hello", Wait(received).ChatMessage.Message);
            Assert.Equal(organizerId, Wait(received).ChatMessage.Sender.ParticipantId.ToGuid());
        }

        [Fact]
        public async Task NavigationAndNotePageItemsAreDelivered()
        {
            await JoinBoth();
            var navigated = new TaskCompletionSource<NavigateNotificationEventArgs>();
            var updated = new TaskCompletionSource<UpdateNotePageItemsNotificationEventArgs>();
            participant.NavigateNotificationReceived += (s, e) => navigated.TrySetResult(e);
            participant.UpdateNotePageItemsNotificationReceived += (s, e) => updated.TrySetResult(e);
            Guid fileId = Guid.NewGuid(), pageId = Guid.NewGuid(), itemId = Guid.NewGuid();

            // The view box is given as x 10, y 20, width 300 and height 200, converted to its
            // protocol form; the assertion on the notified ViewBox checks that it comes back as
            // the same Rect.
            var navigation = new Navigation { FileId = fileId.ToProtoGuid(), PageId = pageId.ToProtoGuid(), ViewBox = new Rect(10, 20, 300, 200).ToProtoRect() };
            var navigate = await organizer.SendNavigationAsync(navigation, true);
            var operation = new NoteOperation { Type = NoteOperation.OperationType.Insert, NoteItem = new NoteItem { Id = itemId.ToProtoGuid(), Type = NoteItem.NoteItemType.Text } };
            var update = await organizer.UpdateNotePageItemsAsync(fileId, pageId, new List<NoteOperation> { operation });

            Assert.Equal(RequestNavigateResult.RequestNavigateSuccess, navigate.Result);
            Assert.Equal(pageId, Wait(navigated).PageId);
            Assert.Equal(new Rect(10, 20, 300, 200), Wait(navigated).ViewBox);
            // No freeze pane was set in the navigation, so the notification carries null.
            Assert.Null(Wait(navigated).FreezePane);
            Assert.Equal(Data.UpdateNotePageItemsResult.Success, update.Result);
            Assert.Equal(pageId, Wait(updated).NotePageId);
            Assert.Equal(itemId, Wait(updated).Delta.Single().NoteItem.Id.ToGuid());
        }

        [Fact]
        public async Task RaiseHandAgainAfterCancelThenApprove()
        {
            await JoinBoth();
            var raised = new TaskCompletionSource<RaiseHandNotificationEventArgs>();
            var approved = new TaskCompletionSource<ApproveRaiseHandNotificationEventArgs>();
            organizer.RaiseHandNotificationReceived += (s, e) => raised.TrySetResult(e);
            participant.ApproveRaiseHandNotificationReceived += (s, e) => approved.TrySetResult(e);

            // Raise, cancel and raise again: the second raise must also succeed. Since raised
            // keeps only the first notification, Wait(raised) returns the one from the first
            // raise.
            Assert.Equal(RaiseHandResult.Success, await participant.RaiseHandAsync());
            Assert.Equal(Data.CancelRaiseHandResult.Success, await participant.CancelRaiseHandAsync(participantId));
            Assert.Equal(RaiseHandResult.Success, await participant.RaiseHandAsync());
            Assert.Equal(participantId, Wait(raised).ParticipantId);
            Assert.Equal(ApproveRaiseHandResult.Success, await organizer.ApproveRaiseHandAsync(participantId));
            Assert.Equal(participantId, Wait(approved).ParticipantId);
            // Approval must name the same client that raised the hand.
            Assert.Equal(Wait(raised).ClientID, Wait(approved).ClientID);
        }

        [Fact]
        public async Task ChangedMeetingModeIsNotified()
        {
            await JoinBoth();
            var changed = new TaskCompletionSource<ChangeMeetingModeNotificationEventArgs>();
            participant.ChangeMeetingModeNotificationReceived += (s, e) => changed.TrySetResult(e);

            // The request takes the protocol enum, while the notification reports the client's own
            // Data.MeetingMode, so this also checks the mapping from SeminarMeetingMode to
            // Seminar.
            var response = await organizer.RequestChangeMeetingModeAsync(ProtoBuf.Message.MeetingMode.SeminarMeetingMode);

            Assert.Equal(Data.ChangeMeetingModeResult.Success, response.Result);
            Assert.Equal(Data.MeetingMode.Seminar, Wait(changed).MeetingMode);
        }

        [Fact]
        public async Task LeaveIsNotified()
        {
            await JoinBoth();
            // The leave notification passes the leaving participant's id directly as its event
            // argument.
            var left = new TaskCompletionSource<Guid>();
            organizer.LeaveNotificationReceived += (s, e) => left.TrySetResult(e);

            participant.LeaveMeeting();

            Assert.Equal(participantId, Wait(left));
        }

        [Fact]
        public void ServerResettingTheConnectionRaisesDisconnected()
        {
            // Port 0 lets the system pick a free port. No meeting server is involved; the listener
            // itself is the peer.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var disconnected = new TaskCompletionSource<bool>();
            organizer.Disconnected += (s, e) => disconnected.TrySetResult(true);
            organizer.Connect("127.0.0.1", ((IPEndPoint)listener.LocalEndpoint).Port, organizerSession);

            using (var accepted = listener.AcceptSocket())
            {
                // Closing a socket with lingering on and a zero timeout sends a reset instead of a
                // normal close, which is the case this test covers.
                accepted.LingerState = new LingerOption(true, 0);
            }
            listener.Stop();

            Assert.True(Wait(disconnected));
        }

        [Fact]
        public async Task WebSocketHandshakeIsSentAsACompleteMessage()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            // Acts as a WebSocket server: it reads the request headers up to the blank line, takes
            // the key after the 18-character "Sec-WebSocket-Key:" prefix, and answers with the
            // accept value the WebSocket protocol defines (base64 of the SHA-1 of the key joined
            // to the fixed GUID). Then it returns the first byte the client sends after the
            // upgrade.
            var firstByte = Task.Run(() =>
            {
                using (var accepted = listener.AcceptTcpClient())
                {
                    var stream = accepted.GetStream();
                    var reader = new StreamReader(stream, Encoding.ASCII);
                    string line, key = null;
                    while ((line = reader.ReadLine()) != "")
                        if (line.StartsWith("Sec-WebSocket-Key:")) key = line.Substring(18).Trim();
                    var accept = Convert.ToBase64String(SHA1.Create().ComputeHash(Encoding.ASCII.GetBytes(key + "258EAFA5-E914-47DA-95CA-C5AB0DC85B11")));
                    var reply = Encoding.ASCII.GetBytes("HTTP/1.1 101 Switching Protocols\r\nUpgrade: websocket\r\nConnection: Upgrade\r\nSec-WebSocket-Accept: " + accept + "\r\n\r\n");
                    stream.Write(reply, 0, reply.Length);
                    return stream.ReadByte();
                }
            });

            // The proxy URL points at the same listener.
            await organizer.ConnectToWebSocket("127.0.0.1", port, organizerSession, proxyURL: "ws://127.0.0.1:" + port + "/", meetingId: meetingId, encryptionkey: encryptionKey);

            Assert.True(firstByte.Wait(Timeout));
            // 0x82: a binary frame with the final-frame bit set.
            Assert.Equal(0x82, firstByte.Result);
            listener.Stop();
        }

        [Fact]
        public async Task ServerClosingRaisesDisconnectedAndCancelsPendingAndLaterRequests()
        {
            // Only the organizer joins. The request that follows is left unawaited, so it is still
            // pending when the server closes.
            await Join(organizer, organizerSession);
            var disconnected = new TaskCompletionSource<bool>();
            organizer.Disconnected += (s, e) => disconnected.TrySetResult(true);
            var unanswered = organizer.GetVoicemeetingInformationAsync();

            server.Dispose();

            Assert.True(Wait(disconnected));
            // ThrowsAnyAsync also accepts TaskCanceledException, which derives from
            // OperationCanceledException.
            await Assert.ThrowsAnyAsync<OperationCanceledException>(() => unanswered);
            // A request made after the disconnect is expected to end as canceled. ContinueWith
            // turns the outcome into IsCanceled, so a faulted or successful task gives false.
            var later = organizer.RequestSyncAllAsync().ContinueWith(t => t.IsCanceled);
            Assert.True(later.Wait(Timeout) && later.Result);
        }
    }
}
