using System;
using System.ComponentModel;
using System.Net;
using System.Net.NetworkInformation;
using System.IO;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.IO.Compression;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.ScenarioSteps;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Connections;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.VersionObject;
using MelviNor.Client.ProductUpgrader.VersionUpgrader.Threading;
using System.Linq.Expressions;

namespace MelviNor.Client.ProductUpgrader.VersionUpgrader.LauncherPayload
{
    /// <summary>
    /// Implements magic functions required by the launcher upgrade process, namely,
    /// the ones related to downloading the updated files.
    /// </summary>
    internal class LauncherDependencies
    {
        private readonly Upgrader facade; // For error/status/authorize reporting
        /// <summary>
        /// This value only grows as files complete, and nothing here resets it, so one instance
        /// covers one download run.
        /// </summary>
        private long cumulativeBytes; // The number of bytes downloaded before current file
        private long totalBytes; // The number of bytes in total for all files an version
        private baseObjectSpecs currentlyDownloadedOject; // Log and other files that are downloaded.
        private WebClient webclient;
        private bool cancelled;
        internal EventHandler DownloadTaskCompleted; // Trigger handler as cancellation request on upper layer
        /// <summary>
        /// DownloadFile returns this value after the wait. The completion handler sets it before it
        /// raises DownloadTaskCompleted.
        /// </summary>
        private bool downloadFileCompleted = true; // Used to sanitize structure with new coming git information

        internal LauncherDependencies(Upgrader facade)
        {
            this.facade = facade;
        }

        /// <summary>
        /// Aborts the file downloading process.
        /// </summary>
        internal void InterruptAll()
        {
            // The flag is set before CancelAsync so that DownloadFile refuses further files even
            // when no download is running.
            cancelled = true;
            webclient?.CancelAsync();
        }

        /// <summary>
        /// Iterate file list at config file of remote version
        /// and puts files in current working directory
        /// </summary>
        /// <param name="version">
        /// Object grouping target version to download from remote version file
        /// </param>
        internal bool DownloadAndStore(VersionFile version)
        {
            Uri targetLocation = new Uri(facade.locationManager.localUserRootPathUpgrader(true));

            // Progress is measured against the remote total. Example: for files of 300 and 700
            // bytes, with 200 bytes of the second received, progress reports 500 of 1000.
            totalBytes = version.remoteTotalSize;
            foreach (baseObjectSpecs current in version.dependencies)
            {
                // The run stops at the first failed file and later files are not tried. An empty
                // dependency list returns true.
                if (!DownloadFile(current))
                    return false;
            }
            return true;
        }

        /// <summary>
        /// This function accomplishes downloading target file in a HTTP get
        /// request using WebClient API.
        /// </summary>
        /// <param name="currentlyDownloadedOject">
        /// FileSpecs variable containing attr of the file that is going to be downloaded.
        /// </param>
        private bool DownloadFile(baseObjectSpecs currentlyDownloadedOject)
        {
            if (this.cancelled == true)
                return false;

            // The handlers write sizes into this field, so it must be set before the download
            // starts.
            this.currentlyDownloadedOject = currentlyDownloadedOject;
            Uri targetLocation = currentlyDownloadedOject.absoluteRemoteLocation;

            // Async download the file with appropriate handler being registered to construct process
            this.webclient = ProxyHandler.webclient(targetLocation);
            this.webclient.DownloadProgressChanged += new DownloadProgressChangedEventHandler(webclient_DownloadProgressChanged);
            this.webclient.DownloadFileCompleted += new AsyncCompletedEventHandler(webclient_DownloadFileCompleted);

            // Trigger handler is passed what is to do afterwards; the download starts once it is
            // subscribed, as a small file can complete before a later subscription.
            DownloadLocker.WaitForCompletion(ref this.DownloadTaskCompleted,
                () => this.webclient.DownloadFileAsync(targetLocation, currentlyDownloadedOject.absoluteLocalLocation.LocalPath));
            // This value is only meaningful after the wait above ends.
            return this.downloadFileCompleted;
        }

        /// <summary>
        /// Captures download progress and tells it up the line
        /// until it reaches the GUI component of the Upgrader (maybe;
        /// in any case, tells the facade to call its _clients' trigger)
        /// </summary>
        private void webclient_DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // Cancellation is requested again on each progress event, in case the cancel flag was
            // set while a download was running.
            if (this.webclient != null && this.cancelled)
                this.webclient.CancelAsync();

            try
            {
                long
                    newBytesReceived = e.BytesReceived;

                // Update actual package size correctly while downloading
                this.currentlyDownloadedOject.remoteDownloadedByteSize = newBytesReceived;

                // Inform the progress up the line
                StatusReporter.ReturnStatus(this.facade, Step.DownloadFilesListedInConfigFile,
                    cumulativeBytes + newBytesReceived, totalBytes);
            }
            catch
            {
                // Job cancellation when an error occurred while processing this job.
                this.DownloadTaskCompleted?.Invoke(new Object(), new EventArgs());

                // DownloadTaskCompleted is raised first so that nothing waiting on it stays
                // blocked, and the exception is then rethrown.
                throw;
            }
        }

        /// <summary>
        /// Handles the situation after we've downloaded a file.
        /// </summary>
        private void webclient_DownloadFileCompleted(object sender, AsyncCompletedEventArgs e)
        {
            // Every path ends in the finally, so DownloadTaskCompleted is raised once per
            // completion, even if reading the file length throws. The length actually written
            // replaces the reported size and is added to cumulativeBytes.
            try
            {
                // Process completion handling successfully if cancel request comes.
                if (e.Cancelled)
                {
                    // A cancelled download and a failed one both give false. The error itself is
                    // not passed on.
                    this.downloadFileCompleted = false;
                    return;
                }

                // Process completion handling failingly if error occurs in download processing
                if(e.Error != null)
                {
                    this.downloadFileCompleted = false;
                    return;
                }
                
                // Process completion handling successfully if current file download is complete
                long
                    downloadCompleteFileSize = new FileInfo(currentlyDownloadedOject.absoluteLocalLocation.LocalPath).Length;

                // Fixate actual size from written file because of dynamic git commit changes
                this.currentlyDownloadedOject.remoteDownloadedByteSize = downloadCompleteFileSize;

                // Update cumulative progress to reflect appropriate percentage for consecutive files
                this.cumulativeBytes += downloadCompleteFileSize; 

                this.downloadFileCompleted = true;
            }
            finally
            {
                // Job completion that will unlock the trigger we have registered previously 
                // (thus allowing us to continue execution on facade thread)
                this.DownloadTaskCompleted?.Invoke(new Object(), new EventArgs());
            }

            // We won't bother sending a done signal to the lower level
            // since the lower layers will be dismissed anyway.
        }
    }
}
