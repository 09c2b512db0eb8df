using System;
using System.Reflection;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities.Registration;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// The sign-in of the login screen (LoginMainViewModel -> Repository.Login -> LoginModel.Login)
    /// against the REST API stand-in. LoginModel and everything above it log through App.logger, and
    /// App is a WPF Application, so under Mono the deepest class that runs is the API service the
    /// Repository builds (RestApiHelper.NewRestApi, internal: reached by reflection) with the call
    /// LoginModel makes and the ActivationStatus it keeps.
    /// </summary>
    public class LoginTests : IDisposable
    {
        private const string Password = "secret";

        private readonly RestApiServer.RestApiServer server = new RestApiServer.RestApiServer(0, TimeSpan.FromMinutes(5));
        private readonly IAPIService api;

        public LoginTests()
        {
            server.AddUser("alice", Password, "alice@example.test");
            server.Start();
            // DeviceId (part 012), whose id the sign-in sends, encrypts it with the Windows user's SID
            // (WindowsIdentity.User), which Mono lacks: its first call throws after keeping the new id.
            try
            {
                DeviceId.GetDeviceId();
            }
            catch (NotImplementedException)
            {
            }
            // As Repository's constructor does: RestApiHelper.NewRestApi(LocalConfig.UserAgent, LocalConfig).
            MethodInfo newRestApi = typeof(LoginModel).Assembly.GetType("MelviNor.Client.Desktop.Application.Helper.RestApiHelper")
                .GetMethod("NewRestApi", BindingFlags.Static | BindingFlags.NonPublic);
            api = (IAPIService)newRestApi.Invoke(null, new object[] { "TOD", null });
        }

        public void Dispose()
        {
            server.Dispose();
        }

        [Fact]
        public async Task RightPasswordSignsInActivated()
        {
            AsyncResult<ActivationStatusMeta> result = await api.Login(server.ServerName, "alice", Password, null, null);

            Assert.False(result.HasError);
            // LoginStateViewModel moves on to the main screen only when this is Activated.
            Assert.True(ActivationStatus.FromMeta(result.Result).Activated);
            Assert.True(api.IsLogin);
        }

        [Fact]
        public async Task WrongPasswordEndsInTheLoginError()
        {
            AsyncResult<ActivationStatusMeta> result = await api.Login(server.ServerName, "alice", "wrong", null, null);

            // LoginModel keeps this as its Error; LoginMainViewModel.DisplayErrorDialog shows a
            // LoginException as Strings.INVALID_USER_PASSWORD.
            Assert.IsType<LoginException>(result.Exception);
            Assert.False(api.IsLogin);
        }
    }
}
