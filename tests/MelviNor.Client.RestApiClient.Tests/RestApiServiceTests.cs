using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.RestApiClient.Implementation;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities.Registration;
using Xunit;

namespace MelviNor.Client.RestApiClient.Tests
{
    /// <summary>
    /// RESTAPIService against the REST API stand-in, started on 127.0.0.1 with a free port.
    /// </summary>
    public class RestApiServiceTests : IDisposable
    {
        private const string Password = "secret";

        private readonly RestApiServer.RestApiServer server;
        private readonly RESTAPIService api = new RESTAPIService((credentials, autoDomain, negotiate, tryCount) => null, "tests", "64");

        public RestApiServiceTests() : this(TimeSpan.FromMinutes(5))
        {
        }

        private RestApiServiceTests(TimeSpan sessionLifetime)
        {
            server = new RestApiServer.RestApiServer(0, sessionLifetime);
            server.AddUser("alice", Password, "alice@example.test");
            server.Start();
        }

        public void Dispose()
        {
            api.Dispose();
            server.Dispose();
        }

        private Task<AsyncResult<ActivationStatusMeta>> SignIn(string password)
        {
            var tcs = new TaskCompletionSource<AsyncResult<ActivationStatusMeta>>();
            api.Login(result => tcs.TrySetResult(result), server.ServerName, "alice", password, null, null, "test-device");
            return tcs.Task;
        }

        private static MeetingMeta NewMeeting(string title, int startHour, int endHour)
        {
            DateTime day = DateTime.UtcNow.Date.AddDays(1);
            return new MeetingMeta { Title = title, StartTime = day.AddHours(startHour), EndTime = day.AddHours(endHour) };
        }

        [Fact]
        public async Task VersionProbeAndSignIn()
        {
            AsyncResult<VersionMeta> version = await api.GetVersion(server.ServerName);
            Assert.Equal("1.0", version.Result.Version);

            AsyncResult<ActivationStatusMeta> login = await SignIn(Password);

            Assert.False(login.HasError);
            Assert.True(login.Result.Activated);
            Assert.True(api.IsLogin);
            AsyncResult<UserMeta> user = await api.GetUser(api.UserID);
            Assert.Equal("alice@example.test", user.Result.EMail);
            Assert.Equal("alice@example.test", api.UserEmail);
        }

        [Fact]
        public async Task WrongPasswordEndsInLoginException()
        {
            AsyncResult<ActivationStatusMeta> login = await SignIn("wrong");

            Assert.IsType<LoginException>(login.Exception);
            Assert.False(api.IsLogin);
        }

        [Fact]
        public async Task CreateListPatchAndDeleteMeeting()
        {
            await SignIn(Password);
            AsyncResult<MeetingMeta> created = await api.CreateMeeting(NewMeeting("Budget", 9, 10));
            MeetingMeta original = created.Result;

            AsyncResult<IEnumerable<MeetingMeta>> listed = await api.GetMeetings(startTime: DateTime.Now, endTime: DateTime.Now.AddDays(2));
            Assert.Equal(original.MeetingID, listed.Result.Single().MeetingID);
            Assert.Equal(1, (await api.GetMeetingCount()).Result);

            var changed = (MeetingMeta)original.Clone();
            changed.Title = "Budget review";
            MeetingMeta patched = await api.PatchMeetingAsync(original, changed);
            Assert.Equal("Budget review", patched.Title);
            Assert.Equal("Budget review", (await api.GetMeetingDetailsAsync(original.MeetingID)).Title);

            Assert.True(await api.DeleteMeetingAsync(original.MeetingID, false));
            Assert.Empty((await api.GetMeetings()).Result);
        }

