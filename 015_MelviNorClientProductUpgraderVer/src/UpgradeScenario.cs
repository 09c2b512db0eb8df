/*
 * Checks a server version file against the installed version and, when they differ or an update is
 * forced, downloads the listed files, copies them to a temporary folder and asks the host to close
 * for the upgrade. Run drives the check as a step loop under a lock, started from a
 * BackgroundWorker by Start, from a polling timer, or synchronously by Stop. Once a download step
 * is reached, Run hands over to the UpgradeRun singleton, which carries out the remaining steps on
 * its own background thread. The facade, worker, downloader and proxy retry count are static, so
 * every instance shares them. Cancellation flows from Stop through the worker's pending flag,
 * which both step loops check before each step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Security.AccessControl;
using System.Threading;
using System.Timers;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.LauncherPayload;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ToolBox;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;
using log4net;
using System.IO;
using MelviNor.Common.Utilities;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader
{
    internal class UpgradeScenario
    {
        private const int TIME_BETWEEN_RETRIES = 1000;

        /// <summary>
        /// The worker is static, so every UpgradeScenario shares one cancellation flag and one busy
        /// state.
        /// </summary>
        private static BackgroundWorker scenarioworker = new BackgroundWorker();
        private static Thread scenarioworkerthread;
        private static object runlock = new object();
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        /// <summary>
        /// Each constructor call overwrites this static facade, and every static step reads it.
        /// </summary>
        private static Upgrader facadeinstance;

        /// <summary>
        /// Counts proxy authentication failures within one Run. Run resets it to zero, and each 407
        /// response seen by CheckForProxyError raises it by one before it is passed to the proxy
        /// pop-up handler.
        /// </summary>
        private static int tryProxyCount = 0;

        private UpgradeRun upgraderun;

        /// <summary>
        /// Holds the active file downloader only while step_DownloadFilesListedInConfigFile is
        /// running, so that Stop and DownloadCancel can interrupt it from another thread.
        /// </summary>
        private static LauncherDependencies downloader;
        private System.Timers.Timer VersionCheckTimer;

        /// <summary>
        /// UpgradeRun reads this before each of its steps, so a CancelAsync from Stop also ends the
        /// download loop.
        /// </summary>
        private bool isCancelled
        {
            get { return scenarioworker.CancellationPending; }
        }

        internal UpgradeScenario(Upgrader facade)
        {
            facadeinstance = facade;
            // Without this, CancelAsync in Stop would throw InvalidOperationException.
            scenarioworker.WorkerSupportsCancellation = true;
        }

        internal bool Start()
        {
            // The value is true when the worker is idle. Start therefore returns true only when it
            // actually launched a new run, and false when a run was already in progress.
            bool currentBackgroundWorkerBusyStatus = !scenarioworker.IsBusy;
            if (currentBackgroundWorkerBusyStatus)
            {
                // Handlers are attached here rather than in the constructor, and
                // scenarioworker_Disposed detaches them again.
                scenarioworker.DoWork += scenarioworker_DoWork;
                scenarioworker.Disposed += scenarioworker_Disposed;
                scenarioworker.RunWorkerAsync();
            }
            return currentBackgroundWorkerBusyStatus;
        }

        internal void Stop()
        {
            scenarioworker.CancelAsync();

            // Interrupt is sent only when the state equals exactly Background plus WaitSleepJoin,
            // that is, when the worker thread is blocked in a wait, sleep or join. DoWork then
            // swallows the resulting ThreadInterruptedException.
            if (scenarioworkerthread != null
                && scenarioworkerthread.ThreadState == (ThreadState.Background | ThreadState.WaitSleepJoin))
            {
                // cut active waits & Joins in worker thread
                scenarioworkerthread.Interrupt();
            }

            if(downloader != null)
            {
                downloader.InterruptAll();
            }
            StopTimer();
            // Run waits on runlock for any run in progress. Because CancellationPending is now
            // set, its first pass reports Finished and then disposes the worker, which cancels any
            // UpgradeRun through scenarioworker_Disposed.
            Run(false);
        }

        /// <summary>
        /// This stops only the file download. The version check, the timer and the worker keep
        /// going, and the interrupted download then goes on to the Retry step.
        /// </summary>
        internal void DownloadCancel()
        {
            if (downloader != null)
            {
                downloader.InterruptAll();
            }
        }

        internal void scenarioworker_Disposed(object sender, EventArgs e)
        {
            // Each cleanup action has its own try so that a failure in one does not skip the
            // others. This matters because Run may call this method twice for one disposal.
            try
            {
                scenarioworker.DoWork -= scenarioworker_DoWork;
            }
            catch { }
            try
            {
                scenarioworker.Disposed -= scenarioworker_Disposed;
            }
            catch { }
            try
            {
                if (upgraderun != null)
                {
                    upgraderun.Cancel();
                }
            }
            catch { }
            // Clearing these lets the next Start record a fresh thread and lets
            // UpgradeRun.Instance decide about a new download run.
            scenarioworkerthread = null;
            upgraderun = null;
        }

        private void scenarioworker_DoWork(object sender, DoWorkEventArgs e)
        {
            // The thread is recorded so that Stop can interrupt it while it is blocked.
            scenarioworkerthread = Thread.CurrentThread;
            // A thread's name can be set only once, so a pooled thread that already carries one
            // keeps it.
            if (scenarioworkerthread.Name == null)
            {
                scenarioworkerthread.Name = "UPGRADER_CHECKER_WORKER_THREAD";
            }

            try
            {
                Run(false);
            }
            catch (ThreadInterruptedException)
            {
                // forced thread's stop, just ignore
            }
        }

        /// <summary>
        /// IsOneRun true performs a single check without re-arming the polling timer. The lock
        /// serializes runs from the worker, the timer callback and Stop.
        /// </summary>
        internal void Run( bool IsOneRun)
        {
            lock (runlock)
            {
                ScenarioSteps.Step currentStep = ScenarioSteps.Step.Initialization;
                VersionFile remoteVersionFile = null;

                // Example: two 407 proxy errors in one run pass counts 1 and then 2 to the proxy
                // handler, and the next run starts again from 1.
                tryProxyCount = 0;
                while (currentStep != ScenarioSteps.Step.Finished)
                {
                    // When cancellation is pending, the step is forced to Finished, so Finished is
                    // the status reported and the switch does nothing before the loop exits.
                    if (scenarioworker.CancellationPending)
                    {
                        currentStep = ScenarioSteps.Step.Finished;
                    }

                    StatusReporter.ReturnStatus(facadeinstance, currentStep, 0, 0);

                    switch (currentStep)
                    {
                        case ScenarioSteps.Step.Initialization:
                            step_IsVersionDownloadAuthorizationCallbackRegistered(ref currentStep);
                            break;

                        case ScenarioSteps.Step.InitiateVersionDownloadRequest:
                            step_InitiateVersionDownloadRequest(ref currentStep);
                            break;

                        case ScenarioSteps.Step.DownloadConfigVersionFile:
                            remoteVersionFile = step_DownloadConfigVersionFile(ref currentStep);
                            break;

                        case ScenarioSteps.Step.IsVersionFileDownloaded:
                            step_IsVersionFileDownloaded(ref currentStep, remoteVersionFile);
                            break;

                        case ScenarioSteps.Step.IsVersionFileReadable:
                            step_IsVersionFileReadable(ref currentStep, remoteVersionFile);
                            break;

                        case ScenarioSteps.Step.AreVersionsDifferent:
                            step_AreVersionsDifferent(ref currentStep, remoteVersionFile);
                            break;

                        case ScenarioSteps.Step.IsDownloadAuthorizationCallbackRegistered:
                            // The rest of the work moves to UpgradeRun's background thread. If a
                            // previous UpgradeRun is still held, Instance may return that one
                            // instead of starting another.
                            upgraderun = UpgradeRun.Instance(
                                this, 
                                currentStep, 
                                remoteVersionFile,
                                facadeinstance.locationManager,
                                IsOneRun);
                            // The outer loop ends at once and releases runlock while the downloads
                            // continue on their own thread. In polling mode the timer is re-armed
                            // for the next check.
                            currentStep = ScenarioSteps.Step.Finished;
                            if (!IsOneRun)
                            {
                                StartTimer();
                            }
                            break;

                        // No step in this loop moves to AreAllFilesDownloaded, so this case is
                        // reached only when Run's step variable already holds that value.
                        case ScenarioSteps.Step.AreAllFilesDownloaded:
                            upgraderun = UpgradeRun.Instance(
                                this,
                                currentStep,
                                remoteVersionFile,
                                facadeinstance.locationManager,
                                IsOneRun);
                            currentStep = ScenarioSteps.Step.Finished;
                            if (!IsOneRun)
                            {
                                StartTimer();
                            }
                            break;

                        case ScenarioSteps.Step.Finished:
                            break;

                        // Retry, Error and UpToDate all end the check. In polling mode the timer
                        // is re-armed, so a failed or up-to-date check is tried again after
                        // PollingTimerDelay.
                        case ScenarioSteps.Step.Retry:
                        case ScenarioSteps.Step.Error:
                        case ScenarioSteps.Step.UpToDate:
                        default:
                            currentStep = ScenarioSteps.Step.Finished;
                            if (!IsOneRun)
                            {
                                StartTimer();
                            }
                            break;
                    }
                }
                // Disposing the worker only on cancellation starts scenarioworker_Disposed, which
                // detaches the handlers and cancels any UpgradeRun. Mono's BackgroundWorker.Dispose
                // raises no Disposed event, so the cleanup is also called here (a second call is idle).
                if (scenarioworker.CancellationPending)
                {
                    scenarioworker.Dispose();
                    scenarioworker_Disposed(scenarioworker, EventArgs.Empty);
                }
            }
        }


        /// <summary>
        /// This chooses whether the host must authorize the version file download first. The step
        /// goes to InitiateVersionDownloadRequest when that request is attached to the facade, and
        /// straight to DownloadConfigVersionFile when it is not.
        /// </summary>
        private static void step_IsVersionDownloadAuthorizationCallbackRegistered(ref ScenarioSteps.Step currentStep)
        {
            if (!facadeinstance.IsVersionDownloadRequestAttached)
            {
                currentStep = ScenarioSteps.Step.DownloadConfigVersionFile;
            }
            else
            {
                currentStep = ScenarioSteps.Step.InitiateVersionDownloadRequest;
            }
        }

        private static void step_InitiateVersionDownloadRequest(ref ScenarioSteps.Step currentStep)
        {
            // The facade's grant field is passed by reference together with the trigger action.
            // This step moves on only after WaitForAuthorization returns.
            WorkerLocker.WaitForAuthorization(
                    ref facadeinstance.GrantVersionDownloadTaskCompleted,
                    new Action(facadeinstance.TriggerVersionDownloadRequestFromWorker)
                );

            currentStep = ScenarioSteps.Step.DownloadConfigVersionFile;
        }

        /// <summary>
        /// This returns null on failure, and in that case currentStep is Error, so the null value
        /// is never passed to a later step.
        /// </summary>
        private static VersionObject.VersionFile step_DownloadConfigVersionFile(ref ScenarioSteps.Step currentStep)
        {
            VersionObject.VersionFile remoteVersionFile = null;
            try
            {
                remoteVersionFile = VersionExtractor.TextFileUriToVersionFileObject(facadeinstance.ServerVersionFileUri, false, facadeinstance.locationManager);
                currentStep = ScenarioSteps.Step.IsVersionFileDownloaded;
            }
            catch (Exception e)
            {
                // A proxy authentication failure also prompts the host for credentials before the
                // error is reported.
                CheckForProxyError(e);
                ErrorReporter.ReturnError(facadeinstance, e, true);
                currentStep = ScenarioSteps.Step.Error;
            }

            return remoteVersionFile;
        }

        private static void step_IsVersionFileDownloaded(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            // The local copy is only checked for presence and then deleted, so it is not left
            // behind. The later steps read only fields of remoteVersionFile.
            if (File.Exists(remoteVersionFile.destination))
            {
                File.Delete(remoteVersionFile.destination);
                currentStep = ScenarioSteps.Step.IsVersionFileReadable;
            }
            else
            {
                ErrorReporter.ReturnError(facadeinstance, new FileNotFoundException(), true);
                currentStep = ScenarioSteps.Step.Error;
            }
        }

        private static void step_IsVersionFileReadable(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            // The file counts as readable only when it parsed without errors and yielded a
            // version.
            if (!remoteVersionFile.hasErrors && remoteVersionFile.version != null)
            {
                currentStep = ScenarioSteps.Step.AreVersionsDifferent;
            }
            else
            {
                ErrorReporter.ReturnError(facadeinstance, new FileLoadException(), true);
                currentStep = ScenarioSteps.Step.Error;
            }
        }

        private static void step_AreVersionsDifferent(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            // The server version is stored on the facade before the comparison, whichever way the
            // comparison turns out.
            facadeinstance.ServerVersion = remoteVersionFile.version;
            // Example: installed 2.1, server 2.1 and no forced update lead to UpToDate. If the
            // server has 2.2, or the protocol version forces an update, the step moves on to the
            // download phase.
            if (!facadeinstance.InstalledVersion.Equals(facadeinstance.ServerVersion)
                || facadeinstance.IsForceUpdateByProtocolVersion
                )
            {
                currentStep = ScenarioSteps.Step.IsDownloadAuthorizationCallbackRegistered;
            }
            else
            {
                currentStep = ScenarioSteps.Step.UpToDate;
            }
        }

        /// <summary>
        /// This mirrors the version-file authorization choice for the main file download:
        /// InitiateDownloadRequest when a download request is attached,
        /// DownloadFilesListedInConfigFile otherwise.
        /// </summary>
        private static void step_IsDownloadAuthorizationCallbackRegistered(ref ScenarioSteps.Step currentStep)
        {
            if (!facadeinstance.IsDownloadRequestAttached)
            {
                currentStep = ScenarioSteps.Step.DownloadFilesListedInConfigFile;
            }
            else
            {
                currentStep = ScenarioSteps.Step.InitiateDownloadRequest;
            }
        }

        private static void step_InitiateDownloadRequest(ref ScenarioSteps.Step currentStep)
        {
            // This uses the auto-cancel locker. UpgradeRun.Cancel raises the same
            // GrantDownloadTaskCompleted field before aborting its thread.
            WorkerLockerAutoCancel.WaitForAuthorization(
                ref facadeinstance.GrantDownloadTaskCompleted,
                new Action(facadeinstance.TriggerDownloadRequestFromWorker)
            );

            currentStep = ScenarioSteps.Step.DownloadFilesListedInConfigFile;
        }

        /// <summary>
        /// A failed download is reported to the facade as fatal and ends the UpgradeRun through the
        /// Error step, which cleans up the upgrader folder.
        /// </summary>
        private static void step_HandleRetries(ref ScenarioSteps.Step currentStep, ref int currentTries)
        {
            ErrorReporter.ReturnError(facadeinstance, new Exception(string.Format("Files download failed")), true);
            currentStep = ScenarioSteps.Step.Error;
        }

        private static void step_DownloadFilesListedInConfigFile(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            // A new downloader is created for each attempt and published in the static field so
            // that Stop and DownloadCancel can interrupt it.
            downloader = new LauncherDependencies(facadeinstance);
            try
            {
                // A false return and an exception both lead to Retry, and an exception is also
                // reported as non-fatal first.
                if (downloader.DownloadAndStore(remoteVersionFile))
                {
                    currentStep = ScenarioSteps.Step.AreAllFilesDownloaded;
                }
                else
                {
                    currentStep = ScenarioSteps.Step.Retry;
                }
            }
            catch (Exception e)
            {
                CheckForProxyError(e);
                ErrorReporter.ReturnError(facadeinstance, e, false);
                currentStep = ScenarioSteps.Step.Retry;
            }
            // The field is cleared on both the success and the failure path, so a later interrupt
            // call does nothing.
            downloader = null;
        }

        private static void step_AreAllFilesDownloaded(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            // AreFilesOk returns the problems found, and an empty sequence means every listed file
            // passed.
            IEnumerable<Exception> errors = FilesInspector.AreFilesOk(remoteVersionFile);

            if (!errors.Any())
            {
                // The upgrader root folder is copied to a temporary location, and the later steps
                // read that location from ConsumingLocation.
                remoteVersionFile.ConsumingLocation = DirectoryXCopier.XCopyToTemp(facadeinstance.locationManager.localUserRootPathUpgrader(false), facadeinstance.locationManager, false);
                currentStep = ScenarioSteps.Step.CheckDirectory;
            }
            else
            {
                // Each problem is reported on its own and checked for a proxy authentication
                // failure before the step moves to Retry.
                foreach (Exception er in errors)
                {
                    CheckForProxyError(er);
                    ErrorReporter.ReturnError(facadeinstance, er, false);
                }
                currentStep = ScenarioSteps.Step.Retry;
            }
        }

        /// <summary>
        /// The staged folder must exist, and the first dependency's local file must be present. Any
        /// exception raised while reading that path is reported and leads to Error.
        /// </summary>
        private static void step_CheckDirectory(ref ScenarioSteps.Step currentStep, VersionObject.VersionFile remoteVersionFile)
        {
            if (Directory.Exists(remoteVersionFile.ConsumingLocation))
            {
                try
                {
                    if (!File.Exists(remoteVersionFile.dependencies[0].absoluteLocalLocation.LocalPath))
                    {
                        ErrorReporter.ReturnError(facadeinstance, new FileLoadException(), true);
                        currentStep = ScenarioSteps.Step.Error;
                    }
                    else
                    {
                        currentStep = ScenarioSteps.Step.AskForClosing;
                    }
                }
                catch (Exception e)
                {
                    ErrorReporter.ReturnError(facadeinstance, e, true);
                    currentStep = ScenarioSteps.Step.Error;
                }
            }
            else
            {
                ErrorReporter.ReturnError(facadeinstance, new DirectoryNotFoundException(), true);
                currentStep = ScenarioSteps.Step.Error;
            }
        }

        /// <summary>
        /// The first dependency's local path is handed to the host's close-all handler. If no
        /// handler is attached, the MissingMethodException goes to UpgradeRun.Run's catch block,
        /// which logs it and resets the run state.
        /// </summary>
        private static void step_AskForClosing(ref ScenarioSteps.Step nextStep, VersionObject.VersionFile remoteVersionFile)
        {
            if (!facadeinstance.IsCloseAllRequestAttached)
            {
                throw new MissingMethodException("CloseAll Event must be attached");
            }

            facadeinstance.TriggerCloseAllRequestFromWorker(remoteVersionFile.dependencies[0].absoluteLocalLocation.LocalPath);
            nextStep = ScenarioSteps.Step.Finished;
        }

        /// <summary>
        /// Holds the single download run and its background thread. Instance either returns the run
        /// already held or replaces it.
        /// </summary>
        private sealed class UpgradeRun
        {
            private bool isTooLateUpgradeAlreadyStarted = false;
            private static object syncRoot = new Object();
            /// <summary>
            /// This starts true and becomes false only in the Error path or the catch block of Run.
            /// Instance can therefore replace a held run only after that run failed.
            /// </summary>
            private bool isDownloading = true;
            /// <summary>
            /// Instance compares a new version file against this to avoid starting a second run for
            /// the same file.
            /// </summary>
            private VersionFile lastHandledFile;

            private UpgradeScenario workerinstance;
            private Thread thread;
            private static volatile UpgradeRun instance;

            /// <summary>
            /// The grant delegate is raised before the abort, passing this run as the sender.
            /// Clearing instance lets the next Instance call build a new run.
            /// </summary>
            internal void Cancel()
            {
                if (thread != null)
                {
                    if (facadeinstance.GrantDownloadTaskCompleted != null)
                    {
                        facadeinstance.GrantDownloadTaskCompleted(this, new EventArgs());
                    }
                    thread.Abort();
                }
                instance = null;
            }


            private UpgradeRun(UpgradeScenario workerinstance, ScenarioSteps.Step entrystep, VersionFile remoteVersionFile, LocationManager locationManager, bool IsOneRun) 
            {
                this.workerinstance = workerinstance;
                ThreadStart threadStart = new ThreadStart(() =>
                    {
                        Run(entrystep, remoteVersionFile, locationManager, IsOneRun);
                    }
                );
                thread = new Thread(threadStart);
                thread.Name = "UPGRADER_DOWNLOADER_WORKER_THREAD";
                // As a background thread it does not keep the process alive after the foreground
                // threads end.
                thread.IsBackground = true;
                // The thread starts inside the constructor, so creating an UpgradeRun immediately
                // begins its steps.
                thread.Start();
            }

            public static UpgradeRun Instance(UpgradeScenario workerinstance, ScenarioSteps.Step entrystep, VersionObject.VersionFile remoteVersionFile, LocationManager locationManager, bool IsOneRun)
            {
                // This is a double-checked lock on the volatile field, so two callers can never
                // create two runs at the same time.
                if (null == instance)
                {
                    lock (syncRoot)
                    {
                        if (null == instance)
                        {
                            instance = new UpgradeRun(workerinstance,entrystep, remoteVersionFile, locationManager, IsOneRun);
                        }
                    }
                }
                // if last attempt to download is "late" compared that last passed  in parameter("late", this last one is completely different from the last  one)
                // and if a pause in the process is detected, a new attempt is to be started, so cancel/dispose previous copy, and restart.
                else
                    lock (syncRoot) { if (!(instance == null || remoteVersionFile.Equals(instance.lastHandledFile) || remoteVersionFile.remoteTotalSize == 0 || instance.isTooLateUpgradeAlreadyStarted || instance.isDownloading)) { instance.Cancel(); instance = null; instance = new UpgradeRun(workerinstance, entrystep, remoteVersionFile, locationManager, IsOneRun); } }
                // Example: a run that failed has isDownloading false. A new file that is
                // different, has a nonzero remoteTotalSize and is not marked too late then cancels
                // that run and starts a new one. Under any other condition the held run is
                // returned unchanged.
                return instance;
            }

            /// <summary>
            /// This forgets the held run without cancelling it, so its thread keeps running.
            /// </summary>
            public static void Clear()
            {
                lock (syncRoot)
                {
                    instance = null;
                }
            }

            private void Run(ScenarioSteps.Step nextStep, VersionFile remoteVersionFile, LocationManager locationManager, bool IsOneRun)
            {
                try
                {
                    // The file is recorded first, so Instance can recognize a repeat request while
                    // this run is still working.
                    lastHandledFile = remoteVersionFile;
                    int currentTries = 0;
                    while (nextStep != ScenarioSteps.Step.Finished)
                    {
                        // This reads the shared worker's cancellation flag, which Stop sets.
                        if (workerinstance.isCancelled)
                        {
                            nextStep = ScenarioSteps.Step.Finished;
                        }

                        StatusReporter.ReturnStatus(facadeinstance, nextStep, 0, 0);

                        switch (nextStep)
                        {
                            case ScenarioSteps.Step.IsDownloadAuthorizationCallbackRegistered:
                                step_IsDownloadAuthorizationCallbackRegistered(ref nextStep);
                                break;

                            case ScenarioSteps.Step.InitiateDownloadRequest:
                                step_InitiateDownloadRequest(ref nextStep);
                                break;

                            case ScenarioSteps.Step.Retry:
                                step_HandleRetries(ref nextStep, ref currentTries);
                                break;

                            case ScenarioSteps.Step.DownloadFilesListedInConfigFile:
                                step_DownloadFilesListedInConfigFile(ref nextStep, remoteVersionFile);
                                break;

                            case ScenarioSteps.Step.AreAllFilesDownloaded:
                                step_AreAllFilesDownloaded(ref nextStep, remoteVersionFile);
                                break;

                            case ScenarioSteps.Step.CheckDirectory:
                                step_CheckDirectory(ref nextStep, remoteVersionFile);
                                break;

                            case ScenarioSteps.Step.AskForClosing:
                                step_AskForClosing(ref nextStep, remoteVersionFile);
                                break;

                            case ScenarioSteps.Step.Finished:
                                break;

                            case ScenarioSteps.Step.Error:
                            default:
                                // Only this path cleans up the upgrader root folder. It also
                                // resets the flags so that Instance may start a fresh run.
                                locationManager.CleanUpRootPathUpgrader();
                                isDownloading = false;
                                isTooLateUpgradeAlreadyStarted = false;
                                lastHandledFile = null;
                                nextStep = ScenarioSteps.Step.Finished;
                                break;
                        }
                    }
                }
                catch (Exception ex)
                {
                    // The exception path resets the same flags as Error but does not clean up the
                    // upgrader root folder.
                    logger.Error("Upgrade Scenario Error");
                    logger.Error(ex.InnerException);
                    logger.Error(ex.Message);
                    logger.Error(ex.StackTrace);
                    isDownloading = false;
                    isTooLateUpgradeAlreadyStarted = false;
                    lastHandledFile = null;
                }
            }

            
        }

        /// <summary>
        /// This acts only when a proxy pop-up handler is attached and the exception is a
        /// WebException whose response has status 407.
        /// </summary>
        private static void CheckForProxyError(Exception currentException)
        {
            if (facadeinstance.proxyPopUpHandler != null)
            {
                var webEx = currentException as WebException;

                if (webEx?.Response != null && ((HttpWebResponse)webEx.Response).StatusCode == HttpStatusCode.ProxyAuthenticationRequired)
                {
                    tryProxyCount++;
                    // The scheme comes from the start of the Proxy-Authenticate header, ignoring
                    // case. Example: the header "NTLM" on the first 407 in a run passes isNtlm
                    // true, isNegotiate false and count 1 to the handler.
                    bool isNegotiate = webEx.Response.Headers["Proxy-Authenticate"].StartsWith("NEGOTIATE", StringComparison.CurrentCultureIgnoreCase);
                    bool isNtlm = webEx.Response.Headers["Proxy-Authenticate"].StartsWith("NTLM", StringComparison.CurrentCultureIgnoreCase);
                    facadeinstance.proxyPopUpHandler?.Invoke(null, isNtlm, isNegotiate, tryProxyCount);
                }
            }
        }

        /// <summary>
        /// The timer is created once and gets its handler once, however often the timer is
        /// restarted.
        /// </summary>
        private void StartTimer()
        {
            if (VersionCheckTimer == null)
            {
                VersionCheckTimer = new System.Timers.Timer();
                VersionCheckTimer.Elapsed += OnTimedEvent;
            }
            // A delay of 0 or 1 leaves the timer disabled, so checks do not repeat. Any larger
            // value is used as the interval in milliseconds.
            if (facadeinstance.PollingTimerDelay > 1)
            {
                VersionCheckTimer.Interval = facadeinstance.PollingTimerDelay;
                VersionCheckTimer.Enabled = true;
            }
        }

        /// <summary>
        /// Exceptions from disabling the timer are swallowed, which keeps Stop from failing at this
        /// point.
        /// </summary>
        private void StopTimer()
        {
            if (VersionCheckTimer != null)
            {
                try
                {
                    VersionCheckTimer.Enabled = false;
                }
                catch { }
            }
        }

        /// <summary>
        /// This runs on a timer thread. When the host reports an active meeting, the timer stays
        /// enabled and the check is retried at the next interval.
        /// </summary>
        private void OnTimedEvent(object source, ElapsedEventArgs e)
        {
            if (!facadeinstance.IsJoiningMeetingCheckRequestAttached)
            {
                throw new MissingMethodException("JoiningMeetingCheck Event must be attached");
            }
            bool isInMeeting = facadeinstance.TriggerJoiningMeetingCheckRequestFromWorker();
            if (isInMeeting)
            {
                return;
            }
            else
            {
                // The timer is disabled before the synchronous Run so that it cannot fire again
                // during the check. At the end of the run, Run re-arms it.
                VersionCheckTimer.Enabled = false;
                Run(false);
            }

        }

    }
}
