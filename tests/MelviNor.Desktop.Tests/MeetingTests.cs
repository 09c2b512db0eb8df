using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using log4net;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.OperationalTransformation;
using MelviNor.OperationalTransformation.Operations;
using ProtoBuf.Message;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// Joining a meeting as MeetingModel.JoinMeeting does it: the meeting controller reserved
    /// through the REST API stand-in, then connected and joined on the meeting controller stand-in
    /// (both started as the README's command line starts them, on 127.0.0.1, free ports), the
    /// response read through ProtoBufHelper.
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

        private readonly RestApiServer.RestApiServer rest = RestApiServer.Program.Start(new[]
        {
            "--port", "0", "--meeting-controller", "0", "--user", "alice:" + Password, "--user", "bob:" + Password, "--user", "carol:" + Password,
        });
        private readonly List<MeetingControllerClient> joined = new List<MeetingControllerClient>();

        public void Dispose()
        {
            joined.ForEach(client => client.Disconnect());
            rest.Dispose();
        }

        private static object Call(string type, string method, params object[] arguments)
        {
            return Program.GetType("MelviNor.Client.Desktop.Application." + type).GetMethod(method, Members).Invoke(null, arguments);
        }

        /// <summary>
        /// Signs in with the API service the program builds.
        /// </summary>
        private async Task<IAPIService> SignIn(string name)
        {
            var api = (IAPIService)Call("Helper.RestApiHelper", "NewRestApi", "TOD", null);
            // A device id of its own: DeviceId.GetDeviceId, which the login asks for otherwise, runs on Windows only.
            await api.LoginAsync(rest.ServerName, name, Password, deviceId: "test-device");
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

        /// <summary>
        /// Uploads a new file of the extension with upload (its path, the completion); returns its name.
        /// </summary>
        private static async Task<string> Upload(string extension, Action<string, Action<AsyncResult<string>>> upload)
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + extension);
            File.WriteAllBytes(path, new byte[100]);
            var uploaded = new TaskCompletionSource<AsyncResult<string>>();
            upload(path, result => uploaded.TrySetResult(result));
            await uploaded.Task;
            File.Delete(path);
            return Path.GetFileName(path);
        }

        /// <summary>
        /// A note's navigate link to part of a page: its viewbox is read with a dot as the decimal
        /// separator, also on a machine whose culture writes a decimal comma.
        /// </summary>
        [Fact]
        public void NavigateLinkViewboxIsReadWithADecimalDot()
        {
            Guid file = Guid.NewGuid(), page = Guid.NewGuid();
            System.Globalization.CultureInfo culture = System.Globalization.CultureInfo.CurrentCulture;
            System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            try
            {
                NavigateArgs link = NavigateArgs.Create(file + ":" + page + ":0.25,0.5,0.5,0.25");

                Assert.Equal(page, link.PageGuid);
                Assert.Equal(new System.Windows.Rect(0.25, 0.5, 0.5, 0.25), link.Viewbox);
            }
            finally
            {
                System.Globalization.CultureInfo.CurrentCulture = culture;
            }
        }

        /// <summary>
        /// A time of the meeting or a participant (ProtoBufHelper.ToDateTime) sent for a date set to
        /// its minimum or maximum (scale MINMAX) is read as that date.
        /// </summary>
        [Fact]
        public void MinMaxTimestampsGiveTheMinimumAndMaximumDate()
        {
            var max = new ProtoBuf.Message.bcl.DateTime { scale = ProtoBuf.Message.bcl.DateTime.TimeSpanScale.MINMAX, offset = 1 };
            var min = new ProtoBuf.Message.bcl.DateTime { scale = ProtoBuf.Message.bcl.DateTime.TimeSpanScale.MINMAX, offset = -1 };

            Assert.Equal<object>(DateTime.MaxValue, Call("Helper.ProtoBufHelper", "ToDateTime", max));
            Assert.Equal<object>(DateTime.MinValue, Call("Helper.ProtoBufHelper", "ToDateTime", min));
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
        /// A shared note's edit as OTClientConnection sends it (ProtoBufHelper.ToTextOperationMessage,
        /// then MeetingModel.SendTextOperationMessage) and the laser pointer of the page reach the
        /// other participant.
        /// </summary>
        [Fact]
        public async Task TextOperationAndLaserPointerReachTheOtherParticipant()
        {
            var (alice, _, sender, receiver) = await JoinBoth();
            var edit = new TaskCompletionSource<TextOperationMessage>();
            var pointer = new TaskCompletionSource<PlaceLaserPointerNotificationEventArgs>();
            receiver.TextOperationMessageReceived += (s, e) => edit.TrySetResult(e.Args);
            receiver.PlaceLaserPointerNotificationReceived += (s, e) => pointer.TrySetResult(e);
            Guid textId = Guid.NewGuid(), pageId = Guid.NewGuid();

            var message = new OTMessage(3, 2, new OTTextInsertOperation(5, "hello"));
            sender.SendTextOperationMessage((TextOperationMessage)Call("Helper.ProtoBufHelper", "ToTextOperationMessage", message, textId, false));
            await sender.PlaceLaserPointerAsync(new System.Windows.Point(0.25, 0.5), Guid.NewGuid(), pageId);

            Assert.Equal(textId, Wait(edit).TextId.ToGuid());
            Assert.Equal(3, Wait(edit).LocalVersion);
            Assert.Equal("hello", Wait(edit).Operations.Single().InsertOperation.Text);
            Assert.Equal(new System.Windows.Point(0.25, 0.5), Wait(pointer).Position);
            Assert.Equal(pageId, Wait(pointer).PageId);
            Assert.Equal(new Guid(alice.UserID), Wait(pointer).SenderId);
        }

        /// <summary>
        /// MeetingModel's lists follow the server (its ListOfFilesUpdated and
        /// ListOfParticipantsUpdated handlers): a video uploaded into the meeting arrives as a
        /// media file, a participant added to the meeting in the participant list.
        /// </summary>
        [Fact]
        public async Task FileAndParticipantListsFollowTheMeeting()
        {
            IAPIService alice = await SignIn("alice"), bob = await SignIn("bob"), carol = await SignIn("carol");
            Guid meetingId = await CreateMeeting(alice, bob);
            MeetingControllerClient client = (await Join(bob, meetingId)).client;
            var files = new TaskCompletionSource<List<MeetingFile>>();
            var participants = new TaskCompletionSource<List<Participant>>();
            client.ListOfFilesUpdated += (s, e) => files.TrySetResult(e);
            client.ListOfParticipantsUpdated += (s, e) => participants.TrySetResult(e);
            string video = await Upload(".mp4", (path, done) => alice.UploadFileAndAttachToMeeting(done, meetingId.ToString(), path));
            MeetingMeta meeting = await alice.GetMeetingDetailsAsync(meetingId.ToString());
            MeetingMeta changed = (MeetingMeta)meeting.Clone();
            changed.Participants = meeting.Participants.Concat(new[] { new ParticipantMeta { UserID = carol.UserID } }).ToList();
            await alice.PatchMeetingAsync(meeting, changed);

            Assert.Equal(video, Wait(files).Single().FileTitle);
            Assert.Equal(MeetingFile.MeetingFileType.Media, Wait(files).Single().FileType);
            Assert.Equal(new[] { alice.UserID, bob.UserID, carol.UserID }.Select(id => new Guid(id)),
                Wait(participants).Select(p => ((ParticipantBase)Call("Helper.ProtoBufHelper", "ToParticipant", p, client.SessionId)).ParticipantId));
        }

        /// <summary>
        /// A local recording started as a meeting file (MeetingModel.UploadLocalRecordFile) and a
        /// remote desktop capture (UploadDesktopImage) upload into the meeting with the tokens the
        /// meeting controller gave for them (StartLocalRecordResponse, DesktopCaptureNotification).
        /// </summary>
        [Fact]
        public async Task RecordingAndDesktopCaptureUploadWithTheMeetingControllersTokens()
        {
            IAPIService alice = await SignIn("alice"), bob = await SignIn("bob");
            Guid meetingId = await CreateMeeting(alice, bob);
            var (aliceClient, aliceJoin) = await Join(alice, meetingId);
            MeetingControllerClient bobClient = (await Join(bob, meetingId)).client;
            var capture = new TaskCompletionSource<DesktopCaptureNotificationEventArgs>();
            aliceClient.DesktopCaptureNotificationReceived += (s, e) => capture.TrySetResult(e);

            Guid recordToken = (await bobClient.StartLocalRecordRequestAsync(true)).AccessToken;
            string recording = await Upload(".mp4", (path, done) => bob.UploadFileAndAttachToMeetingViaSpecialTokens(done, meetingId.ToString(), path, recordToken.ToString()));
            await bobClient.RequestDesktopCaptureAsync(new Guid(alice.UserID), aliceJoin.ClientID.ToGuid());
            string captured = await Upload(".png", (path, done) => alice.UploadFileAndAttachToMeetingViaSpecialTokens(done, meetingId.ToString(), path, Wait(capture).AccessToken.ToString()));

            Assert.Equal(new[] { recording, captured }, (await alice.GetMeetingDetailsAsync(meetingId.ToString())).Files.Select(f => f.FileName));
        }
    }
}
