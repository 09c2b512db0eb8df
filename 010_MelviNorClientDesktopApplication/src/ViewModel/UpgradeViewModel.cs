/*
 * Drives the client's self-update flow. It asks an Upgrader for the server's version status and
 * maps that result to one of the UpdateTypes. Depending on the type, it starts a download at once,
 * asks the user in a dialog, or shows an update notification. The upgrader, the DoUpgrade
 * decision, the notification and its blocking flag are static fields, so every instance of this
 * view model reads and changes the same state. Checks go through GetUpdateVersionAsync, which
 * rebuilds the upgrader without starting it, while UpgraderStart rebuilds it again, wires its
 * events and starts it. The upgrader then calls back through DownloadRequest, CloseAllRequest,
 * ErrorEvent and JoiningMeetingCheckRequest, and a CloseAllRequest that carries an MSI path
 * launches msiexec and exits the process.
 */
using log4net;
using System;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using MelviNor.Client.ProductUpgrader.VersionUpgrader;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps;
using MelviNor.Client.UIFramework;
using System.Windows;
using MelviNor.Client.Desktop.Application.Properties;
using System.Diagnostics;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using System.Windows.Forms;
using MelviNor.Client.Desktop.Application.Model.Repository;
using System.ServiceModel;
using System.Net;
using MelviNor.Client.Utilities;
using System.IO;
using MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Notifications;
using System.Windows.Threading;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// Static fields hold the update state, so it outlives any one instance; instance fields hold
    /// only the services and callbacks given to the constructor, plus allowForceUpdate and the
    /// progress controller.
    /// </summary>
    class UpgradeViewModel : ModelBase
    {
        /// <summary>
        /// Logger for logging messages
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Indicates whether the Upgrader will continue with the upgrade.
        /// </summary>
        private static bool? doUpgrade = null;

        /// <summary>
        /// The Upgrader
        /// </summary>
        private static MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader upgrader = null;

        /// <summary>
        /// Static backing field for IsUpdateExist. GetUpdateType sets it for any known version
        /// result that calls for an update, and UpdateNotificationInitialize clears it.
        /// </summary>
        private static bool isUpdateExist = false;

        /// <summary>
        /// Static backing field for IsBlockUpdateNotification. While it is true,
        /// CreateUpdateNotification shows nothing, so at most one update notification is raised
        /// until the flag is cleared.
        /// </summary>
        private static bool isBlockUpdateNotification = false;

        /// <summary>
        /// The one update or no-update notification currently shown. Notification handlers replace
        /// it with their sender, and UpdateNotificationInitialize closes it and sets it to null.
        /// </summary>
        private static UpdateNotificationViewModel updateNotification = null;

        /// <summary>
        /// Format string whose {0} placeholder receives the server name in CreateUpgrader, giving
        /// the HTTPS folder the upgrader reads packages from.
        /// </summary>
        private const string CLIENT_PACKAGE_URL = "https://{0}/Distribution/Windows/";

        /// <summary>
        /// Per-instance copy of the package URL format, used by CreateUpgrader through
        /// string.Format.
        /// </summary>
        private string clientPackageURL = CLIENT_PACKAGE_URL;

        /// <summary>
        /// Indicates whether force update is allowed or not
        /// </summary>
        private bool allowForceUpdate = true;

        /// <summary>
        /// Result of GetUpdateType: Force means download without asking, the two Optional values
        /// mean ask or notify (the second with the downgrade wording), None means no update, and
        /// Unknown means the server status could not be read.
        /// </summary>
        enum UpdateTypes
        {
            Unknown,
            Force,
            Optional,
            Optional_DownVersion,
            None
        }
        /// <summary>
        /// Stores the services and callbacks, then loads the supported protocol range from
        /// settings. Both MinProtocolVersion and MaxProtocolVersion must parse as Version, or the
        /// process ends before the object is usable.
        /// </summary>
        public UpgradeViewModel(IAPIService apiService, Func<ICredentials, bool, bool, int, ICredentials> getProxyCredentials,
            bool IsAutoUpgrade, MelviNor.Client.Desktop.Application.Model.Repository.Repository repository, Func<Task<bool?>> canContinueUpdate)
        {
            GetProxyCredentials = getProxyCredentials;
            this.apiService = apiService;

            this.IsAutoUpgrade = IsAutoUpgrade;

            Repository = repository;
            // These placeholders are overwritten by the TryParse out parameters below; a failed
            // parse leaves the field null, but the process then exits anyway.
            installedMinProtocolVersion = new Version();
            installedMaxProtocolVersion = new Version();
            if (!Version.TryParse(Settings.Default.MinProtocolVersion, out installedMinProtocolVersion)
                || !Version.TryParse(Settings.Default.MaxProtocolVersion, out installedMaxProtocolVersion))
            {
                // show an error message that the protocol versions haven't been set in the configuration file.
                System.Windows.MessageBox.Show("The config value of MinProtocolVersion or MaxProtocolVersion is invalid in application config!");
                
                // exit the application.
                Settings.Default.TODNormalExit = (int)ExitingTypes.Normal;
                // The exit is recorded as normal and saved before Environment.Exit, because Exit
                // skips any later shutdown code that would otherwise save it.
                App.SaveSettings();
                Environment.Exit(0);
            }

            // CanContinueWithUpdate may be null; UpgraderStart then refuses to start while the
            // user is logged in.
            this.CanContinueWithUpdate = canContinueUpdate;
        }

        /// <summary>
        /// Instance accessor over the static decision shared by all instances: true means the user
        /// or auto mode has chosen to upgrade, false means declined, and null means not yet
        /// decided. GetUpdateType treats true as a forced update and treats false as no update.
        /// </summary>
        public bool? DoUpgrade
        {
            get { return UpgradeViewModel.doUpgrade; }
            set { UpgradeViewModel.doUpgrade = value; }
        }

        /// <summary>
        /// Raised from upgrader_ErrorEvent only when the upgrader reports that the upgrade itself
        /// has failed.
        /// </summary>
        public event EventHandler UpgradeFail;

        /// <summary>
        /// Rebuilds the shared upgrader with event handlers attached and starts it, after an
        /// optional gate. When logged in, the gate must exist, and an explicit false from it
        /// records DoUpgrade = false and stops; a null or true result lets the start go on.
        /// </summary>
        public async Task UpgraderStart()
        {
            if (Repository.ApiService.IsLogin && CanContinueWithUpdate == null)
            {
                App.logger.WarnFormat("Unable to start Update. UpgraderStart.CanContinueWithUpdate is null");
                return;
            }

            if (Repository.ApiService.IsLogin && CanContinueWithUpdate != null)
            {
                var canContinue = await this.CanContinueWithUpdate();

                // Only an explicit false stops the update here; a null answer from the callback is
                // treated like permission to continue.
                if (canContinue.HasValue == true && canContinue.Value == false)
                {
                    DoUpgrade = false;
                    return;
                }
            }

            // The protocol check and the upgrader setup run on a thread-pool thread. The returned
            // task completes after upgrader.Start() has been called, not after the update
            // finishes.
            await Task.Run(async () =>
            {
                // Disposing first ensures that SetUpgrader, which creates an upgrader only when
                // none exists, builds a fresh one with the current server name and force flag.
                DisposeUpgrader();

                bool isForceUpdateByProtocolVersion = await IsNeedForceUpdateByProtocolVersion();
                SetUpgrader(this.apiService.ServerName, isForceUpdateByProtocolVersion);
            });
        }

        /// <summary>
        /// UpgradeViewModel 인스턴스가 사용중인 리소스 해제
        /// </summary>
        public void DisposeUpgrader()
        {
            try
            {
                // The reference is set to null after disposal so that SetUpgrader and
                // GetUpdateVersionAsync build a new upgrader instead of reusing a disposed one.
                if (UpgradeViewModel.upgrader != null)
                {
                    UpgradeViewModel.upgrader.Dispose();
                    UpgradeViewModel.upgrader = null;
                }
            }
            catch (Exception ex)
            {
                // Disposal errors are only logged, so callers can always go on to create a new
                // upgrader.
                UpgradeViewModel.logger.WarnFormat("DisposeUpgrader:{0}", ex);
            }
        }

        /// <summary>
        /// Disposes the shared upgrader together with this view model. If the upgrader's Dispose
        /// throws, base.OnDispose is not reached and the error is only logged.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                if (UpgradeViewModel.upgrader != null)
                    UpgradeViewModel.upgrader.Dispose();
                base.OnDispose();
            }
            catch (Exception ex)
            {
                UpgradeViewModel.logger.WarnFormat("OnDispose:{0}", ex);
            }
        }

        /// <summary>
        /// Creates the upgrader if none exists, subscribes this instance's handlers, and starts it.
        /// Handlers are attached on every call, so calling this twice on the same upgrader would
        /// deliver each event twice; UpgraderStart avoids that by disposing the old upgrader first.
        /// </summary>
        private void SetUpgrader(string serverName, bool isForceUpdateByProtocolVersion)
        {
            try
            {
                logger.Debug("SettingUpgrader");

                if (UpgradeViewModel.upgrader == null)
                    UpgradeViewModel.upgrader = CreateUpgrader(serverName, isForceUpdateByProtocolVersion);

                UpgradeViewModel.upgrader.ErrorEvent += new MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.ErrorReporter(this.upgrader_ErrorEvent);
                UpgradeViewModel.upgrader.DownloadRequest += new MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.DownloadAuthorizationRequest(this.upgrader_DownloadRequest);
                UpgradeViewModel.upgrader.CloseAllRequest += new MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.CloseAllAuthorizationRequest(this.upgrader_CloseAllRequest);
                UpgradeViewModel.upgrader.JoiningMeetingCheckRequest += upgrader_JoiningMeetingCheckRequest;

                // Start must come after the subscriptions so that no DownloadRequest or
                // CloseAllRequest is raised before a handler is attached.
                UpgradeViewModel.upgrader.Start();
            }
            catch (Exception ex)
            {
                UpgradeViewModel.logger.Error(ex);
            }
        }

        /// <summary>
        /// Logs every error the upgrader reports. Only an error flagged as an upgrade failure
        /// raises UpgradeFail and posts the failure dialog to the UI thread.
        /// </summary>
        private void upgrader_ErrorEvent(Step currentstep, Exception exception, bool upgradefailure)
        {
            logger.ErrorFormat("{0} {1}", currentstep, exception.ToString());

            if (upgradefailure == true)
            {
                EventHandlerHelper.RaiseEvent(UpgradeFail, this);

                System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(async () =>
                {
                    await UpgradeFailure();
                }));
            }
        }

        /// <summary>
        /// Shows the error dialog only when an upgrade had been chosen, then resets DoUpgrade to
        /// null so the next check treats optional updates as undecided again.
        /// </summary>
        private async Task UpgradeFailure()
        {
            if (DoUpgrade == true)
            {
                await DialogManager.ShowMessageAsync(Strings.Update_Error_Title, Strings.Update_Error);

                DoUpgrade = null;
            }
        }

        /// <summary>
        /// Opens the cancellable download dialog and forwards the upgrader's progress to it.
        /// Because this method is async void, its caller resumes at the first await, and the
        /// progress handler is attached only after the dialog has opened.
        /// </summary>
        private async void DownloadProgressOpen()
        {
            try
            {
                var controller = await DialogManager.ShowProgressAsync(Strings.InstallerDownloadingTitle, Strings.InstallerDownloadingMessage, true,
                    new Action(() =>
                    {
                        // Cancelling stops the download of whichever upgrader is current when the
                        // user presses cancel, not necessarily the one that started the download.
                        if (UpgradeViewModel.upgrader != null)
                        {
                            UpgradeViewModel.upgrader.DownloadCancel();
                        }
                    }));

                this.progressController = controller;

                UpgradeViewModel.upgrader.DownloadProgress += new MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.DownloadProgressChanged(
                    (Step s, long p, long tb) =>
                    {
                        try
                        {
                            // A zero total is skipped to avoid dividing by zero. For example, 512
                            // of 2048 bytes sets the progress to 0.25.
                            if (tb != 0)
                                progressController.SetProgress((double)p / tb);
                        }
                        catch (Exception ex)
                        {
                            logger.Warn(ex);
                        }
                    });
            }
            catch (Exception ex)
            {
                UpgradeViewModel.logger.WarnFormat("DownloadProgressOpen:{0}", ex);
            }
        }

        /// <summary>
        /// Set by DownloadProgressOpen and read by DownloadProgressClose; it stays null if the
        /// dialog never opened.
        /// </summary>
        private ProgressDialogController progressController;

        /// <summary>
        /// Closes the download dialog if one was opened. This is async void, so
        /// upgrader_CloseAllRequest does not wait for the dialog to close.
        /// </summary>
        private async void DownloadProgressClose()
        {
            if (progressController != null)
                await progressController.CloseAsync();
        }


        /// <summary>
        /// Asks yes or no, with the server version appended to the question, and records the answer
        /// in DoUpgrade. If the dialog throws, the method returns false and leaves DoUpgrade
        /// unchanged.
        /// </summary>
        private async Task<bool> AskUpgradeAsync(bool isDowngrade = false)
        {
            try
            {
                // Setting the block flag also closes any visible notification through the property
                // setter, and it keeps a new notification from appearing while the dialog is open.
                IsBlockUpdateNotification = true;
                CloseUpdateNotification();

                MetroDialogSettings settings = new MetroDialogSettings();
                settings.AffirmativeButtonText = Strings.YES;
                settings.NegativeButtonText = Strings.NO;

                string message = isDowngrade ? Strings.AskUpdateMessage_Downgrade : Strings.AskUpdateMessage;
                message += string.Format("({0})", upgrader.ServerVersion);
                MessageDialogResult result = await DialogManager.ShowMessageAsync(Strings.AskUpdateTitle, message, MessageDialogStyle.AffirmativeAndNegative, settings);

                if (MessageDialogResult.Affirmative == result)
                {
                    DoUpgrade = true;

                    return true;
                }
                else
                {
                    DoUpgrade = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                UpgradeViewModel.logger.WarnFormat("AskUpgradeAsync:{0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Used only for a forced update found by the check button. The choice is Upgrade or Close,
        /// and a false result makes the caller close the application. Unlike AskUpgradeAsync, it
        /// does not set the notification block.
        /// </summary>
        private async Task<bool> AskUpgradeOrCloseAsync()
        {
            try
            {
                CloseUpdateNotification();

                MetroDialogSettings settings = new MetroDialogSettings();
                settings.AffirmativeButtonText = Strings.DialogButtonUpgrade;
                settings.NegativeButtonText = Strings.DialogButtonClose;

                string message = Strings.AskUpdateMessage;
                message += string.Format("({0})", upgrader.ServerVersion);

                MessageDialogResult result = await DialogManager.ShowMessageAsync(Strings.AskUpdateTitle, message, MessageDialogStyle.AffirmativeAndNegative, settings);

                if (MessageDialogResult.Affirmative == result)
                {
                    DoUpgrade = true;

                    return true;
                }
                else
                {
                    DoUpgrade = false;
                    return false;
                }
            }
            catch (Exception ex)
            {
                UpgradeViewModel.logger.WarnFormat("AskUpgradeOrCloseAsync:{0}", ex);
                return false;
            }
        }

        /// <summary>
        /// Opens the progress dialog and then lets the waiting upgrader download.
        /// GrantDownloadAuthorization needs a current upgrader; when there is none, the resulting
        /// exception is only logged.
        /// </summary>
        private void StartDownloadUpgrader()
        {
            try
            {
                DownloadProgressOpen();
                UpgradeViewModel.upgrader.GrantDownloadAuthorization();
            }
            catch (Exception ex)
            {
                logger.Warn(ex);
            }

        }

        /// <summary>
        /// Called by the started upgrader when it is ready to download, and run on the UI thread.
        /// GetUpdateType can also set DoUpgrade and IsUpdateExist here. A forced result downloads
        /// at once unless the check button has turned allowForceUpdate off, optional results show a
        /// notification whose Update button grants this pending download, and None and Unknown do
        /// nothing.
        /// </summary>
        private void upgrader_DownloadRequest(MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult changetype)
        {
            logger.Debug("upgrader_DownloadRequest");

            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {
                UpdateTypes type = GetUpdateType(changetype);
                if (type == UpdateTypes.Force && allowForceUpdate)
                {
                    StartDownloadUpgrader();
                }
                else if (type == UpdateTypes.Optional)
                {
                    this.CreateUpdateNotification(false);
                }
                else if (type == UpdateTypes.Optional_DownVersion)
                {
                    this.CreateUpdateNotification(false, true);
                }
            }));
        }

        /// <summary>
        /// Ends the application for an update. With no path it just saves state and exits, which is
        /// how the user's Close choice for a forced update ends the app. With a path it starts
        /// msiexec on the package and then exits.
        /// </summary>
        private void upgrader_CloseAllRequest(string msiFilePath = null)
        {
            this.DownloadProgressClose();

            logger.Debug("upgrader_CloseAllRequest");

            System.Windows.Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() =>
            {

                // A path that does not exist stops the whole request, so the application keeps
                // running and no settings are saved.
                if (string.IsNullOrEmpty(msiFilePath) == false && File.Exists(msiFilePath) == false)
                {
                    logger.WarnFormat("Unable to continue update. No MSI File was found at: {0}",msiFilePath);
                    return;
                }

                Settings.Default.TODNormalExit = (int)ExitingTypes.Normal;
                App.SaveSettings();

                // Save the window state which will be loaded next time we launch TOD.
                App.SaveWindowState();

                if (string.IsNullOrEmpty(msiFilePath))
                {
                    logger.WarnFormat("Force Update. Close TOD because user select cancel in the update dialog message");
                    Environment.Exit(0);
                    return;
                }
                // Start the installer
                string installerLogPath = Path.Combine(Directory.GetParent(Assembly.GetExecutingAssembly().Location).ToString(), "Logs", string.Format("InstallerUpdateLog_{0}.txt", DateTime.Now.ToString("yyyyMMddHHmmss")));
                try
                {
                    // /REINSTALLMODE [v c d a u s m]
                    // Specifies the action that the installer takes based on what it detects on the machine. If omitted, the installer executes actions from v duplicate file, replacing existing files if they have a newer version.
                    // a forces all to be reinstalled regardless of their versions.
                    // m forces all registry keys it creates to overwrite existing keys.
                    // REINSTALLMODE="amus"
                    ProcessStartInfo psi = new ProcessStartInfo("msiexec.exe");
                    psi.UseShellExecute = true;
                    psi.WorkingDirectory = Path.GetDirectoryName(msiFilePath);
                    // /i installs the package with REINSTALLMODE=amus, /qb shows basic installer
                    // UI, and /l*v writes a verbose log to the path built above. The path
                    // arguments are quoted so that paths with spaces still work.
                    psi.Arguments = "/i \"" + msiFilePath + "\" REINSTALLMODE=amus /qb /l*v \"" + installerLogPath + "\"";

                    Process.Start(psi);


                    // Exit the application
                    Task.Run(new Action(() =>
                    {
                        // The exit is requested from a thread-pool thread only after Process.Start
                        // has returned, so the installer is already running when this process
                        // ends.
                        Environment.Exit(0);
                    }));
                }
                catch (Exception ex)
                {
                    // If msiexec cannot be started, the error is logged and the application keeps
                    // running, although its state was already saved as a normal exit.
                    logger.ErrorFormat("Failed to run Installer Update: {0} \r\n -->{1} \r\n -->{2}", ex.Message, ex.StackTrace, ex.InnerException);
                }
            }));
        }

        /// <summary>
        /// Tells the upgrader whether the repository reports that a meeting is being joined; it
        /// returns Repository.IsJoiningMeeting.
        /// </summary>
        private bool upgrader_JoiningMeetingCheckRequest()
        {
            logger.Debug("upgrader_InMeetingCheckRequest");

            if (Repository.IsJoiningMeeting)
                return true;

            return false;
        }

        /// <summary>
        /// Builds a new, unstarted upgrader that compares the folder holding the executable with
        /// the server's package folder. Auto-upgrade mode selects the TOD_Auto project, and the
        /// protocol-based force flag is passed through to the upgrader.
        /// </summary>
        private MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader CreateUpgrader(string serverName, bool isForceUpdateByProtocolVersion)
        {
            string localDir = Directory.GetParent(System.Windows.Forms.Application.ExecutablePath).FullName;

            string clientPackageURL = string.Format(this.clientPackageURL, serverName);

            return new
            MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader(
                IsAutoUpgrade ? MelviNor.Client.ProductUpgrader.VersionUpgrader.Project.TOD_Auto : MelviNor.Client.ProductUpgrader.VersionUpgrader.Project.TOD,
                new Uri(clientPackageURL),
                new Uri(localDir), isForceUpdateByProtocolVersion,
                GetProxyCredentials, 3600000);
        }

        /// <summary>
        /// Raises PropertyChanged on every set, even when the value is unchanged, so bindings are
        /// refreshed; the value itself is static and shared.
        /// </summary>
        public bool IsUpdateExist
        {
            get { return isUpdateExist; }
            set
            {
                isUpdateExist = value;
                OnPropertyChanged("IsUpdateExist");
            }
        }

        /// <summary>
        /// Automatic check. Optional results go to a dialog or to a notification whose Update
        /// button runs UpgraderStart, and forced results start the upgrader directly. The check
        /// itself leaves an unstarted upgrader in the static field.
        /// </summary>
        public async Task CheckUpgrade(string serverName, bool isUsingDialog = false)
        {
            UpdateTypes type = await GetUpdateTypeFromServerNameAsync(serverName);
            switch (type)
            {
                case UpdateTypes.Optional:
                    if (isUsingDialog)
                    {
                        if (await AskUpgradeAsync())
                            UpdateExecute();
                    }
                    else
                        this.CreateUpdateNotification(true);
                    break;
                case UpdateTypes.Optional_DownVersion:
                    if (isUsingDialog)
                    {
                        if (await AskUpgradeAsync(true))
                            UpdateExecute();
                    }
                    else
                        this.CreateUpdateNotification(true, true);
                    break;
                case UpdateTypes.Force:
                    await UpgraderStart();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Check triggered by the user. A forced result starts the upgrader with automatic download
        /// switched off, asks Upgrade or Close, and then either grants the download or exits. A
        /// None result shows a no-update notice.
        /// </summary>
        public async Task UpgradeCheckButton(string serverName)
        {
            UpdateTypes type = UpdateTypes.Unknown;

            Exception error = null;

            try
            {
                // GetUpdateVersionAsync handles WebException itself and returns Unknown, so that
                // case normally ends in the default branch below rather than in the error dialog.
                type = await GetUpdateTypeFromServerNameAsync(serverName);
            }
            catch (WebException ex)
            {
                error = ex;
            }

            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.UpgradeCheckButtonText, error);
                return;
            }

            switch (type)
            {
                case UpdateTypes.Optional:
                case UpdateTypes.Optional_DownVersion:
                    this.CreateUpdateNotification(true, type.Equals(UpdateTypes.Optional_DownVersion));
                    break;
                case UpdateTypes.Force:
                    App.logger.InfoFormat("UpgradeVM: UpgradeCheckButton call UpgraderStart");
                    // With the flag off, the DownloadRequest that the started upgrader raises does
                    // not download on its own, so the user's answer below decides.
                    allowForceUpdate = false; // when upgrader is started, viewmodel will be disposed. allowForceUpdate flag will be initialized as default value after upgrader is started.
                    await this.UpgraderStart();
                    if (await AskUpgradeOrCloseAsync())
                    {
                        allowForceUpdate = true;
                        this.StartDownloadUpgrader();
                    }
                    else
                        upgrader_CloseAllRequest();
                    break;
                case UpdateTypes.None:
                    this.DonotExistUpdateNotification();
                    break;
                default:
                    App.logger.InfoFormat(String.Format("UpgradeVM: UpgradeCheckButton UpdateTypes: {0}", type));
                    break;
            }

        }

        /// <summary>
        /// Upgrade triggered by the user once an update is known. It starts the upgrader first and
        /// then rechecks the type; a forced result runs UpgraderStart again through UpdateExecute,
        /// and an optional result asks first.
        /// </summary>
        public async Task UpgradeButtonAsync(string serverName)
        {
            UpdateTypes type = UpdateTypes.Unknown;

            Exception error = null;

            try
            {
                await UpgraderStart();
                type = await GetUpdateTypeFromServerNameAsync(serverName);
            }
            catch (WebException ex)
            {
                error = ex;
            }
            
            if (error != null)
            {
                await TOErrorDialog.ShowError(Strings.UpgradeCheckButtonText, error);
                return;
            }

            switch (type)
            {
                case UpdateTypes.Force:
                    UpdateExecute();
                    break;
                case UpdateTypes.Optional:
                case UpdateTypes.Optional_DownVersion:
                    {
                        if (await AskUpgradeAsync(type.Equals(UpdateTypes.Optional_DownVersion)))
                            UpdateExecute();
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Static flag behind CreateUpdateNotification. Setting it to true also closes any
        /// notification currently shown.
        /// </summary>
        public bool IsBlockUpdateNotification
        {
            get { return UpgradeViewModel.isBlockUpdateNotification; }
            set
            {
                UpgradeViewModel.isBlockUpdateNotification = value;

                if (UpgradeViewModel.isBlockUpdateNotification == true && UpgradeViewModel.updateNotification != null)
                {
                    this.CloseUpdateNotification();
                }
            }
        }

        /// <summary>
        /// Create a notification about new update
        /// </summary>
        /// <param name="upgraderStart">Select the method whether calling upgraderStart when user selects update</param>
        /// <param name="isDowngrade">is this update downgrading?</param>
        private void CreateUpdateNotification(bool upgraderStart = false, bool isDowngrade = false)
        {
            try
            {
                // The user's "later" choice is stored as this server version string, so no
                // notification appears again until the server offers a different version.
                if (Settings.Default.NonNoticeServerVersion == upgrader.ServerVersion.ToString())
                    return;

                if (this.IsBlockUpdateNotification)
                    return;

                // Blocking before the notification is shown means later calls return early; the
                // flag is cleared only by UpdateNotificationInitialize or by another setter call.
                this.IsBlockUpdateNotification = true;

                string message = isDowngrade ? Strings.AskUpdateMessage_Downgrade : Strings.ExistUpdate;
                message += string.Format("({0})", upgrader.ServerVersion);

                updateNotification = new UpdateNotificationViewModel(message, IsUpdateExist);
                // Without upgraderStart, the upgrader is already waiting for authorization, so
                // Update only has to grant the download. With it, Update runs UpgraderStart, and
                // because DoUpgrade is true by then, the result is treated as forced.
                if (!upgraderStart)
                {
                    updateNotification.UpdateInvokeEvent += notification_UpdateInvokeEvent;
                }
                else
                {
                    updateNotification.UpdateInvokeEvent += notification_UpdateStartInvokeEvent;
                }

                updateNotification.LaterInvokeEvent += notification_LaterInvokeEvent;

                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // The static notification may have been cleared by
                    // UpdateNotificationInitialize between this call and the dispatcher running
                    // the posted action.
                    if(updateNotification == null)
                    {
                        return;
                    }

                    MeetingNotificationWindow notiWindow = new MeetingNotificationWindow(updateNotification);

                    (System.Windows.Application.Current as App).notificationWindow.AddNotification(notiWindow);
                }));
            }
            catch (Exception ex)
            {
                logger.WarnFormat("CreateUpdateNotification:{0}", ex);
            }
        }

        /// <summary>
        /// Update chosen on a notification raised by DownloadRequest. It records the decision and
        /// grants the pending download directly.
        /// </summary>
        private void notification_UpdateInvokeEvent(object sender, EventArgs e)
        {
            updateNotification = sender as UpdateNotificationViewModel;
            DoUpgrade = true;
            StartDownloadUpgrader();
        }

        /// <summary>
        /// Later chosen. It records DoUpgrade = false, which makes GetUpdateType return None for
        /// optional results, and saves the server version so CreateUpdateNotification stays silent
        /// for that version.
        /// </summary>
        private void notification_LaterInvokeEvent(object sender, EventArgs e)
        {
            try
            {
                updateNotification = sender as UpdateNotificationViewModel;
                DoUpgrade = false;

                Settings.Default.NonNoticeServerVersion = upgrader.ServerVersion.ToString();

                App.SaveSettings();
            }
            catch (Exception ex)
            {
                logger.WarnFormat("notification_LaterInvokeEvent:{0}", ex);
            }
        }

        #region Test Upgrade
        /// <summary>
        /// Update chosen on a notification raised by a check. It sets DoUpgrade to true before
        /// UpgraderStart so that GetUpdateType maps the upgrader's result to Force and the download
        /// starts without asking.
        /// </summary>
        private void notification_UpdateStartInvokeEvent(object sender, EventArgs e)
        {
            updateNotification = sender as UpdateNotificationViewModel;
            DoUpgrade = true;

            App.SaveSettings();

            UpdateExecute();
        }

        /// <summary>
        /// async void, so callers do not wait for the upgrader to start, and any exception from
        /// UpgraderStart is not returned to them.
        /// </summary>
        private async void UpdateExecute()
        {
            CloseUpdateNotification();

            await UpgraderStart();
        }
        #endregion

        /// <summary>
        /// Create a notification about no update
        /// </summary>
        private void DonotExistUpdateNotification()
        {
            // The no-update notice replaces any existing notification. It ignores the block flag
            // and does not set it.
            CloseUpdateNotification();

            updateNotification = new UpdateNotificationViewModel(Strings.DoNotExistUpdate, IsUpdateExist);

            updateNotification.OkInvokeEvent += notification_OkButtonInvokeEvent;

            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                MeetingNotificationWindow notiWindow = new MeetingNotificationWindow(updateNotification);

                (System.Windows.Application.Current as App).notificationWindow.AddNotification(notiWindow);
            }));
        }

        /// <summary>
        /// OK only stores the sender as the current notification; no update state changes.
        /// </summary>
        private void notification_OkButtonInvokeEvent(object sender, EventArgs e)
        {
            updateNotification = sender as UpdateNotificationViewModel;
        }

        /// <summary>
        /// Clears any earlier decision so optional results are offered again. It then runs the
        /// check flow when no update is known yet, or the upgrade flow when one is.
        /// </summary>
        public async void SelectUpdateNotification()
        {
            DoUpgrade = null;
            if (!IsUpdateExist)
                await UpgradeCheckButton(apiService.ServerName);
            else
            {
                await this.UpgradeButtonAsync(apiService.ServerName);
            }
        }

        /// <summary>
        /// Resets the shared notification state unless an upgrade is already pending; with
        /// DoUpgrade true, everything is kept so the pending upgrade goes on.
        /// </summary>
        public void UpdateNotificationInitialize()
        {
            if (DoUpgrade != null && DoUpgrade == true)
            {
                App.logger.InfoFormat("UpgradeVM UpdateNotificationInitialize: There is a pending update request.");
            }
            else
            {
                DoUpgrade = null;

                IsBlockUpdateNotification = false;

                IsUpdateExist = false;

                if (updateNotification != null)
                {
                    updateNotification.Close();
                    updateNotification = null;
                }
            }
        }

        /// <summary>
        /// Closes the notification but keeps the reference, so later handlers and the dispatcher
        /// action can still see it.
        /// </summary>
        public void CloseUpdateNotification()
        {
            if (updateNotification != null)
            {
                updateNotification.Close();
            }
        }

        /// <summary>
        /// Rebuilds the shared upgrader without handlers and without starting it, then asks it for
        /// the server status. A WebException is logged and yields Unknown; other exceptions reach
        /// the caller.
        /// </summary>
        private async Task<MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult> GetUpdateVersionAsync(string serverName)
        {
            MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult version = MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.Unknown;

            try
            {
                bool isNeedForceUpdateByProtocolVersion = await IsNeedForceUpdateByProtocolVersion();

                // Do the setup of the upgrader here right before we use it.
                DisposeUpgrader();
                UpgradeViewModel.upgrader = CreateUpgrader(serverName, isNeedForceUpdateByProtocolVersion);
                version = await UpgradeViewModel.upgrader.GetServerVersionStatusAsync();
            }
            catch (System.Net.WebException ex)
            {
                UpgradeViewModel.logger.Error(ex);
            }

            return version;
        }

        /// <summary>
        /// Maps an upgrader result and the current DoUpgrade to an UpdateTypes value. It sets
        /// IsUpdateExist, and sometimes DoUpgrade, as a side effect. Examples: Force_Upgrade gives
        /// Force; Optional_Upgrade with DoUpgrade null gives Optional, or Force in auto mode; the
        /// same result with DoUpgrade false gives None.
        /// </summary>
        private UpdateTypes GetUpdateType(MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult version)
        {
            if (version == MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.Unknown)
            {
                return UpdateTypes.Unknown;
            }

            // A prior yes (DoUpgrade true) turns any known result into Force, which is how a
            // confirmed optional update downloads without asking again.
            if (version == MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.Force_Upgrade
                || DoUpgrade == true)
            {
                IsUpdateExist = true;
                DoUpgrade = true;
                return UpdateTypes.Force;
            }

            // Both NotDownwardUpgrader and DownwardUpgrader map to Optional_DownVersion, which
            // shows the downgrade wording.
            if ((version == MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.NotDownwardUpgrader
                || version == MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.DownwardUpgrader) && (DoUpgrade == null))
            {
                IsUpdateExist = true;
                if (IsAutoUpgrade == true)
                {
                    DoUpgrade = true;
                    return UpdateTypes.Force;
                }
                else
                    return UpdateTypes.Optional_DownVersion;
            }

            if (version == MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult.Optional_Upgrade && (DoUpgrade == null))
            {
                IsUpdateExist = true;
                if (IsAutoUpgrade == true)
                {
                    DoUpgrade = true;
                    return UpdateTypes.Force;
                }
                else
                    return UpdateTypes.Optional;
            }

            return UpdateTypes.None;
        }

        /// <summary>
        /// Combines the server check with the mapping, so each call recreates the shared upgrader
        /// and may change DoUpgrade and IsUpdateExist.
        /// </summary>
        private async Task<UpdateTypes> GetUpdateTypeFromServerNameAsync(string serverName)
        {
            MelviNor.Client.ProductUpgrader.VersionUpgrader.Upgrader.VersionCheckResult version =
                await GetUpdateVersionAsync(serverName);

            return GetUpdateType(version);
        }

        /// <summary>
        /// Returns true only when the server's protocol version lies outside the installed min to
        /// max range. A missing response, an error response or a version that cannot be parsed all
        /// give false.
        /// </summary>
        private async Task<bool> IsNeedForceUpdateByProtocolVersion()
        {
            bool isNeedForceUpdate = false;

            if (Repository.VerifyServerResponse == null)
                return isNeedForceUpdate;

            if (Repository.VerifyServerResponse.HasError)
            {
                // Awaiting BeginInvoke waits only until the async lambda reaches its first await,
                // so this method returns false without waiting for the user to close the error
                // dialog.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await TOErrorDialog.ShowError("MelviNor", Repository.VerifyServerResponse.Exception);
                }));

                return isNeedForceUpdate;
            }

            // parse the ProtocolVersion
            Version serverProtocolVersion = null;
            if (!Version.TryParse(Repository.VerifyServerResponse.Result.ProtocolVersion, out serverProtocolVersion))
            {
                logger.Error("Invalid protocol version from server ProtocolVersion = " + Repository.VerifyServerResponse.Result.ProtocolVersion);
                return isNeedForceUpdate;
            }

            // version out of range, need to upgrade the client
            isNeedForceUpdate = (serverProtocolVersion < installedMinProtocolVersion || serverProtocolVersion > installedMaxProtocolVersion);

            return isNeedForceUpdate;
        }

        /// <summary>
        /// Proxy credential callback handed unchanged to each upgrader that CreateUpgrader builds.
        /// </summary>
        private Func<ICredentials, bool, bool, int, ICredentials> GetProxyCredentials;

        /// <summary>
        /// Gate awaited by UpgraderStart when logged in; an explicit false cancels the start.
        /// </summary>
        private Func<Task<bool?>> CanContinueWithUpdate;

        /// <summary>
        /// Source of the server name for SelectUpdateNotification and UpgraderStart.
        /// </summary>
        private IAPIService apiService;

        /// <summary>
        /// The oldest supported protocol version by this installed client.
        /// Retrieved from the app.config
        /// </summary>
        private Version installedMinProtocolVersion;

        /// <summary>
        /// The max supported protocol version by this installed client.
        /// Retrieved from the app.config
        /// </summary>
        private Version installedMaxProtocolVersion;

        /// <summary>
        /// Auto mode picks the TOD_Auto project and makes GetUpdateType return Force instead of an
        /// optional type.
        /// </summary>
        private bool IsAutoUpgrade = false;

        /// <summary>
        /// Provides the login state, the server verification response used for the protocol check,
        /// and the meeting-joining flag.
        /// </summary>
        private MelviNor.Client.Desktop.Application.Model.Repository.Repository Repository;
    }
}
