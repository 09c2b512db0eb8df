using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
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

        private readonly RestApiServer.RestApiServer server = new RestApiServer.RestApiServer(0, TimeSpan.FromMinutes(5));
        private readonly RESTAPIService api = new RESTAPIService((credentials, autoDomain, negotiate, tryCount) => null, "tests", "64");

        static RestApiServiceTests()
        {
            // The device ID is kept encrypted for the Windows user; under Mono that step throws
            // once the ID is made, and later calls return it.
            try { DeviceId.GetDeviceId(); } catch (NotImplementedException) { }
        }

        public RestApiServiceTests()
        {
            server.AddUser("alice", Password, "alice@example.test");
            server.Start();
        }

        public void Dispose()
        {
            api.Dispose();
            server.Dispose();
        }

        private Task<AsyncResult<ActivationStatusMeta>> SignIn(string password, string userName = "alice")
        {
            var tcs = new TaskCompletionSource<AsyncResult<ActivationStatusMeta>>();
            api.Login(result => tcs.TrySetResult(result), server.ServerName, userName, password, null, null, "test-device");
            return tcs.Task;
        }

        private static MeetingMeta NewMeeting(string title, int startHour, int endHour)
        {
            DateTime day = DateTime.UtcNow.Date.AddDays(1);
            return new MeetingMeta { Title = title, StartTime = day.AddHours(startHour), EndTime = day.AddHours(endHour) };
        }

        /// <summary>
        /// A user the server still asks to register this device and accept the licence agreement
        /// signs in not activated, with those steps; once the device is registered with the mailed
        /// key (not with another) and the agreement accepted, the next sign-in is activated.
        /// </summary>
        [Fact]
        public async Task ActivationStepsActivateTheNextSignIn()
        {
            string mailedKey = null;
            server.RegistrationKeySent = (user, key) => mailedKey = key;
            server.AddUser("carol", Password, null, "selfAllowedDeviceRegistrationRequired", "licenseAgreementRequired");

            ActivationStatusMeta status = (await SignIn(Password, "carol")).Result;
            Assert.False(status.Activated);
            Assert.Equal(new[] { "selfAllowedDeviceRegistrationRequired", "licenseAgreementRequired" }, status.Causes);

            Assert.True((await api.RequestRegistrationKey()).Result);
            Assert.False((await api.RegisterDevice("wrong", "pc")).Result);
            Assert.True((await api.RegisterDevice(mailedKey, "pc")).Result);
            Assert.True((await api.AcceptServiceAgreement()).Result);

            Assert.True((await SignIn(Password, "carol")).Result.Activated);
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
            // Extensions the server lists among its file types, which it takes for upload.
            string source = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
            string target = Path.ChangeExtension(source, ".png");
            File.WriteAllBytes(target, new byte[0]);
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
        /// The session ends on the server and renewing it fails, since the password changed
        /// meanwhile: the call ends in InvalidSessionException and the client signs out.
        /// </summary>
        [Fact]
        public async Task EndedSessionEndsInInvalidSessionException()
        {
            await SignIn(Password);
            Assert.False((await api.ChangePassword(Password, "changed")).HasError);
            bool loggedOut = false;
            api.LogoutEvent += (sender, e) => loggedOut = true;
            WebRequest end = WebRequest.Create(server.ServerName + "/api/sessions/" + api.SessionID);
            end.Method = "DELETE";
            end.Headers[HttpRequestHeader.Authorization] = "MelviNor " + api.SessionID;
            end.GetResponse().Close();

            AsyncResult<UserMeta> user = await api.GetUser(api.UserID);

            Assert.IsType<InvalidSessionException>(user.Exception);
            Assert.True(loggedOut);
            Assert.False(api.IsLogin);
        }

        /// <summary>
        /// After renewing an ended session fails, the next sign-in goes ahead at once.
        /// </summary>
        [Fact]
        public async Task SignInAfterFailedRenewalIsNotHeld()
        {
            await SignIn(Password);
            Assert.False((await api.ChangePassword(Password, "changed")).HasError);
            WebRequest end = WebRequest.Create(server.ServerName + "/api/sessions/" + api.SessionID);
            end.Method = "DELETE";
            end.Headers[HttpRequestHeader.Authorization] = "MelviNor " + api.SessionID;
            end.GetResponse().Close();
            Assert.IsType<InvalidSessionException>((await api.GetUser(api.UserID)).Exception);

            Task<AsyncResult<ActivationStatusMeta>> signIn = SignIn("changed");
            Assert.Same(signIn, await Task.WhenAny(signIn, Task.Delay(TimeSpan.FromSeconds(5))));
            Assert.True(signIn.Result.Result.Activated);
        }

        /// <summary>
        /// A password change and a logout made with callbacks each report their success once.
        /// </summary>
        [Fact]
        public async Task CallbackHearsOfSuccessOnce()
        {
            await SignIn(Password);
            var results = new ConcurrentQueue<AsyncResult<bool>>();
            api.ChangePassword(results.Enqueue, Password, "changed");
            Assert.True(SpinWait.SpinUntil(() => results.Count > 0, TimeSpan.FromSeconds(30)));
            api.Logout(results.Enqueue);
            Assert.True(SpinWait.SpinUntil(() => results.Count > 1, TimeSpan.FromSeconds(30)));
            SpinWait.SpinUntil(() => results.Count > 2, TimeSpan.FromSeconds(1));
            Assert.Equal(new[] { true, true }, results.Select(r => !r.HasError && r.Result));
        }

        /// <summary>
        /// A user meta that deactivates the user, bars double booking and sets a zero limit
        /// sends each of them.
        /// </summary>
        [Fact]
        public void UserMetaSendsFalseAndZero()
        {
            string json = new AdminAPIUserMeta { Active = false, AllowDoubleBooking = false, UserMaxDevices = 0 }.ToJSON();

            Assert.Contains("\"active\":false", json);
            Assert.Contains("\"allowDoubleBooking\":false", json);
            Assert.Contains("\"userMaxDevices\":0", json);
        }

        [Fact]
        public void RefusedProfileReplyKeepsItsCause()
        {
            Assert.Equal("InvalidEmail", UpdateUserInfoFailedResponseMeta.FromJSON("{\"cause\":\"InvalidEmail\"}").Cause);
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
