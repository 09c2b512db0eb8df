using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities.Registration;
using Xunit;

namespace MelviNor.Desktop.Tests
{
    /// <summary>
    /// The main view after login, where its models run without WPF: the server configuration the
    /// screens read (ConfigModel) and the profile (ProfileModel), through the API service the
    /// Repository builds (RestApiHelper.NewRestApi, internal: reached by reflection). The schedule,
    /// the meeting editor, the rooms and the library build Appointment, MeetingRoom and FileBase,
    /// whose constructors need PresentationFramework (BindingOperations, the note listeners), which
    /// Mono lacks: they do not run here.
    /// </summary>
    public class MainViewTests : IDisposable
    {
        private readonly RestApiServer.RestApiServer server = new RestApiServer.RestApiServer(0, TimeSpan.FromMinutes(5));
        private readonly IAPIService api;

        public MainViewTests()
        {
            server.AddUser("alice", "secret", "alice@example.test");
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
            // Strings' ResourceManager reads MelviNor.exe's assembly attributes, among them WPF's
            // ThemeInfo, which Mono cannot load: the same strings are read from the embedded table.
            typeof(Strings).GetField("resourceMan", BindingFlags.Static | BindingFlags.NonPublic)
                .SetValue(null, new EmbeddedStrings(typeof(Strings).Assembly.GetManifestResourceStream(typeof(Strings).FullName + ".resources")));
            MethodInfo newRestApi = typeof(ConfigModel).Assembly.GetType("MelviNor.Client.Desktop.Application.Helper.RestApiHelper")
                .GetMethod("NewRestApi", BindingFlags.Static | BindingFlags.NonPublic);
            api = (IAPIService)newRestApi.Invoke(null, new object[] { "TOD", null });
        }

        public void Dispose()
        {
            server.Dispose();
        }

        /// <summary>
        /// The upload dialogs' filters: all the extensions the server supports, then one section per
        /// category (known ones under their captions), the videos left out of the system documents',
        /// the images' section kept for the profile picture. The categories' values load alongside.
        /// </summary>
        [Fact]
        public async Task ExtensionCategoriesBuildTheUploadFilters()
        {
            server.Configure("CTG_DEFAULT", "UPLOAD_FILESIZE_LIMIT", "1048576");
            server.FileTypes.Clear();
            server.FileTypes.Add(new UploadFileTypeMeta { extension = "pdf", extensionCategory = "Document" });
            server.FileTypes.Add(new UploadFileTypeMeta { extension = "mp4", extensionCategory = "Video" });
            server.FileTypes.Add(new UploadFileTypeMeta { extension = "png", extensionCategory = "Image" });
            server.FileTypes.Add(new UploadFileTypeMeta { extension = "dwg", extensionCategory = "Drawing" });
            await api.Login(server.ServerName, "alice", "secret", null, null);
            var config = new ConfigModel(api);

            await config.GetServerConfigurations();

            string doc = Strings.AddContents_DocumentFiles, video = Strings.AddContents_VideoFiles, image = Strings.AddContents_ImageFiles;
            Assert.Equal(new[] { "pdf", "mp4", "png", "dwg" }, config.SupportedFileExtensions);
            Assert.Equal(Strings.AddContents_AllSupportedFileTypes + " (*.*)|*.pdf;*.mp4;*.png;*.dwg|" + doc + " (*.pdf)|*.pdf|" + video + " (*.mp4)|*.mp4|"
                + image + " (*.png)|*.png|Drawing (*.dwg)|*.dwg", config.SupportedFileExtension);
            Assert.Equal(Strings.AddContents_AllSupportedFileTypes + " (*.*)|*.pdf;*.png;*.dwg|" + doc + " (*.pdf)|*.pdf|" + image + " (*.png)|*.png|Drawing (*.dwg)|*.dwg",
                config.SupportedSystemDocumentExtension);
            Assert.Equal(image + " (*.png)|*.png", config.ImageFilter);
            Assert.Contains(new KeyValuePair<string, string>("dwg", "Drawing"), config.ExtensionCategoryPairs);
            Assert.Equal(1048576, config.UploadFileSizeLimit);
        }

        /// <summary>
        /// The profile screen's user: the signed-in user as the server knows them.
        /// </summary>
        [Fact]
        public async Task ProfileIsTheSignedInUser()
        {
            await api.Login(server.ServerName, "alice", "secret", null, null);
            var profile = new ProfileModel(api);

            await profile.LoadProfileInfo(false);

            Assert.Equal(api.UserID, profile.UserProfile.ID.ToString());
            Assert.Equal("alice@example.test", profile.UserProfile.Email);
            Assert.False(profile.IsGuest);
        }

        /// <summary>
        /// The send-log dialog's issue time: clearing the date field stores no time.
        /// </summary>
        [Fact]
        public void ClearedIssueTimeIsStored()
        {
            var log = new MelviNor.Client.Desktop.Application.Model.Data.ClientLog { IssueOccurred = DateTime.Now };

            log.IssueOccurred = null;

            Assert.Null(log.IssueOccurred);
            Assert.Null(log.ToMeta().IssueOccurred);
        }

        private class EmbeddedStrings : ResourceManager
        {
            private readonly ResourceSet strings;

            public EmbeddedStrings(System.IO.Stream table)
            {
                strings = new ResourceSet(table);
            }

            public override string GetString(string name, CultureInfo culture)
            {
                return strings.GetString(name);
            }
        }
    }
}
