using System;
using System.Reflection;
using System.Threading;
using log4net;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps;
using System.Threading.Tasks;
using System.Net;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader
{
    public class Upgrader : IDisposable
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        internal LocationManager locationManager { get; private set; }
        internal VersionUriHandler uriHandler { get; private set; }


        internal bool IsForceUpdateByProtocolVersion { get; private set; }

        public readonly Func<ICredentials, bool, bool, int, ICredentials> proxyPopUpHandler = null;

        /// <summary>
        /// The installed version is given directly, so no version file is read, unlike in the
        /// constructor below.
        /// </summary>
        public Upgrader(Project project, Uri versionFileURL, Version installedVersion, bool isForceUpdateByProtocolVersion, Func<ICredentials, bool, bool, int, ICredentials> proxyCredentials = null, double pollingDelay = DEFAULT_POLLING_DELAY)
        {
            locationManager = new LocationManager(project);
            uriHandler = new VersionUriHandler(project);
            IsForceUpdateByProtocolVersion = isForceUpdateByProtocolVersion;
            proxyPopUpHandler = proxyCredentials;
            Initializer(versionFileURL, installedVersion, pollingDelay);
        }
        

        /// <summary>
        /// Reads the installed version, and the project name used to locate the server file, from a
        /// local or remote version file.
        /// </summary>
        public Upgrader(Project project, Uri versionFileURL, Uri installedVersionFilePath, bool isForceUpdateByProtocolVersion, Func<ICredentials, bool, bool, int, ICredentials> proxyCredentials = null, double pollingDelay = DEFAULT_POLLING_DELAY)
        {
            locationManager = new LocationManager(project);
            uriHandler = new VersionUriHandler(project);
            proxyPopUpHandler = proxyCredentials;
            IsForceUpdateByProtocolVersion = isForceUpdateByProtocolVersion;

            // Turns a folder URI into the project's version file URI, so callers can pass either
            // form.
            uriHandler.CompleteUri(ref installedVersionFilePath);


            // This fallback is kept when reading the installed file throws a WebException or
            // ArgumentException; an empty or malformed [Version] Current value gives an
            // ArgumentException. Any other exception, such as a missing Globalization section,
            // propagates out of the constructor.
            Version extractedversion = new Version("0.0.0.0");
            string projectName = null;
            try
            {
                VersionFile installedinfo = VersionExtractor.TextFileUriToVersionFileObject(
                    installedVersionFilePath
                    , true
                    , locationManager);

                extractedversion = installedinfo.version;
                projectName = installedinfo.projectName;
            }
            catch (Exception e)
            {
                if (!(e is System.Net.WebException || e is ArgumentException))
                    throw;
            }
            Initializer(new Uri(versionFileURL, projectName), extractedversion , pollingDelay);
        }

        //this initializer completes URI
        private void Initializer(Uri VersionFileURL, Version InstalledVersion, double PollingDelay = DEFAULT_POLLING_DELAY) 
        {
            // Any exception is only logged; the fields after the failing step keep their defaults,
            // so upgradescenario can stay null.
            try
            {
                uriHandler.CompleteUri(ref VersionFileURL);
                //initialize with default step
                CurrentStep = Step.Initialization;
                this.InstalledVersion = InstalledVersion;
                ServerVersionFileUri = VersionFileURL;
                PollingTimerDelay = PollingDelay;
                upgradescenario = new UpgradeScenario(this);
            }
            catch (Exception exception)
            {
                logger.Error(exception);
            }
        }


        private async Task FetchVersionAsync()
        {
            // Task.Run moves the download and parsing onto the thread pool; failures are logged
            // and leave ServerVersion as it was.
            await Task.Run(async () => 
            {
                try
                {
                    logger.DebugFormat("SynchFetchVersion_ServerVersionFileUri:{0}", ServerVersionFileUri);
                    Version _version = await VersionExtractor.UriToVersion(ServerVersionFileUri);
                    ServerVersion = _version;
                    logger.DebugFormat("SynchFetchVersion_.version:{0}", _version);
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Failed to get new version");
                    logger.ErrorFormat(e.Message);
                    logger.ErrorFormat(e.StackTrace);
                }
            });
        }

        #region EVENT HANDLERS DEFINITIONS DECLARATIONS

        
        public delegate void ErrorReporter(Step currentstep, Exception exception, bool upgradefailure);

        public delegate void DownloadProgressChanged(Step currentstep, long currentbytes, long totalbytes);

        public delegate void VersionDownloadAuthorizationRequest();

        public delegate void DownloadAuthorizationRequest(VersionCheckResult changetype);

        public delegate void CloseAllAuthorizationRequest(string msiFilePath);

        public delegate bool JoiningMeetingStatusCheckRequest();


        //REQUEST EVENTS DECLARATIONS
        public event ErrorReporter ErrorEvent;
        /// <summary>
        /// The event is invoked without a null check, so it throws NullReferenceException when
        /// nothing is attached; IsErrorReporterAttached reports that case. The same holds for every
        /// Trigger method below.
        /// </summary>
        internal void TriggerErrorReporterFromWorker(Exception exception, bool upgradefailure)
        {
            ErrorEvent(
                CurrentStep
                , exception
                , upgradefailure );
        }
        internal bool IsErrorReporterAttached { get { return ErrorEvent != null; } }

        public event VersionDownloadAuthorizationRequest VersionDownloadRequest;
        internal void TriggerVersionDownloadRequestFromWorker()
        {
            VersionDownloadRequest();
        }
        internal bool IsVersionDownloadRequestAttached { get { return VersionDownloadRequest != null; } }

        public event DownloadProgressChanged DownloadProgress;

        internal void TriggerDownloadProgressFromWorker(long currentbytes, long totalbytes)
        {
            DownloadProgress(CurrentStep, currentbytes, totalbytes);
        }

        internal bool IsDownloadProgressAttached { get { return DownloadProgress != null; } }

        public event DownloadAuthorizationRequest DownloadRequest;
        internal void TriggerDownloadRequestFromWorker()
        {
            // Passes the current comparison result, so the host receives Unknown until
            // ServerVersion has been set, unless the force flag is on.
            DownloadRequest(versionObjectsComparison());
        }
        internal bool IsDownloadRequestAttached { get { return DownloadRequest != null; } }

        public event CloseAllAuthorizationRequest CloseAllRequest;
        internal void TriggerCloseAllRequestFromWorker(string msiFilePath)
        {
            CloseAllRequest(msiFilePath);
        }
        internal bool IsCloseAllRequestAttached { get { return CloseAllRequest != null; } }

        public event JoiningMeetingStatusCheckRequest JoiningMeetingCheckRequest;
        internal bool IsJoiningMeetingCheckRequestAttached { get { return JoiningMeetingCheckRequest != null; } }
        internal bool TriggerJoiningMeetingCheckRequestFromWorker()
        {
            return JoiningMeetingCheckRequest();
        }

        //HANDLER TASK DECLARATIONS
        internal EventHandler GrantVersionDownloadTaskCompleted;
        /// <summary>
        /// These, like the field above, are plain delegate fields rather than events, and the Grant
        /// methods below fire them.
        /// </summary>
        internal EventHandler GrantDownloadTaskCompleted;
        internal EventHandler GrantLauncherTaskCompleted;

        #endregion EVENT HANDLERS DEFINITIONS DECLARATIONS


        #region PUBLIC METHODS

        public bool Start()
        {
            return upgradescenario.Start();
        }

        public void Stop()
        {
            upgradescenario.Stop();
        }

        public void DownloadCancel()
        {
            upgradescenario.DownloadCancel();
        }

        /// <summary>
        /// The scenario is only queued on the thread pool; the server version is fetched before
        /// the comparison is returned.
        /// </summary>
        public VersionCheckResult GetServerVersionStatus() {

            RunUpgradeScenario();
            // Running the fetch through Task.Run and blocking on it keeps its continuations off
            // the caller's synchronization context, which avoids the deadlock of blocking a UI
            // thread on async work.
            Task.Run(() => FetchVersionAsync()).GetAwaiter().GetResult();
            return versionObjectsComparison();

        }

        public async Task<VersionCheckResult> GetServerVersionStatusAsync()
        {

            await FetchVersionAsync();
            return versionObjectsComparison();

        }

        public void RunUpgradeScenario ()
        {
            // Fire-and-forget: exceptions thrown by Run on the pool thread are not caught here.
            ThreadPool.QueueUserWorkItem(o =>
            {
                upgradescenario.Run(true);
            });
        }

        private VersionCheckResult versionObjectsComparison ()
        {
            if (IsForceUpdateByProtocolVersion)
                return VersionCheckResult.Force_Upgrade;
            
            if (ServerVersion == null)
                return VersionCheckResult.Unknown;
            
            if (this.ServerVersion > this.InstalledVersion)
                return VersionCheckResult.Optional_Upgrade;
 
            if (this.ServerVersion < this.InstalledVersion)
                return VersionCheckResult.DownwardUpgrader;

            return VersionCheckResult.UPTODATE;
        }

        /// <summary>
        /// Disposing only stops the scenario.
        /// </summary>
        public void Dispose()
        {
            this.Stop();
        }


        public void GrantVersionDownloadAuthorization()
        {
            // There is no null check, so this throws when nothing is subscribed;
            // GrantLauncherAuthorization is the only Grant method that checks.
            GrantVersionDownloadTaskCompleted(this, new EventArgs());
        }


        public void GrantDownloadAuthorization ()
        {
            GrantDownloadTaskCompleted(this, new EventArgs());
        }


        public void GrantLauncherAuthorization()
        {
            if (GrantLauncherTaskCompleted != null)
                GrantLauncherTaskCompleted(this, new EventArgs());
        }

        #endregion PUBLIC METHODS


        #region INNER ATTRIBUTES 

        /// <summary>
        /// The value 3,600,000 is the polling delay used when a constructor is given none.
        /// </summary>
        const double DEFAULT_POLLING_DELAY = 3.6e6;

        public enum VersionCheckResult
        {
            UPTODATE,
            Optional_Upgrade,
            DownwardUpgrader,
            Force_Upgrade,
            NotDownwardUpgrader,
            Unknown
        }

        /// <summary>
        /// Set internally as the scenario moves on; it is reported with each error and progress
        /// event.
        /// </summary>
        public Step CurrentStep { get; 
            internal set; }

        public Version InstalledVersion { get; private set; }

        /// <summary>
        /// Null until a fetch succeeds, which makes the comparison Unknown.
        /// </summary>
        public Version ServerVersion { get; internal set; }

        internal Uri ServerVersionFileUri { get; set; }
       
        internal double PollingTimerDelay { get; private set; }

        


        UpgradeScenario upgradescenario = null;
        
        #endregion INNER ATTRIBUTES 
    }

}
