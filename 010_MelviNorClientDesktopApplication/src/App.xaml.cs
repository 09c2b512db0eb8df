/*
 * Starts the WPF desktop client and manages process-wide state around it. The constructor tunes
 * the thread pool and the HTTP stack and installs the crash handlers. OnStartup then migrates
 * per-user settings and parses the launch arguments while claiming a named mutex, so only the
 * first instance carries on. It also picks the render mode, prepares the cache folders and shows
 * the main window. A TODNormalExit setting is set to 1 on exit or session end and reset to 0 at
 * startup, which lets the next launch detect a crash. Static members expose the cache paths,
 * settings saving with retries, and the culture resource to the rest of the program.
 */
using log4net;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.MVVM;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework.View.Controls;
using System.Reflection;
using System.Threading;
using System.Globalization;
using System.Runtime;
using System.Windows.Markup;
using System.Threading.Tasks;
using System.Net;
using System.Configuration;
using MelviNor.Client.TOZoomTile.Models;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers;
using MelviNor.Client.Desktop.Application.Model.ProtocolHandlers.Arguments;
using MelviNor.Client.Desktop.Application.Utilities;
using System.Net.Security;
using System.Windows.Media;
using System.Security.Cryptography.X509Certificates;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.UIFramework.View.Controls.Notifications;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Utilities.Configuration;
using MelviNor.Utilities;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : System.Windows.Application, IDisposable
    {
        #region Private Member Variables
        /// <summary>
        /// Created fresh in UpgradeSetting, upgraded there when a settings upgrade runs, then
        /// handed to the main window in OnStartup, so UpgradeSetting must run first.
        /// </summary>
        private WindowApplicationSettings windowApplicationSettings;
        /// <summary>
        /// Named single-instance mutex, taken with initial ownership in ProcessStartupArguments,
        /// kept for the app's lifetime and released in Dispose.
        /// </summary>
        private Mutex mutex;
        /// <summary>
        /// Read by the certificate validation callback installed in the constructor whenever a
        /// server certificate comes with policy errors.
        /// </summary>
        private bool certificateValidated;
        #endregion

        #region Public Static Const & Member Variables
        /// <summary>
        /// One logger shared by the whole class, including static helpers such as SaveSettings and
        /// DebugLog.
        /// </summary>
        public static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// 자비스 Cache 폴더로 변경
        /// </summary>
        private const string CacheKeepingFolderName = "Cache";
        /// <summary>
        /// 사진참조 Cache 폴더
        /// </summary>
        public const string ReferenceFileCacheFolderName = "ReferenceFiles";
        /// <summary>
        /// Set by InitCache to either a Cache folder beside the executable or the temp root,
        /// depending on the local config.
        /// </summary>
        public static string MelviNorCacheRoot;
        /// <summary>
        /// Assigned in the constructor as the user temp path plus the app mutex name; InitCache
        /// falls back to it when the cache is not kept.
        /// </summary>
        public static string MelviNorTempRootDirectory;
        /// <summary>
        /// Always MelviNorCacheRoot plus the ReferenceFiles subfolder; removed on exit unless the
        /// cache is kept.
        /// </summary>
        public static string ReferenceFileCacheRoot;

        /// <summary>
        /// Folder holding the executing assembly, set first in the constructor.
        /// </summary>
        public static string CurrentExecutingDirectory;

        public static object SubConnectionsLocker = new object();

        public const float DEFAULT_BG_THRESHOLD_FOR_CAM = 0.01f; // 카메라별 일치율
        public const float DEFAULT_BG_THRESHOLD_FOR_MASK = 0.9998f; // 확실하게 일치하는 값
        public const string DEFAULT_BG_MASKING_COLOR = "#b0c4de"; // 마스킹 색상

        /// <summary>
        /// Mutable runtime values that start at the DEFAULT_ constants above.
        /// </summary>
        public static float BgThresholdForCam = DEFAULT_BG_THRESHOLD_FOR_CAM; // 카메라별 일치율
        public static float BgThresholdForMask = DEFAULT_BG_THRESHOLD_FOR_MASK; // 확실하게 일치하는 값
        public static string BgMaskingColor = DEFAULT_BG_MASKING_COLOR;

        /// <summary>
        /// The three notification popups are created at the end of OnStartup and closed in OnExit.
        /// </summary>
        public NotificationPanelWindow notificationWindow;
        public NotificationBottomPanelWindow talkingNotificationWindow;
        public NotificationTopLeftPanelWindow chatMessageReceivedWindow;

        /// <summary>
        /// Built in OnStartup around the main window.
        /// </summary>
        public DialogPerWindowManager DialogPerWindowManager;

        /// <summary>
        /// Null until CheckTODCrashState runs; then true only when the previous session did not
        /// record a normal exit.
        /// </summary>
        public static bool? AutoSendCrashLogs = null;
        #endregion

        public App()
        {
            // Runs before OnStartup, so the paths, local config and handlers set here are ready
            // when startup begins.
            CurrentExecutingDirectory = Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString();
            localConfig = new LocalConfig();
            int minWorker, minIOC;
            ThreadPool.GetMinThreads(out minWorker, out minIOC);
            // Scales the current pool minimums by a config multiplier, e.g. a minimum of 8 worker
            // threads and a multiplier of 4 give 32, so bursts of work get threads without the
            // pool's gradual injection delay.
            minWorker *= localConfig.MinThreadsSettingThreshold;
            minIOC *= localConfig.MinThreadsSettingThreshold;
            ThreadPool.SetMinThreads(minWorker, minIOC);

            //Configuring the native ServicePointManager, may need adjusting base on your need.
            ServicePointManager.MaxServicePointIdleTime = 10000;

            // Replaces the allowed protocol set with TLS 1.2 alone for ServicePointManager-based
            // connections.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls12;

            // Last-chance handler for exceptions on any thread: it logs them as fatal and shows a
            // message but does not keep the process alive.
            AppDomain.CurrentDomain.UnhandledException += (sender, args) =>
            {
                logger.Fatal(args.ExceptionObject);
                MessageBox.Show(Strings.FatalError);
            };

            Current.SessionEnding += Current_SessionEnding;
            DispatcherUnhandledException += App_DispatcherUnhandledException;
            // Faulted tasks whose exceptions were never observed are logged when they are
            // collected; the process keeps running.
            TaskScheduler.UnobservedTaskException += (sender, args) =>
            {
                logger.Fatal(args.Exception);
            };

            var appVersionInfo = FileVersionInfo.GetVersionInfo(Assembly.GetCallingAssembly().Location);
            logger.InfoFormat("MelviNor {0} Started", appVersionInfo.ProductVersion);

            // Makes WPF elements format bound values with the current OS culture instead of the
            // default en-US language; this must happen before any element is created.
            FrameworkElement.LanguageProperty.OverrideMetadata(
            typeof(FrameworkElement),
            new FrameworkPropertyMetadata(
                    XmlLanguage.GetLanguage(
            CultureInfo.CurrentCulture.IetfLanguageTag)));

            //Configuring the native ServicePointManager, may need adjusting base on your need.
            ServicePointManager.DefaultConnectionLimit = 64;
            // Certificates without policy errors are accepted; for any other result the answer is
            // whatever certificateValidated holds.
            ServicePointManager.ServerCertificateValidationCallback += delegate (object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
            {
                if (sslPolicyErrors == SslPolicyErrors.None)
                    return true;

                return certificateValidated;
            };
            MelviNorTempRootDirectory = Path.Combine(Path.GetTempPath(), localConfig.GetAppMutexName());

            // Same handler as DispatcherUnhandledException above; on its first call the handler
            // removes both subscriptions.
            Current.Dispatcher.UnhandledException += App_DispatcherUnhandledException;
        }

        private void App_DispatcherUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            // Unsubscribing first means a second failure does not stack more message boxes;
            // Handled is left false, so WPF still treats the exception as unhandled.
            Current.Dispatcher.UnhandledException -= App_DispatcherUnhandledException;
            DispatcherUnhandledException -= App_DispatcherUnhandledException;

            logger.Fatal(e.Exception);

            MessageBox.Show(Strings.FatalError);
        }

        private void Current_SessionEnding(object sender, SessionEndingCancelEventArgs e)
        {
            // Runs when Windows logs off or shuts down; marking a normal exit keeps the next
            // start's CheckTODCrashState from reporting a crash, and unhooking makes it fire once.
            logger.InfoFormat("Session Ending");
            Current.SessionEnding -= Current_SessionEnding;
            Settings.Default.TODNormalExit = 1;
            SaveSettings();
        }
        private void InitCache()
        {
            // With the cache kept, the root is <exe folder>\Cache and survives exits; otherwise it
            // is the temp root, and the ReferenceFiles subfolder is deleted in OnExit.
            if (localConfig.NoDeleteCacheZoomTile)
            {
                MelviNorCacheRoot = CurrentExecutingDirectory + "\\" + CacheKeepingFolderName;
            }
            else
            {
                MelviNorCacheRoot = MelviNorTempRootDirectory;
            }
            ReferenceFileCacheRoot = MelviNorCacheRoot + "\\" + ReferenceFileCacheFolderName;
            // Directory creation runs on a background task, so the folders may not exist yet right
            // after InitCache returns.
            Task.Factory.StartNew(() =>
            {
                TileCacheManager.TryCreateDirectory(MelviNorCacheRoot);
                TileCacheManager.TryCreateDirectory(ReferenceFileCacheRoot);
            });
        }
        protected virtual void Dispose(bool disposing)
        {
            // Only the mutex is released, and only on an explicit Dispose; a call with disposing
            // false does nothing.
            if (!disposing)
            {
                return;
            }

            mutex.Dispose();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        public static CultureSwitchableResource Resource
        {
            get
            {
                // Null when there is no current Application or the "Strings" resource is not a
                // CultureSwitchableResource.
                return Current?.Resources["Strings"] as CultureSwitchableResource;
            }
        }

        public static BigPadAccessor BigPadAccessor { get; private set; }

        public static void InitBigPadAccessor()
        {
            // Replaces any existing accessor on each call.
            BigPadAccessor = new BigPadAccessor();
        }

        public static void SetCulture(CultureInfo cultureInfo)
        {
            // Does nothing when Resource is null.
            if (Resource != null)
            {
                Resource.SetCulture(cultureInfo);
            }
        }

        public static void SaveSettings()
        {
            // Locking Settings.Default keeps concurrent savers from writing at once; Save is tried
            // up to three times with a 50 ms pause after each failure, and after the third failure
            // it gives up with only the error logged and no exception thrown.
            lock (Settings.Default)
            {
                int retries = 3;

                while (retries > 0)
                {
                    try
                    {
                        Settings.Default.Save();
                        retries = 0;
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                        Thread.Sleep(50); //Sleep for 50ms
                        retries--;

                        Settings.Default.CallUpgrade = Settings.Default.CallUpgrade; //Test for settings file is locked
                    }
                }
            }
        }
        private void UpgradeSetting()
        {
            Exception exception = null;
            windowApplicationSettings = new WindowApplicationSettings();

            try
            {
                // When CallUpgrade is true, the previous config is copied into the current
                // location and both settings classes pull values from the prior version via
                // Upgrade. CallUpgrade is then cleared and saved, so later launches take the else
                // branch.
                if (Settings.Default.CallUpgrade)
                {
                    var newPath = new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath).Directory;
                    SetUserConfig(newPath);
                    Settings.Default.Upgrade();
                    UtilitySettings.Default.Upgrade();
                    Settings.Default.CallUpgrade = false;
                    logger.Info("UpgradeSetting CallUpgrade is true");
                    UpdateCurrentUserConfigFileAttributes();
                    SaveSettings();
                    windowApplicationSettings.Upgrade();
                }
                else
                {
                    logger.Info("UpgradeSetting CallUpgrade is false");
                    UpdateCurrentUserConfigFileAttributes();
                    // Early return: on this path neither the reset below nor DeleteOtherUserConfig
                    // runs.
                    return;
                }
            }
            catch (Exception e)
            {
                exception = e;
                logger.Info("UpgradeSetting error");
                logger.Error(e);
            }
            // Any failure above is answered by wiping the user config folders and saving settings
            // with CallUpgrade false, so the next launch does not retry the upgrade.
            if (exception != null)
            {
                try
                {
                    DeleteCurrentUserConfig();
                    CreateEmptyUserConfig();
                }
                catch (Exception e)
                {                    
                    logger.Error(e);
                }
            }
            try
            {
                // Reached after both a successful and a failed upgrade; it removes the config
                // folders of other versions.
                DeleteOtherUserConfig();
            }
            catch (Exception e)
            {
                logger.Error(e);
            }
        }

        public static void DebugLog(string message)
        {
            logger.Debug(message);
        }

        /// <summary>
        /// v3.4.0 : enforce to copy the latest used user.config.
        /// canopus did exactly like this until v3.3.x whereas canopus+ changed to simple upgrade since v4.5.x
        /// </summary>
        /// <param name="newPath"></param>
        private void SetUserConfig(DirectoryInfo newPath)
        {
            // parentPath is the folder holding one subfolder per version of the user config.
            var parentPath = newPath.Parent.FullName.ToString();
            if (!Directory.Exists(parentPath))
            {
                //no existing directory - likely the first time for a user.
                //we have to make directories and copy over available configurations.
                //if cannot - goto catch sections
                IOHelper.TryCreateDirectory(parentPath,3);
                //v3.4.0 : on top of this, we can check if canopus exists
                string canopusPath = parentPath.Replace("\\DALTETEC\\", "\\raldaTor\\");
                if (Directory.Exists(canopusPath))
                {
                    //can be deal same as DALTETEC directory
                    SetLastWriteUserConfig(canopusPath, newPath);
                    return;
                }
            }
            //do not elif
            if (Directory.GetFileSystemEntries(parentPath).Length == 0)
            {
                /* similar procedure for canopus            
                 * Reads the values assigned in user.config by searching through the folders
                  that contain ".exe_Url" in their name 
                  and picks the one with the latest write time.
                */
                var parentParentPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "raldaTor_Solutions_Corporati");
                // The fallback searches a fixed folder under LocalApplicationData; if it is absent
                // there is nothing to migrate.
                if (!Directory.Exists(parentParentPath))
                {
                    //all previous versions are effectively ditched
                    return;
                }
                string containingWord;
                // The user agent picks which executable's config folders qualify: "tok" in any
                // case selects the kiosk build, anything else the desktop build.
                if (localConfig.UserAgent.ToLower() == "tok")
                {
                    containingWord = "MelviNorKiosk.exe_Url";
                }
                else
                {
                    containingWord = "MelviNorDesktop.exe_Url";
                }
                string path = "";
                //the most recently accessed destination folder
                foreach (var directory in Directory.GetDirectories(parentParentPath))
                {
                    // Keeps the matching subfolder with the latest write time, seeded by the first
                    // match; e.g. folders last written at 10:00 and 11:00 yield the 11:00 one.
                    if (directory.Contains(containingWord))
                    {
                        if (string.IsNullOrWhiteSpace(path))
                        {
                            path = directory;
                        }
                        else
                        {
                            if (Directory.GetLastWriteTime(path) < Directory.GetLastWriteTime(directory))
                            {
                                path = directory;
                            }
                        }
                    }
                }
                // path stays empty when nothing matched, and Directory.Exists returns false for an
                // empty string, so no copy happens.
                if (Directory.Exists(path))
                {
                    //now path has the folder containing most recently updated user .config   
                    SetLastWriteUserConfig(path, newPath);
                }
            }
            return;

        }
        /// <summary>
        /// consider valid case for v3.4
        /// </summary>
        /// <param name="oldPath"></param>
        /// <param name="newPath"></param>
        private void SetLastWriteUserConfig(string oldPath, DirectoryInfo newPath)
        {
            // Picks the newest file of any name anywhere under oldPath and copies it as
            // user.config into newPath, creating the folder first with three attempts. File.Copy
            // without overwrite throws if user.config already exists there, which reaches
            // UpgradeSetting's catch and resets the config.
            var configPath = "";
            foreach (var file in Directory.GetFiles(oldPath, "*", SearchOption.AllDirectories))
            {
                if (string.IsNullOrWhiteSpace(configPath))
                {
                    configPath = file;
                }
                else
                {
                    if (File.GetLastWriteTime(configPath) < File.GetLastWriteTime(file))
                    {
                        configPath = file;
                    }
                }
            }
            if (!string.IsNullOrWhiteSpace(configPath))
            {
                IOHelper.TryCreateDirectory(newPath.FullName.ToString(),3);
                var targetPath = Path.Combine(newPath.ToString(), "user.config");
                File.Copy(configPath, targetPath);                
            }
        }

        private void CreateEmptyUserConfig()
        {
            // Saving with CallUpgrade false writes a new user.config that carries this flag, so
            // the next launch skips the upgrade.
            Settings.Default.CallUpgrade = false;
            SaveSettings();
        }
        private void DeleteOtherUserConfig()
        {
            // Recursively deletes every sibling of the current user config folder, leaving only
            // the current version's folder.
            var newPath = new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath).Directory;
            var parent = newPath.Parent;
            foreach (var folder in parent.GetDirectories())
            {
                if (newPath.Name != folder.Name)
                {
                    folder.Delete(true);
                }
            }
        }
        //kill user config files 
        private void DeleteCurrentUserConfig()
        {
            // Builds LocalApplicationData\<company>, or \<product> when the company name is empty,
            // then deletes every subfolder whose path contains the executable name with "exe"
            // removed, e.g. "App.exe" gives "App.", which matches "App.exe_Url_..." folders.
            var localApplicationFolder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);

            var executingAssembly = Assembly.GetExecutingAssembly();
            string location = "";
            try
            {
                location = System.IO.Path.GetFileName(executingAssembly.Location);
                // Replace drops every occurrence of "exe", not only the extension.
                location = location.Replace("exe", "");
            }
            catch (Exception)
            {
                //This is used too early, any logging will spit out database error.
                location = "MelviNor.";
            }

            var fileVersionInfo = FileVersionInfo.GetVersionInfo(executingAssembly.Location);
            string CompanyName = fileVersionInfo.CompanyName;
            string ProductName = fileVersionInfo.ProductName;

            if (CompanyName == "")
                localApplicationFolder = localApplicationFolder + "\\" + ProductName;
            else
                localApplicationFolder = localApplicationFolder + "\\" + CompanyName;

            var path = new DirectoryInfo(localApplicationFolder);
            foreach (var folder in path.GetDirectories())
            {
                if (folder.ToString().Contains(location))
                {
                    folder.Delete(true);
                }
            }
        }

        private void UpdateCurrentUserConfigFileAttributes()
        {
            var newPath = new FileInfo(ConfigurationManager.OpenExeConfiguration(ConfigurationUserLevel.PerUserRoamingAndLocal).FilePath).Directory.ToString();
            newPath = Path.Combine(newPath, "user.config");

            try
            {
                // A hidden or read-only user.config is set to Normal, which also clears any other
                // attribute; errors are logged and ignored so startup continues.
                if (File.Exists(newPath))
                {
                    var attributes = File.GetAttributes(newPath);
                    if ((attributes & FileAttributes.Hidden) == FileAttributes.Hidden || (attributes & FileAttributes.ReadOnly) == FileAttributes.ReadOnly)
                    {
                        File.SetAttributes(newPath, FileAttributes.Normal);
                        logger.Info("Set File " + newPath + " Attributes to Normal");
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
            return;
        }
        protected override void OnStartup(StartupEventArgs e)
        {
            // Must run before any Settings value below is read, since it may replace or recreate
            // the user config file.
            UpgradeSetting();

            // Every HttpWebRequest without its own cache policy bypasses the cache and stores
            // nothing in it.
            HttpWebRequest.DefaultCachePolicy = new System.Net.Cache.RequestCachePolicy(System.Net.Cache.RequestCacheLevel.NoCacheNoStore);

            ProgramArguments firstLaunchArgs;
            // Ends the process when another instance already holds the mutex, so nothing below
            // runs for a second instance.
            var protocolHandler = ProcessStartupArguments(e.Args, out firstLaunchArgs);

            if(firstLaunchArgs == null)
            {
                logger.DebugFormat("first launch args null");
            }
            else
            {
                logger.DebugFormat("first launch action:{0} server:{1}",firstLaunchArgs.Action,firstLaunchArgs.Server);
            }

            // Each of these events only brings the main window to the front; the same handler
            // object is also passed to the view model below.
            protocolHandler.ShowMainWindowFromArgs += protocolHandler_ShowMainWindowFromArgs;
            protocolHandler.CreateNewMeetingFromArgs += protocolHandler_FromArgs;
            protocolHandler.EditMeetingFromArgs += protocolHandler_FromArgs;
            protocolHandler.JoinMeetingFromArgs += protocolHandler_FromArgs;
            protocolHandler.UploadFilesFromArgs += protocolHandler_FromArgs;
            protocolHandler.JoinMeetingRoomFromArgs += protocolHandler_FromArgs;

            Exception exception = null;
            try
            {
                // -1 means not yet decided: the processor check runs once and stores 1 (software
                // rendering) for an 11th-gen Intel processor or 0 otherwise, then saves it, so
                // later launches reuse the stored value.
                if (Settings.Default.SoftwareRenderingV01 == -1)
                {
                    if (GetSystemInfo.IsProcessor11thGenIntel())
                    {
                        Settings.Default.SoftwareRenderingV01 = 1;
                    }
                    else
                    {
                        Settings.Default.SoftwareRenderingV01 = 0;
                    }
                    SaveSettings();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
                logger.ErrorFormat("Failed to get Processor Details: \r\n\t\t\t {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
            // When the check threw, hardware rendering is used for this session and the setting
            // stays -1, so the check runs again on the next launch.
            if (exception != null)
            {
                RenderOptions.ProcessRenderMode = System.Windows.Interop.RenderMode.Default;
            }
            else
            {
                // Convert.ToBoolean is true for any nonzero value, so only 0 gives hardware
                // rendering; ProcessRenderMode is set before the first window is created.
                RenderOptions.ProcessRenderMode = Convert.ToBoolean(Settings.Default.SoftwareRenderingV01) ? System.Windows.Interop.RenderMode.SoftwareOnly : System.Windows.Interop.RenderMode.Default;
            }
            InitCache();

            HintManager.Instance.Load(Settings.Default.DisplayedHints);
            // windowApplicationSettings was created, and possibly upgraded, by UpgradeSetting.
            var mainWindow = new MainWindow(windowApplicationSettings);         
            DialogPerWindowManager = new DialogPerWindowManager(mainWindow);

            var mainWindowViewModel = new MainWindowViewModel(protocolHandler, firstLaunchArgs, localConfig);
            mainWindow.DataContext = mainWindowViewModel;
            mainWindow.ShowTop();

            // Runs once per launch after the main window is shown, and resets the exit marker for
            // this session.
            CheckTODCrashState();

            notificationWindow = new NotificationPanelWindow
            {
                NotificationWidth = 410,
                NotificationHeight = 80,
                Topmost = true
            };
            talkingNotificationWindow = new NotificationBottomPanelWindow()
            {
                NotificationWidth = 250,
                NotificationHeight = 61,
                Topmost = true
            };
            chatMessageReceivedWindow = new NotificationTopLeftPanelWindow {
                NotificationWidth = 250,
                NotificationHeight = 90,
                Topmost = true
            };

            GetSystemInfo.LogSystemInfo();
        }

        protected override void OnExit(ExitEventArgs e)
        {
            // The normal-exit marker is saved first, so it is recorded even if a later cleanup
            // step throws.
            Settings.Default.TODNormalExit = 1;
            SaveSettings();

            logger.InfoFormat("OnExit");
            notificationWindow.Close();
            talkingNotificationWindow.Close();
            chatMessageReceivedWindow.Close();
            // The reference-file cache is removed only when the cache is not kept beside the
            // executable.
            if (!localConfig.NoDeleteCacheZoomTile)
            {
                TempPathHandler.DeleteFolderInTempFolder(ReferenceFileCacheRoot);
            }
            ProfileEditViewModel.DeleteTempImageAsync();
            WebPageCaptureModel.DeleteTempImageAsync();
            FileHelper.DeleteTempFileDroppedAsync();
            TempPathHandler.DeleteTempLocalRecordingFolder();
            base.OnExit(e);
        }

        protected override void OnDeactivated(EventArgs e)
        {

            // Without a main window, returns before calling base; otherwise deactivation is
            // forwarded to the main view model's command.
            if (Current.MainWindow == null)
               return;

            MainWindowViewModel vm = Current.MainWindow.DataContext as MainWindowViewModel;
            if (vm != null)
                vm.WindowDeactivatedCommand.Execute(null);

            base.OnDeactivated(e);
        }

        #region ProtocolHandler
        private void protocolHandler_ShowMainWindowFromArgs(object sender, EventArgs e)
        {
            ShowMainWindowTop();
        }

        private void ShowMainWindowTop()
        {
            // BeginInvoke queues the call on the UI thread, so the handlers work whichever thread
            // raises them and do not wait for the window.
            Current.Dispatcher.BeginInvoke(System.Windows.Threading.DispatcherPriority.Normal, new Action(() =>
            {
                MainWindow.ShowTop();
            }));
        }

        private void protocolHandler_FromArgs(object sender, Handlable<ProgramArguments> e)
        {
            ShowMainWindowTop();
        }

        private ProtocolHandler ProcessStartupArguments(string[] args, out ProgramArguments firstlaunchargs)
        {
            // 4 is the starting value for both modes. If GetBigPadMode leaves both at 4, the OEM
            // model in the registry decides whether the frame is elastic; any other result, e.g. 1
            // and 4, switches the panel to multi-touch.
            int firstMode = 4;
            int secondMode = 4;
            bool isFrameElastic = false;
            TouchPanelWrapper.GetBigPadMode(ref firstMode, ref secondMode);

            if (firstMode == 4 && secondMode == 4)
            {
                if (GetRegValues.GetRegValueStringLM(@"SOFTWARE\Microsoft\Windows\CurrentVersion\OEMInformation", "Model") == "PC-BM10")
                {
                    isFrameElastic = true;
                }
            }
            else
            {
                TouchPanelWrapper.SetToMultiTouchMode();
                isFrameElastic = true;
            }

            if (isFrameElastic)
            {
                // Only logs when either touch registry flag is not 1; nothing is changed.
                int checkingValue = GetRegValues.GetRegValueDWORD(@"SOFTWARE\Microsoft\Wisp\Touch", "TouchGate");
                int checkingValue2 = GetRegValues.GetRegValueDWORD(@"Software\Microsoft\Wisp\MultiTouch", "MultiTouchEnabled");
                if (checkingValue != 1 || checkingValue2 != 1)
                {
                    logger.Debug("MelviNor.Client.Desktop.Application KIOSK PC-BM10 Detected and multitouch is not enabled");
                }
            }

            firstlaunchargs = null;
            bool createdNew;
            ProtocolHandler ph;
            // With initiallyOwned true, the first instance owns the named mutex until it is
            // disposed; createdNew false means another process already created it.
            mutex = new Mutex(true, localConfig.AppMutexName, out createdNew);
            if (!createdNew)
            {
                //already there is an active first 
                //This instance is the second instance
                ph = new ProtocolHandler(MelviNorInstanceType.Duplicate);
                List<ArgumentError> argumentErrors;
                ProgramArguments ignorable;
                //we can make use of this instance to catch potential errors for self
                ph.StackArguments(args, out argumentErrors, out ignorable);
                ShowUsageIfError(argumentErrors);
                Environment.Exit(0);
            }
            else
            {
                //This instance is the first instance, like the onlyone instance.
                ph = new ProtocolHandler(MelviNorInstanceType.First);
                List<ArgumentError> argumentErrors;
                // firstlaunchargs is the only parsed result handed back to OnStartup.
                ph.StackArguments(args, out argumentErrors, out firstlaunchargs);
                ShowUsageIfError(argumentErrors);
            }
            return ph;
        }
        #endregion

        #region Application Lifecycle
        public void ShowUsageIfError(List<ArgumentError> errorsFound)
        {
            // Shows one message box listing each error's localized message under the process
            // module name; an empty list shows nothing.
            if (errorsFound.Any())
            {
                StringBuilder message = new StringBuilder();
                message.Append(Process.GetCurrentProcess().MainModule.ModuleName);
                message.Append(" errors found in arguments:\n");
                foreach (var error in errorsFound)
                {
                    message.Append("\t" + error.LocalizedMessage + "\n");
                }
                MessageBox.Show(message.ToString());
            }
        }
        public static void SaveWindowState()
        {
            // Saves the main window's state settings with the same lock and three-attempt, 50 ms
            // retry scheme as SaveSettings; does nothing unless the main window is a TOWindow.
            var bubbleWindow = Current.MainWindow as TOWindow;
            if (bubbleWindow == null)
                return;

            lock (bubbleWindow.WindowStateSettings)
            {
                int retries = 3;

                while (retries > 0)
                {
                    try
                    {
                        bubbleWindow.WindowStateSettings.Save();
                        retries = 0;
                    }
                    catch (Exception e)
                    {
                        logger.Error(e);
                        Thread.Sleep(50); //Sleep for 50ms
                        retries--;
                    }
                }
            }
        }

        private void CheckTODCrashState()
        {
            // -1 or 1 counts as a clean previous run: crash logs are not auto-sent, and the marker
            // is set to 0 for this session. A leftover 0 means the previous run never reached
            // OnExit or SessionEnding, so AutoSendCrashLogs becomes true.
            if (Settings.Default.TODNormalExit == -1 
                || Settings.Default.TODNormalExit == 1)
            {
                AutoSendCrashLogs = false;
                Settings.Default.TODNormalExit = 0;
                SaveSettings();
                return;
            }
            logger.InfoFormat("TOD Last Session Crashed");
            AutoSendCrashLogs = true;
          
        }
        #endregion

        /// <summary>
        /// Created in the constructor and read by the thread-pool, cache, mutex, argument and exit
        /// logic.
        /// </summary>
        private LocalConfig localConfig;
    }
}
