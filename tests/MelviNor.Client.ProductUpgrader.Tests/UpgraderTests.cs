using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using MelviNor.Client.ProductUpgrader.VersionUpgrader;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps;
using Xunit;
using VersionCheckResult = MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult;

namespace MelviNor.Client.ProductUpgrader.Tests
{
    /// <summary>
    /// The upgrader keeps its scenario in static fields, so these tests run one after another (one class).
    /// </summary>
    public class UpgraderTests
    {
        /// <summary>
        /// Fails the test after 30 seconds instead of awaiting forever. Result is read only once
        /// WhenAny shows the task finished.
        /// </summary>
        private static async Task<T> Within<T>(Task<T> task)
        {
            Assert.Same(task, await Task.WhenAny(task, Task.Delay(TimeSpan.FromSeconds(30))));
            return task.Result;
        }

        /// <summary>
        /// The worker is static too: Start refuses while the run of the test before is still ending (its end
        /// is posted). Waits without await, which would let the test go on later inside the upgrader's thread.
        /// </summary>
        private static bool StartWhenIdle(Upgrader upgrader)
        {
            // Start is called again and again until it returns true or 30 seconds pass.
            return SpinWait.SpinUntil(upgrader.Start, TimeSpan.FromSeconds(30));
        }

        [Fact]
        public async Task NewerVersionIsDownloadedVerifiedAndHandedToTheHost()
        {
            // As 010's UpgradeViewModel builds it: the installed version file lies in the program's folder.
            string programDir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(programDir);
            File.WriteAllText(Path.Combine(programDir, "MelviNorDesktopVersion.txt"),
                "[Version]\r\nCurrent=1.0.0.0\r\n[Globalization]\r\nDefault=en-US\r\nSupported=en-US\r\n");

            using (var server = new VersionServer("2.0.0.0"))
            using (var upgrader = new Upgrader(Project.TOD, server.Url, new Uri(programDir), false, null, 0))
            {
                var closeRequest = new TaskCompletionSource<string>();
                var requested = new ConcurrentQueue<VersionCheckResult>();
                var errors = new ConcurrentQueue<Exception>();
                // The run waits for GrantDownloadAuthorization. Granting inside the handler lets
                // it go on to the download and CloseAllRequest.
                upgrader.DownloadRequest += change => { requested.Enqueue(change); upgrader.GrantDownloadAuthorization(); };
                // CloseAllRequest carries the saved installer's path and marks the end of a
                // successful run.
                upgrader.CloseAllRequest += path => closeRequest.TrySetResult(path);
                upgrader.ErrorEvent += (step, e, failure) => errors.Enqueue(e);

                Assert.Equal(new Version(1, 0, 0, 0), upgrader.InstalledVersion);
                Assert.True(StartWhenIdle(upgrader));

                string installer = await Within(closeRequest.Task);
                Assert.Empty(errors);
                Assert.Equal(VersionCheckResult.Optional_Upgrade, Assert.Single(requested));
                Assert.Equal(new Version(2, 0, 0, 0), upgrader.ServerVersion);
                // The saved installer is named setup_, then 12 digits, then .msi, rather than the
                // server's setup.msi.
                Assert.Matches(@"^setup_\d{12}\.msi$", Path.GetFileName(installer));
                Assert.Equal("installer payload", File.ReadAllText(installer));
                // ${LanguageCode} in the server's list resolves to en-US. The saved notes file
                // gets a suffix after that name.
                string notes = Directory.GetFiles(Path.GetDirectoryName(installer), "readme_en-US_*.txt").Single();
                Assert.Equal("release notes", File.ReadAllText(notes));
            }
            Directory.Delete(programDir, true);
        }

