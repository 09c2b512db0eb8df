using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using ProtoBuf.Message;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// Joining a meeting as MeetingModel.JoinMeeting does it: the meeting controller reserved
    /// through the REST API stand-in, then connected and joined on the meeting controller stand-in
    /// (both on 127.0.0.1, free ports), the response read through ProtoBufHelper.
    /// MeetingModel does not load under Mono: its fields hold WPF types (TODWindows is a Dictionary
    /// of PresentationFramework's Window and WindowState), and it takes the join response and every
    /// notification on Application.Current's dispatcher. The headless TestMeetingModel does not
    /// either (its content listener derives from DefaultNoteTextItemEventListener, whose virtual
    /// methods take WPF types), nor does TestClient (LocalConfig reads WPF). So the join runs here
    /// through the classes MeetingModel calls: the API service 010 builds (RestApiHelper.NewRestApi),
    /// MeetingControllerClient, and ProtoBufHelper's conversions of what arrives. These are
    /// internal and reached by reflection: an InternalsVisibleTo on MelviNor.exe makes Mono read the
    /// exe's WPF attributes, and it aborts.
    /// </summary>
    public class MeetingTests : IDisposable
    {
        private const string Password = "secret";
        private const BindingFlags Members = BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;
        private static readonly TimeSpan Timeout = TimeSpan.FromSeconds(10);
        private static readonly ILog logger = LogManager.GetLogger(typeof(MeetingTests));
        private static readonly Assembly Program = typeof(ParticipantBase).Assembly;

        private readonly RestApiServer.RestApiServer rest = new RestApiServer.RestApiServer(0, TimeSpan.FromMinutes(5));
        private readonly MeetingControllerServer.MeetingControllerServer controller = new MeetingControllerServer.MeetingControllerServer();
        private readonly List<MeetingControllerClient> joined = new List<MeetingControllerClient>();

        public MeetingTests()
        {
            controller.Start();
            rest.MeetingControllerHost = "127.0.0.1";
            rest.MeetingControllerPort = controller.Port;
            rest.MeetingControllerReserved = (meetingId, key, title) => controller.AddMeeting(meetingId, key, title);
            rest.AddUser("alice", Password, "alice@example.test");
            rest.AddUser("bob", Password, "bob@example.test");
            rest.Start();
        }

        public void Dispose()
        {
            joined.ForEach(client => client.Disconnect());
            rest.Dispose();
            controller.Dispose();
        }

        private static object Call(string type, string method, params object[] arguments)
        {
            return Program.GetType("MelviNor.Client.Desktop.Application." + type).GetMethod(method, Members).Invoke(null, arguments);
        }

        /// <summary>
        /// Signs in with the API service the program builds; the meeting controller knows the
        /// session as this user (the first one signed in organizes).
        /// </summary>
        private async Task<IAPIService> SignIn(string name)
        {
            var api = (IAPIService)Call("Helper.RestApiHelper", "NewRestApi", "TOD", null);
            // A device id of its own: DeviceId.GetDeviceId, which the login asks for otherwise, runs on Windows only.
            await api.LoginAsync(rest.ServerName, name, Password, deviceId: "test-device");
            controller.AddUser(new Guid(api.SessionID), new Guid(api.UserID), name);
            return api;
        }

        private static async Task<Guid> CreateMeeting(IAPIService organizer, params IAPIService[] participants)
        {
            var meeting = new MeetingMeta { Title = "Weekly", StartTime = DateTime.UtcNow, EndTime = DateTime.UtcNow.AddHours(1), Participants = new List<ParticipantMeta>() };
            foreach (IAPIService participant in participants)
            {
                meeting.Participants.Add(new ParticipantMeta { UserID = participant.UserID });
            }
            return new Guid((await organizer.CreateMeeting(meeting)).Result.MeetingID);
        }

        /// <summary>
        /// MeetingModel.JoinMeeting and ConnectAndJoin: reserve, connect (TCP), join.
        /// </summary>
        private async Task<(MeetingControllerClient client, JoinResponseData response)> Join(IAPIService api, Guid meetingId)
        {
            AsyncResult<MeetingControllerMeta> reserved = await api.ReserveMeetingController(meetingId.ToString());
            var client = new MeetingControllerClient(logger);
            joined.Add(client);
            client.Connect(reserved.Result.Host, int.Parse(reserved.Result.Port), new Guid(api.SessionID), api.ProxyCredentials);
            JoinResponseData response = await client.JoinMeeting(meetingId, Guid.NewGuid().ToString(), new Guid(reserved.Result.EncryptionKey),
                true, null, false, Environment.MachineName);
            Assert.Equal(JoinStatus.JoinSuccess, response.StatusCode);
            return (client, response);
        }

        /// <summary>
        /// Alice (who organizes) and Bob signed in and joined to the same meeting.
        /// </summary>
        private async Task<(IAPIService alice, IAPIService bob, MeetingControllerClient aliceClient, MeetingControllerClient bobClient)> JoinBoth()
        {
            IAPIService alice = await SignIn("alice");
            IAPIService bob = await SignIn("bob");
            Guid meetingId = await CreateMeeting(alice, bob);
            return (alice, bob, (await Join(alice, meetingId)).client, (await Join(bob, meetingId)).client);
        }

        private static T Wait<T>(TaskCompletionSource<T> source)
        {
            Assert.True(source.Task.Wait(Timeout), "no " + typeof(T).Name + " arrived");
            return source.Task.Result;
        }

        [Fact]
        public async Task JoinsThroughTheReservedMeetingController()
        {
            IAPIService alice = await SignIn("alice");
            IAPIService bob = await SignIn("bob");
            Guid meetingId = await CreateMeeting(alice, bob);

            var (client, response) = await Join(bob, meetingId);

            // JoinResponseReceived's participants (InitLoadParticipants): the organizer leads.
            var participants = response.ParticipantList.Select(p => (ParticipantBase)Call("Helper.ProtoBufHelper", "ToParticipant", p, client.SessionId)).ToList();
            Assert.Equal(2, participants.Count);
            Assert.True(participants.Single(p => p.ParticipantId == new Guid(alice.UserID)).IsFacilitator);
            Assert.False(participants.Single(p => p.ParticipantId == new Guid(bob.UserID)).IsFacilitator);
        }

        /// <summary>
        /// MeetingModel's ChatCreateRequestAsync and ChatSendMessageRequestAsync hand the request to
        /// its client as here; the chat panel turns the message that arrives into the chat's entry
        /// with ProtoBufHelper.TOChatMessage.
        /// </summary>
        [Fact]
        public async Task ChatMessageReachesTheOtherParticipant()
        {
            var (alice, bob, sender, receiver) = await JoinBoth();
            var created = new TaskCompletionSource<ChatInfoNotificationEventArgs>();
            var received = new TaskCompletionSource<ChatMessage>();
            sender.ChatCreateNotificationReceived += (s, e) => created.TrySetResult(e);
            receiver.ChatSendMessageNotificationReceived += (s, e) => received.TrySetResult((ChatMessage)Call("Helper.ProtoBufHelper", "TOChatMessage", e.ChatMessage));

            await sender.ChatCreateRequestAsync(new List<Guid> { new Guid(bob.UserID) });
            await sender.ChatSendMessageRequestAsync(Wait(created).ChatInfo.ChatId.ToGuid(), "hello");

            ChatMessage message = Wait(received);
            Assert.Equal("hello", message.Message);
            Assert.Equal(new Guid(alice.UserID), message.Sender.ParticipantID);
            Assert.Equal("alice", message.Sender.DisplayName);
        }

        /// <summary>
        /// The record button of LocalRecordPanelViewModel: MeetingModel.StartLocalRecordRequestAsync
        /// asks the meeting controller before the engine records (a meeting file gets the token its
        /// upload uses), everyone hears the meeting is recorded (Mc_LocalRecordStatusNotificationReceived),
        /// and after StopLocalRecordRequestAsync that it is not.
        /// </summary>
        [Fact]
        public async Task LocalRecordingIsToldToTheMeeting()
        {
            var (_, _, recorder, other) = await JoinBoth();
            var statuses = new BlockingCollection<LocalRecordStatus>();
            other.LocalRecordStatusNotificationReceived += (s, e) => statuses.Add(e.LocalRecordStatus);
            LocalRecordStatus status;

            StartLocalRecordResponseEventArgs started = await recorder.StartLocalRecordRequestAsync(true);
            Assert.True(started.IsSuccessful);
            Assert.NotEqual(Guid.Empty, started.AccessToken);
            Assert.True(statuses.TryTake(out status, Timeout));
            Assert.Equal(LocalRecordStatus.RecordingAsMeetingFile, status);

            Assert.True((await recorder.StopLocalRecordRequestAsync()).IsSuccessful);
            Assert.True(statuses.TryTake(out status, Timeout));
            Assert.Equal(LocalRecordStatus.Stopped, status);
        }
    }
}
