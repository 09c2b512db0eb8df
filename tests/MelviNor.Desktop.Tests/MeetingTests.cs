using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController;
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
    }
}
