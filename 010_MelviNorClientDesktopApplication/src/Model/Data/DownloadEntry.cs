using System;
using System.IO;
using System.Net;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// One download to a local file, listed with its progress (0 to 100) until the user clears
    /// it. DownloadCompletedNotification is raised once, when the file has been written.
    /// </summary>
    public class DownloadEntry : ModelBase
    {
        private string destination;
        private string tempFileName;
        private string thumbnailUrl;
        private bool isReferenceFile;
        private DownloadStatusType downloadStatus = DownloadStatusType.NotStarted;
        private double progress;
        private string errorMessage;
        private Action cancelDownload;

        public DownloadEntry(string destination)
        {
            this.destination = destination;
        }

        public event EventHandler DownloadCompletedNotification;

        public string Destination
        {
            get => destination;
            protected set
            {
                // FileName is derived from Destination and TempFileName, so a change to either
                // raises it too.
                if (SetProperty(ref destination, value, "Destination"))
                {
                    OnPropertyChanged("FileName");
                }
            }
        }

        /// <summary>
        /// With no destination, the name the server gave stands in.
        /// </summary>
        public string FileName => string.IsNullOrEmpty(Destination) ? TempFileName : Path.GetFileName(Destination);

        /// <summary>
        /// The name shown until the server names the file.
        /// </summary>
        public string TempFileName
        {
            get => tempFileName;
            set
            {
                if (SetProperty(ref tempFileName, value, "TempFileName"))
                {
                    OnPropertyChanged("FileName");
                }
            }
        }

        public string ThumbnailUrl
        {
            get => thumbnailUrl;
            set => SetProperty(ref thumbnailUrl, value, "ThumbnailUrl");
        }

        public bool IsReferenceFile
        {
            get => isReferenceFile;
            set => SetProperty(ref isReferenceFile, value, "IsReferenceFile");
        }

        public DownloadStatusType DownloadStatus
        {
            get => downloadStatus;
            protected set
            {
                // HasError and IsDone are derived from the status and are raised with it.
                if (SetProperty(ref downloadStatus, value, "DownloadStatus"))
                {
                    OnPropertyChanged("HasError");
                    OnPropertyChanged("IsDone");
                }
            }
        }

        public double Progress
        {
            get => progress;
            protected set => SetProperty(ref progress, value, "Progress");
        }

        public string ErrorMessage
        {
            get => errorMessage;
            protected set => SetProperty(ref errorMessage, value, "ErrorMessage");
        }

        public virtual bool HasError => DownloadStatus == DownloadStatusType.Error;

        public virtual bool IsDone => DownloadStatus == DownloadStatusType.DownloadCompleted
                                      || DownloadStatus == DownloadStatusType.DownloadCanceled
                                      || DownloadStatus == DownloadStatusType.Error;

        public void Download(IAPIService apiService, Uri uri)
        {
            DownloadStatus = DownloadStatusType.Downloading;
            // The returned action aborts the transfer, and Cancel invokes it.
            cancelDownload = apiService.DownloadFile(OnDownloaded, uri, Destination, OnProgressChanged);
        }

        /// <summary>
        /// Writes the log of a chat into the destination; the server names the file.
        /// </summary>
        public void DownloadChatFile(IAPIService apiService, string chatId)
        {
            DownloadStatus = DownloadStatusType.Downloading;
            // The last callback fills TempFileName once the server names the file.
            cancelDownload = apiService.DownloadChatFile(OnDownloaded, chatId, Destination, OnProgressChanged,
                name => TempFileName = name);
        }

        public virtual void Cancel()
        {
            // A completed, cancelled or failed entry keeps its status, so a late Cancel can't turn
            // an error or a finished file into "cancelled".
            if (IsDone)
            {
                return;
            }
            // This is null if no download was started, and the entry is still marked cancelled.
            cancelDownload?.Invoke();
            DownloadStatus = DownloadStatusType.DownloadCanceled;
        }

        private void OnProgressChanged(object sender, DownloadProgressChangedEventArgs e)
        {
            // ProgressPercentage runs from 0 to 100.
            Progress = e.ProgressPercentage;
        }

        private void OnDownloaded(AsyncResult<bool> result)
        {
            // Cancellation is checked before errors, so an aborted transfer is shown as cancelled,
            // not failed.
            if (result.Cancelled)
            {
                DownloadStatus = DownloadStatusType.DownloadCanceled;
                return;
            }
            if (result.HasError)
            {
                Fail(result.DisplayErrorMessage);
                return;
            }
            // This is set to 100 on success, whatever the last progress report said.
            Progress = 100;
            DownloadStatus = DownloadStatusType.DownloadCompleted;
            // Raised only on this success path, never for a cancelled or failed download.
            EventHandlerHelper.RaiseEvent(DownloadCompletedNotification, this);
        }

        protected void Fail(string message)
        {
            ErrorMessage = message;
            DownloadStatus = DownloadStatusType.Error;
        }
    }
}
