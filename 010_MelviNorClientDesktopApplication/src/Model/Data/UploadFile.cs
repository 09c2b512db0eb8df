using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using log4net;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.NetworkFramework;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.Model.Data
{
    /// <summary>
    /// A file on its way to the server: listed at once, uploaded, then converted by the server.
    /// When the conversion has finished, the entry is replaced (<see cref="Replaced"/>) by the
    /// file the server made of it; when it is cancelled, it is deleted from the lists.
    /// </summary>
    internal class UploadFile : FileBase, IReplaceable<FileBase>
    {
        private static readonly ILog logger = LogManager.GetLogger(typeof(UploadFile));

        /// <summary>
        /// How often the server is asked whether the conversion has finished.
        /// </summary>
        private static readonly TimeSpan ConversionPollInterval = TimeSpan.FromSeconds(2);

        private UploadStatus uploadStatus = new UploadStatus();
        private Action cancelUpload;
        private ICommand cancelUploadCommand;

        public UploadFile(Guid currentUserId) : base(currentUserId)
        {
        }

        public event EventHandler<ReplaceEventArgs<FileBase>> Replaced;

        public UploadStatus UploadStatus
        {
            get => uploadStatus;
            set => SetProperty(ref uploadStatus, value, "UploadStatus");
        }

        /// <summary>
        /// Stops the upload (or stops waiting for the conversion) and takes the entry off the lists.
        /// </summary>
        public ICommand CancelUploadCommand => cancelUploadCommand ?? (cancelUploadCommand = new RelayCommand(p =>
        {
            cancelUpload?.Invoke();
            Status = ConversionStatusType.Cancelled;
            RaiseDeleted();
        }));

        /// <summary>
        /// A file the server is still converting: it is watched until the conversion ends.
        /// </summary>
        public static UploadFile FromMeta(RestApiClient.MetaData.FileMeta meta, IAPIService apiService)
        {
            var file = FileMetaReader.Read(new UploadFile(new Guid(apiService.UserID)), meta);
            file.Status = ConversionStatusType.Converting;
            file.WaitForConversion(apiService);
            return file;
        }

        /// <summary>
        /// Lets the user pick files (filter as an open-file dialog takes it) and uploads each.
        /// </summary>
        public static IEnumerable<FileBase> UploadFiles(IRepository repository, string extensionFilter, Func<UploadFile, Task> uploaded = null, bool isReferenceFile = false)
        {
            return PickFiles(extensionFilter).Select(path => Upload(path, repository, uploaded, isReferenceFile)).ToList();
        }

        /// <summary>
        /// Uploads one local file; uploaded is called once the server has it.
        /// </summary>
        public static FileBase Upload(string path, IRepository repository, Func<UploadFile, Task> uploaded = null, bool isReferenceFile = false)
        {
            var apiService = repository.ApiService;
            var file = NewUpload(path, apiService, isReferenceFile);
            file.cancelUpload = apiService.UploadFile(async result =>
            {
                if (!file.Uploaded(result))
                {
                    return;
                }
                file.FileGuid = new Guid(result.Result);
                if (uploaded != null)
                {
                    await uploaded(file);
                }
                file.WaitForConversion(apiService);
            }, path, file.OnUploadProgressChanged, isReferenceFile);
            return file;
        }

        /// <summary>
        /// Lets a guest pick files and uploads each straight into the meeting; callback is called
        /// for each file the server has attached.
        /// </summary>
        public static IEnumerable<FileBase> UploadFilesAndAttachToMeeting(IRepository repository, string meetingId, string extensionFilter, Action<FileBase> callback)
        {
            return UploadFilesAndAttachToMeeting(repository, meetingId, PickFiles(extensionFilter), callback);
        }

        public static IEnumerable<FileBase> UploadFilesAndAttachToMeeting(IRepository repository, string meetingId, List<string> filePaths, Action<FileBase> callback)
        {
            var apiService = repository.ApiService;
            return filePaths.Select(path =>
            {
                var file = NewUpload(path, apiService, false);
                file.cancelUpload = apiService.UploadFileAndAttachToMeeting(
                    result => file.UploadedAndAttached(result, callback, true), meetingId, path, file.OnUploadProgressChanged);
                return (FileBase)file;
            }).ToList();
        }

        /// <summary>
        /// Uploads files into a meeting with a token the meeting gave for them (captures,
        /// recordings). With showUploadError false a failure is only logged.
        /// </summary>
        public static IEnumerable<FileBase> UploadFileAndAttachToMeetingViaSpecialTokens(IRepository repository, string meetingId, string tokenId, List<string> filePaths,
            Action<FileBase> callback, bool isConfidential = false, bool shareEnabled = true, bool showUploadError = true)
        {
            var apiService = repository.ApiService;
            return filePaths.Select(path =>
            {
                var file = NewUpload(path, apiService, false);
                file.IsConfidential = isConfidential;
                file.ShareEnabled = shareEnabled;
                file.cancelUpload = apiService.UploadFileAndAttachToMeetingViaSpecialTokens(
                    result => file.UploadedAndAttached(result, callback, showUploadError), meetingId, path, tokenId, file.OnUploadProgressChanged, isConfidential, shareEnabled);
                return (FileBase)file;
            }).ToList();
        }

        private static UploadFile NewUpload(string path, IAPIService apiService, bool isReferenceFile)
        {
            return new UploadFile(new Guid(apiService.UserID))
            {
                FileGuid = Guid.NewGuid(),
                FileName = Path.GetFileName(path),
                OriginalFilePath = path,
                OwnerId = new Guid(apiService.UserID),
                FileSize = new FileInfo(path).Length,
                FileCategory = isReferenceFile ? FileCategory.ReferenceFile : default(FileCategory),
                Status = ConversionStatusType.Uploading,
                UploadAt = DateTime.Now
            };
        }

        private static List<string> PickFiles(string extensionFilter)
        {
            var dialog = new Microsoft.Win32.OpenFileDialog
            {
                Multiselect = true,
                Filter = string.IsNullOrEmpty(extensionFilter) ? null : extensionFilter.TrimStart('|')
            };
            return dialog.ShowDialog() == true ? dialog.FileNames.ToList() : new List<string>();
        }

        private void OnUploadProgressChanged(object sender, ApiUploadProgressChangedEventArgs e)
        {
            UploadStatus.TotalBytesToSend = e.TotalBytesToSend;
            UploadStatus.BytesSent = e.BytesSent;
        }

        /// <summary>
        /// False, with the entry marked, when the upload was cancelled or failed.
        /// </summary>
        private bool Uploaded(AsyncResult<string> result, bool showError = true)
        {
            if (result.Cancelled || Status == ConversionStatusType.Cancelled)
            {
                Status = ConversionStatusType.Cancelled;
                return false;
            }
            if (result.HasError)
            {
                IsUploadFailed = true;
                ErrorMessage = result.DisplayErrorMessage;
                Status = ConversionStatusType.UploadError;
                logger.ErrorFormat("Upload of {0} failed: {1}", OriginalFilePath, ErrorMessage);
                if (showError)
                {
                    DialogManager.ShowMessageAsync(FileName, ErrorMessage);
                }
                return false;
            }
            Status = ConversionStatusType.Converting;
            return true;
        }

        private void UploadedAndAttached(AsyncResult<string> result, Action<FileBase> callback, bool showError)
        {
            if (!Uploaded(result, showError))
            {
                return;
            }
            Guid fileGuid;
            if (Guid.TryParse(result.Result, out fileGuid))
            {
                FileGuid = fileGuid;
            }
            Status = ConversionStatusType.Uploaded;
            callback?.Invoke(this);
        }

        /// <summary>
        /// Asks the server until the conversion ends, then replaces this entry with the file the
        /// server made, or marks the entry failed.
        /// </summary>
        private async void WaitForConversion(IAPIService apiService)
        {
            while (Status != ConversionStatusType.Cancelled)
            {
                var status = await FileMetaReader.GetConversionStatusAsync(apiService, FileGuid);
                if (status == null || status.Status == ConversionStatusType.Error)
                {
                    Status = ConversionStatusType.Error;
                    ConversionError = status?.Error.ToString();
                    return;
                }
                if (status.Status == ConversionStatusType.Finished)
                {
                    var detail = await apiService.GetFileDetail(FileGuid.ToString());
                    if (detail.HasError)
                    {
                        Status = ConversionStatusType.Error;
                        ErrorMessage = detail.DisplayErrorMessage;
                        return;
                    }
                    var converted = FileBase.FromMeta(detail.Result, apiService);
                    converted.OwnerId = OwnerId;
                    EventHandlerHelper.RaiseEvent(Replaced, this, new ReplaceEventArgs<FileBase>(converted));
                    return;
                }
                await Task.Delay(ConversionPollInterval);
            }
        }
    }
}