        /// <summary>
        /// An original and a reference file uploaded: the library's list of originals (the
        /// category it sends) holds the original, which downloads as it was sent.
        /// </summary>
        [Fact]
        public async Task UploadedFileIsListedAndDownloaded()
        {
            await SignIn(Password);
            string source = Path.GetTempFileName();
            string target = Path.GetTempFileName();
            byte[] content = Enumerable.Range(0, 50000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(source, content);
            try
            {
                var uploaded = new TaskCompletionSource<AsyncResult<string>>();
                api.UploadFile(result => uploaded.TrySetResult(result), source);
                string fileId = (await uploaded.Task).Result;
                var referenceUploaded = new TaskCompletionSource<AsyncResult<string>>();
                api.UploadFile(result => referenceUploaded.TrySetResult(result), target, isReferenceFile: true);
                await referenceUploaded.Task;

                FileMeta listed = (await api.GetFiles(category: "OriginalOnly")).Single();
                Assert.Equal(fileId, listed.FileID);
                Assert.Equal(Path.GetFileName(source), listed.FileName);
                Assert.Equal(1, await api.GetFileCount(category: "ReferenceFile"));

                var downloaded = new TaskCompletionSource<AsyncResult<bool>>();
                api.DownloadFile(result => downloaded.TrySetResult(result), listed.Uri, target);
                Assert.True((await downloaded.Task).Result);
                Assert.Equal(content, File.ReadAllBytes(target));
            }
            finally
            {
                File.Delete(source);
                File.Delete(target);
            }
        }

        /// <summary>
        /// The profile editor's languages: the one key it asks for of the public category.
        /// </summary>
        [Fact]
        public async Task ConfigurationKeysNarrowTheCategory()
        {
            server.Configure("CTG_PUBLIC", "PROTOCOL_VERSION", "11");
            await SignIn(Password);

            AsyncResult<IEnumerable<ServerConfigurationMeta>> languages = await api.GetServerConfigurations("CTG_PUBLIC", new List<string> { "LANGUAGES" });

            Assert.Equal("LANGUAGES", languages.Result.Single().Key);
        }

        /// <summary>
        /// The session expires and renewing it fails, since the password changed meanwhile: the
        /// call ends in InvalidSessionException and the client signs out.
        /// </summary>
        [Fact]
        public async Task ExpiredSessionEndsInInvalidSessionException()
        {
            // The device ID is kept encrypted for the Windows user; under Mono that step throws
            // once the ID is made, and later calls return it.
            try { DeviceId.GetDeviceId(); } catch (NotImplementedException) { }
            using (var shortSessions = new RestApiServiceTests(TimeSpan.FromSeconds(1)))
            {
                RESTAPIService client = shortSessions.api;
                await shortSessions.SignIn(Password);
                Assert.False((await client.ChangePassword(Password, "changed")).HasError);
                bool loggedOut = false;
                client.LogoutEvent += (sender, e) => loggedOut = true;
                Thread.Sleep(1500);

                AsyncResult<UserMeta> user = await client.GetUser(client.UserID);

                Assert.IsType<InvalidSessionException>(user.Exception);
                Assert.True(loggedOut);
                Assert.False(client.IsLogin);
            }
        }

        public static IEnumerable<object[]> FailingMeetingCalls()
        {
            yield return new object[] { "400", typeof(BadRequestException) };
            yield return new object[] { "404", typeof(InvalidIDException) };
            yield return new object[] { "409", typeof(ConflictException) };
        }

        /// <summary>
        /// An end before the start (400, with its cause), an unknown meeting (404), a patch whose
        /// before side is stale (409).
        /// </summary>
        [Theory]
        [MemberData(nameof(FailingMeetingCalls))]
        public async Task ErrorStatusMapsToItsException(string status, Type expected)
        {
            await SignIn(Password);
            MeetingMeta meeting = (await api.CreateMeeting(NewMeeting("Budget", 9, 10))).Result;
            var stale = (MeetingMeta)meeting.Clone();
            stale.Title = "Old title";
            var changed = (MeetingMeta)meeting.Clone();
            changed.Title = "New title";

            Exception exception =
                status == "400" ? (await api.CreateMeeting(NewMeeting("Backwards", 10, 9))).Exception :
                status == "404" ? (await api.GetMeetingDetails(Guid.NewGuid().ToString())).Exception :
                (await api.PatchMeeting(stale, changed)).Exception;

            Assert.IsType(expected, exception);
            if (exception is BadRequestException)
                Assert.Equal("InvalidPeriod", ((BadRequestException)exception).ErrorCause.Cause);
        }
    }
}