        /// <summary>
        /// The installed version file is read where it lies, also in a folder whose name holds a '+'.
        /// </summary>
        [Fact]
        public void InstalledVersionIsReadFromAFolderNamedWithAPlus()
        {
            // The '+' and the space must survive the path-to-Uri round trip, or the version file
            // is not found.
            string programDir = Path.Combine(Path.GetTempPath(), "C++ " + Guid.NewGuid());
            Directory.CreateDirectory(programDir);
            File.WriteAllText(Path.Combine(programDir, "MelviNorDesktopVersion.txt"),
                "[Version]\r\nCurrent=1.0.0.0\r\n[Globalization]\r\nDefault=en-US\r\nSupported=en-US\r\n");

            using (var server = new VersionServer("2.0.0.0"))
            using (var upgrader = new Upgrader(Project.TOD, server.Url, new Uri(programDir), false, null, 0))
            {
                Assert.Equal(new Version(1, 0, 0, 0), upgrader.InstalledVersion);
            }
            Directory.Delete(programDir, true);
        }

        [Fact]
        public async Task FileNotMatchingItsSpecsIsReportedAndFailsTheUpgrade()
        {
            using (var server = new VersionServer("2.0.0.0"))
            using (var upgrader = new Upgrader(Project.TOD, server.Url, new Version(1, 0), false, null, 0))
            {
                // HEAD reports 5 bytes more than GET delivers, so the readme fails its size check.
                server.AnswerWrongSize("readme_en-US.txt");
                var failed = new TaskCompletionSource<bool>();
                var reported = new ConcurrentQueue<Exception>();
                bool closeRequested = false;
                upgrader.CloseAllRequest += path => closeRequested = true;
                upgrader.ErrorEvent += (step, e, failure) =>
                {
                    reported.Enqueue(e);
                    if (failure)
                        failed.TrySetResult(true);
                };

                Assert.True(StartWhenIdle(upgrader));
                await Within(failed.Task);

                // The first error reported is the mismatch: a FileLoadException naming the saved
                // readme.
                Exception corrupted = reported.First();
                Assert.IsType<FileLoadException>(corrupted);
                Assert.Contains("readme_en-US_", corrupted.Message);
                // A failed run never asks the host to close.
                Assert.False(closeRequested);
            }
        }

        [Fact]
        public async Task EqualVersionDownloadsNothing()
        {
            using (var server = new VersionServer("2.0.0.0"))
            using (var upgrader = new Upgrader(Project.TOD, server.Url, new Version(2, 0, 0, 0), false, null, 0))
            {
                var ended = new TaskCompletionSource<Step>();
                upgrader.DownloadProgress += (step, current, total) =>
                {
                    // Either ending completes the wait. If DownloadRequest fires instead, the
                    // assert fails rather than timing out.
                    if (step == Step.UpToDate || step == Step.IsDownloadAuthorizationCallbackRegistered)
                        ended.TrySetResult(step);
                };
                upgrader.DownloadRequest += change => ended.TrySetResult(Step.InitiateDownloadRequest);

                Assert.True(StartWhenIdle(upgrader));
                Assert.Equal(Step.UpToDate, await Within(ended.Task));
                // With equal versions, nothing from the dependency list is fetched.
                Assert.DoesNotContain(server.Requests, r => r.StartsWith("GET /setup") || r.StartsWith("GET /readme"));
            }
        }

        [Theory]
        [InlineData("1.0", false, true, VersionCheckResult.Optional_Upgrade)]
        [InlineData("3.0", false, true, VersionCheckResult.DownwardUpgrader)]
        [InlineData("2.0.0.0", false, true, VersionCheckResult.UPTODATE)]
        [InlineData("2.0.0.0", true, true, VersionCheckResult.Force_Upgrade)]
        [InlineData("1.0", false, false, VersionCheckResult.Unknown)]
        public async Task ServerVersionStatusComparesInstalledWithServer(string installed, bool forcedByProtocol, bool serverAnswers, VersionCheckResult expected)
        {
            using (var server = new VersionServer("2.0.0.0"))
            {
                // Nothing listens on port 1, so the version file cannot be fetched.
                Uri url = serverAnswers ? server.Url : new Uri("http://127.0.0.1:1/");
                using (var upgrader = new Upgrader(Project.TOD_Auto, url, new Version(installed), forcedByProtocol, null, 0))
                {
                    Assert.Equal(expected, await upgrader.GetServerVersionStatusAsync());
                }
            }
        }
    }
}
