/*
 * Reacts to notifications from the meeting-controller client and handles uploading and attaching
 * files to the current meeting. Participant changes from join and leave notices run on the WPF
 * dispatcher, and IsPresentCount is recounted from Participants after each one. Kick notices close
 * the client by showing a message, disconnecting over TCP, and then running the local leave
 * handling. Uploaded files are first placed in AddingFiles as pending entries. Members attach them
 * through RequestAddFilesImp, which calls the API, reloads the list and reports failures. Guests
 * attach while uploading and only force a reload. AddFile and InsertFile later move a file from
 * AddingFiles into Files by matching FileGuid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using log4net;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using ProtoBuf.Message;
using VideoInformation;
using System.Windows.Controls;
using System.Windows.Forms;
using SystemNotificationType = MelviNor.Client.MeetingController.Data.SystemNotificationType;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal partial class MeetingModel : ModelBase,
        IAppShareModeEventListener, IDesktopCaptureEventListener, IFootnoteController,
        ILinkEventListener, ILocalRecordController, IWV2AudioRecordingController,
        ISurveyClientController, ICollaborationEventListener, INotePageItemsEventListener,
        IPageGuideController, IFileOperationModelEventListener, ISyncAllEventListener,
        IChangeMeetingModeEventListener, ITOPageViewListener, VoiceEventListener, Data.IMediaNavigateEventListener,
        Data.IUserOperateEventListener, ILaserPointerEventListener, Data.INavigateEventListener,
        Data.INoteImageItemEventListener, Data.INoteItemEventListener, Data.IContentEventListener, Data.INoteEventListener,
        Data.INotePageEventListener, Data.INoteTextItemEventListener, IToolbarController, IChatClientController, IBookmarkController
    {

        /// <summary>
        /// Raised on the dispatcher thread by OnTextOperationMessageReceived, with the message
        /// wrapped in a Handlable so that subscribers share a single args object.
        /// </summary>
        public event EventHandler<Handlable<TextOperationMessage>> TextOperationMessageReceived;

        #region MCClient.EventHandler

        /// <summary>
        /// Only three notification types are handled; every other type is ignored. For the two
        /// connection-limit types, the first parameter must be a participant Guid string that
        /// matches an entry in Participants. Otherwise nothing is raised.
        /// </summary>
        private void SystemNotificationReceived(object sender, SystemNotificationEventArgs e)
        {
            switch (e.Type)
            {
                case SystemNotificationType.MeetingConcurrentConnectionLimitExceeded:
                    // A missing or empty parameter list falls through to break, so the limit
                    // notice is dropped without being logged.
                    if (e.Parameters != null && e.Parameters.Count > 0)
                    {
                        // new Guid throws a FormatException if the parameter is not a Guid string,
                        // and nothing in this handler catches it.
                        ParticipantBase participant = Participants.FirstOrDefault(x => x.ParticipantId == new Guid(e.Parameters[0]));
                        if (participant != null)
                        {
                            MeetingConcurrentConnectionLimitExceededNotification.RaiseEvent(this, participant);
                            return;
                        }
                    }
                    break;
                case SystemNotificationType.TenantConcurrentConnectionLimitExceeded:
                    if (e.Parameters != null && e.Parameters.Count > 0)
                    {
                        ParticipantBase participant = Participants.FirstOrDefault(x => x.ParticipantId == new Guid(e.Parameters[0]));
                        if (participant != null)
                        {
                            TenantConcurrentConnectionLimitNotification.RaiseEvent(this, participant);
                            return;
                        }
                    }
                    break;
                // This case logs when parameters are missing, unlike the two limit cases above,
                // which drop the notice silently.
                case SystemNotificationType.WarningBeforeMeetingTimeLimit:
                    {
                        if (e.Parameters == null || e.Parameters.Count == 0)
                        {
                            logger.Error("no Parameters for WarningBeforeMeetingTimeLimit message");
                            return;
                        }
                        // The parameter is a whole number of seconds. For example, "300" becomes a
                        // TimeSpan of 00:05:00, and a non-numeric value makes int.Parse throw.
                        var timeSpan = TimeSpan.FromSeconds(int.Parse(e.Parameters[0]));
                        WarningBeforeMeetingTimeLimitNotification.RaiseEvent(this, timeSpan);
                        break;
                    }
                default:
                    break;
            }
        }
        #endregion

        private void MCClient_UpdateNotePageListNotificationReceived(object sender, UpdateNotePageListNotificationEventArgs e)
        {
            UpdateNotePageListNotificationReceived(e);
        }

        /// <summary>
        /// The lookup and every change run inside BeginInvoke, so participant properties shown in
        /// the UI are only changed on the dispatcher thread. A join for an unknown participant is
        /// ignored.
        /// </summary>
        private void MCClient_JoinNotificationReceived(object sender, JoinNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.ParticipantId);
                if (participant == null)
                {
                    return;
                }

                // The old client list is cleared before this join is applied. This stops client
                // entries from an earlier connection from remaining alongside the new ones.
                participant.ClearClientList();

                participant.IsPresent = true;

                participant.EnablePhotoshoot = e.EnablePhotoshoot;
                if (e.ClientList != null)
                {
                    participant.ParticipantClientInfo = ProtoBufHelper.TOParticipantClientInfo(e.ClientList);

                    // Desktop capture is enabled for the participant if any one of its connected
                    // clients reports it. With a null ClientList, this flag keeps its previous
                    // value.
                    participant.EnableDesktopCapture = participant.ParticipantClientInfo.Any(pd => pd.EnableDesktopCapture);
                }

                // Only guest participants take their display name from the notification. Other
                // participants keep their existing name.
                if(participant is GuestParticipant)
                {
                    ((GuestParticipant)participant).Guest.Name = e.GuestName;
                }

                // Recounted from the whole list instead of incremented, so a repeated join for
                // someone already present does not inflate the count.
                IsPresentCount = Participants.Count(p => p.IsPresent);
            }));
        }

        private void MCClient_KickNotifyDataReceived(object sender, KickNotifyDataEventArgs e)
        {
            // The server may kick participants here
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(async () =>
            {
                // Reasons are compared without regard to case, so "dualjoin" and "DUALJOIN" both
                // match. Each known reason maps to its own localized message. Any reason not
                // listed here shows the generic unknown-error text.
                if (e.KickReason.ToLower().Equals(("DualJoin").ToLower()))
                {
                    await DoCloseMeetingClient(Strings.DoubleLoginLabel);
                }
                else if (e.KickReason.ToLower().Equals(("UserKick").ToLower()))
                {
                    await DoCloseMeetingClient(Strings.KickMessage_KickedByOrganizer);
                }
                else if (e.KickReason.ToLower().Equals(("UnknownKickReason").ToLower()))
                {
                    await DoCloseMeetingClient(Strings.KickMessage_KickedByServer);
                }
                else
                {
                    await DoCloseMeetingClient(Strings.UNKNOWN_ERROR);
                }
            }));
        }

        /// <summary>
        /// The order matters. The status is set to Leaving and screen capture is stopped first. The
        /// message is awaited, so the connection stays open while the user reads it. Only after
        /// that does a TCP connection get disconnected and OnLeaveMeeting run.
        /// </summary>
        private async Task DoCloseMeetingClient(string message)
        {
            App.logger.Info("MeetingM, DoCloseMeetingClient");
            MeetingStatus = MeetingStatusType.Leaving;

            // Marks screen capture as stopped before the message dialog is shown.
            repository.ScreenCaptureModel.IsStarted = false;

            await ShowDoCloseMeetingMessage(message);

            // The client is disconnected only over a TCP connection, and only after the user has
            // seen the message.
            if (MCClient != null && repository.ConfigModel.MCConnectionType == MCConnectionType.TCP)
            {
                MCClient.Disconnect();
            }

            await OnLeaveMeeting();
        }

        /// <summary>
        /// The participant is looked up on the calling thread, but its flags are reset on the
        /// dispatcher. A leave for an unknown id is ignored.
        /// </summary>
        private void MCClient_LeaveNotificationReceived(object sender, Guid e)
        {
            ParticipantBase participant = Participants.FirstOrDefault(p => p.ParticipantId == e);
            if (participant == null)
            {
                return;
            }

            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                // Presence, video meeting, photoshoot and the client list are all reset, so a
                // later join starts from a clean state.
                participant.IsPresent = false;
                participant.JoinVideoMeeting = false;
                participant.EnablePhotoshoot = false;
                participant.ClearClientList();
                IsPresentCount = Participants.Count(p => p.IsPresent);
            }));
        }

        /// <summary>
        /// Once Application.Current is null, Disconnected is not raised, so subscribers are not
        /// called for a disconnect that happens during shutdown.
        /// </summary>
        private void MCClient_Disconnected(object sender, EventArgs e)
        {
            if (System.Windows.Application.Current == null)
            {
                return;
            }
            Disconnected.RaiseEvent(this);
        }

        #region Methods

        public void StartMeeting()
        {
            MCClient.StartMeeting();
        }

        /// <summary>
        /// OnLeaveMeeting is awaited before the server is asked to end the meeting. Both flags are
        /// passed through to MCClient.EndMeeting unchanged. When MCClient is null, only the local
        /// leave handling runs.
        /// </summary>
        public async Task EndMeeting(bool isDeleteData = false, bool isObsoleteData = false)
        {
            // Local leave handling runs before the server is told to end the meeting. The TCP
            // connection is closed last.
            await OnLeaveMeeting();
            if (MCClient != null)
            {
                MCClient.EndMeeting(isDeleteData, isObsoleteData);

                if (repository.ConfigModel.MCConnectionType == MCConnectionType.TCP)
                {
                    MCClient.Disconnect();
                }
            }
        }

        /// <summary>
        /// Work is queued on the dispatcher, so TextOperationMessageReceived subscribers run on the
        /// UI thread.
        /// </summary>
        private void OnTextOperationMessageReceived(TextOperationMessage message)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke((Action)(() =>
            {
                foreach (var o in message.Operations)
                {
                    // A debug line is logged only for an insert at position 0 when both versions
                    // are 0. The line records the text length, not the text itself.
                    if (o.InsertOperation != null && o.Type == TextOperation.OperationType.TextInsert && o.InsertOperation.Position == 0 && message.LocalVersion == 0 && message.RemoveVersion == 0)
                    {
                        if (o.InsertOperation.Text != null)
                            logger.Debug(string.Format("OnTextOperationMessageReceived InsertText TextId={0} Text.Length={1}", message.TextId.ToGuid(), o.InsertOperation.Text.Length));
                        else
                            logger.Debug(string.Format("OnTextOperationMessageReceived InsertText TextId={0}", message.TextId.ToGuid()));
                    }
                }
                var args = new Handlable<TextOperationMessage>() { Args = message };
                EventHandlerHelper.RaiseEvent(TextOperationMessageReceived, this, () => args);
            }));
        }

        /// <summary>
        /// Guests use the upload-and-attach helper. Members upload and then attach each finished
        /// file through UploadedCallback.
        /// </summary>
        public void RequestUploadFiles()
        {
            IEnumerable<FileBase> addingFiles;
            if (repository.ProfileModel.IsGuest)
            {
                addingFiles = UploadFile.UploadFilesAndAttachToMeeting(repository, MeetingId.ToString(), repository.ConfigModel.SupportedFileExtension, UploadedAndAttachedCallback);
            }
            else
            {
                addingFiles = UploadFile.UploadFiles(repository, repository.ConfigModel.SupportedFileExtension,
 async (f) =>
 {
     // Before the file is attached, its owner is set to the current API user. RequestAddFilesImp
     // then finds that the owner is the current user and sends no source-meeting ids.
     f.OwnerId = Guid.Parse(repository.ApiService.UserID);
     await UploadedCallback(f);
 });
            }
            // Returned files go into AddingFiles at once as pending entries. They leave that list
            // when AddFile or InsertFile sees a file with the same FileGuid.
            foreach (var addingFile in addingFiles)
            {
                AddingFiles.Add(addingFile);
            }
        }

        /// <summary>
        /// Uploads the given paths. For members, each file's callback attaches the file and then
        /// runs the optional hooks in order: first the desktop-share note with the file's Guid,
        /// then RemoteDesktopCapture with the file.
        /// </summary>
        public void RequestUploadFiles(IEnumerable<string> filePathList, bool isAppShareDesktopScreenShot = false, Action<Guid> DesktopShareAttachNote = null,Action<FileBase> RemoteDesktopCapture =null)
        {
            IEnumerable<FileBase> addingFiles;
            if (repository.ProfileModel.IsGuest)
            {
                addingFiles = UploadFile.UploadFilesAndAttachToMeeting(repository, MeetingId.ToString(),filePathList.ToList(), UploadedAndAttachedCallback);
            }
            else
            {
                var Files = new List<FileBase>();
                 foreach (var filePath in filePathList)
                {
                    var file=UploadFile.Upload(filePath, repository,
                    async (f) =>
                    {
                        f.OwnerId = Guid.Parse(repository.ApiService.UserID);
                        await UploadedCallback(f);

                        // The note hook runs only when isAppShareDesktopScreenShot is true and a
                        // delegate was supplied. Passing only one of the two has no effect.
                        if (isAppShareDesktopScreenShot&&DesktopShareAttachNote!=null)
                        {
                            DesktopShareAttachNote(f.FileGuid);
                        }
                        if (RemoteDesktopCapture != null)
                        {
                            RemoteDesktopCapture(f);
                        }

                    });

                    // When a RemoteDesktopCapture callback is given, it also receives the upload
                    // entry each time that entry raises Replaced, not only after the upload
                    // completes.
                    if (RemoteDesktopCapture!=null)
                    {
                        (file as IReplaceable<FileBase>).Replaced += (s, e) =>
                        {
                            if (RemoteDesktopCapture != null)
                            {
                                RemoteDesktopCapture(file);
                            }
                        };
                    }

                    // Entries are collected first and added to AddingFiles in one loop below, the
                    // same way as on the guest path.
                    Files.Add(file);
                }
                addingFiles = Files;
            }
            foreach (var addingFile in addingFiles)
            {
                AddingFiles.Add(addingFile);
            }
        }

        /// <summary>
        /// Uploads the paths and attaches them to this meeting using the supplied access token as a
        /// string. RemoteDesktopCapture and a false flag are passed through to the helper
        /// unchanged.
        /// </summary>
        public  void RequestUploadFilesSpecialTokens(IEnumerable<string> filePathList,Action<FileBase> RemoteDesktopCapture,Guid accessToken)
        {
            foreach (var addingFile in UploadFile.UploadFileAndAttachToMeetingViaSpecialTokens(repository, MeetingId.ToString(),accessToken.ToString(), filePathList.ToList(),RemoteDesktopCapture,false))
            {
                AddingFiles.Add(addingFile);
            }
        }

        /// <summary>
        /// Special method for TOGuests to upload a file and attach to Meeting.
        /// </summary>
        /// <param name="uploadFile"></param>
        private void UploadedAndAttachedCallback(FileBase uploadFile)
        {
            // On the guest path, the upload helper also attaches the file to the meeting, so this
            // callback only has to reload the file list.
            ForceReload();
        }

        private async Task UploadedCallback(UploadFile uploadFile)
        {
            // Wraps one uploaded file as a single-item selection, so members share the attach and
            // error-report path with files chosen from a list.
            await RequestAddFilesImp(new List<SelectedFile> { new SelectedFile(uploadFile) });
        }

        /// <summary>
        /// Only files that are neither pending nor already in Files, compared with IsIdentical, are
        /// added to AddingFiles. All files, including those skipped here, are still passed on to
        /// RequestAddFilesImp.
        /// </summary>
        public async Task RequestAddFiles(IEnumerable<SelectableFileViewModel> files)
        {
            foreach (var file in files.Where(f => !AddingFiles.Any(af => af.IsIdentical(f.File))).Where(f => !Files.Any(mf => mf.IsIdentical(f.File))))
            {
                AddingFiles.Add(file.File);
            }

            await RequestAddFilesImp(files.Select(f => new SelectedFile(f)));
        }

        /// <summary>
        /// All attach calls start together and are awaited with Task.WhenAll. A file already in
        /// Files is skipped. Each file ends up in exactly one of three outcomes: added, deleted or
        /// failed.
        /// </summary>
        private async Task RequestAddFilesImp(IEnumerable<SelectedFile> files)
        {
            List<Guid> addedFiles = new List<Guid>();
            List<AccessErrorFile> failedFiles = new List<AccessErrorFile>();
            List<AccessErrorFile> deletedFiles = new List<AccessErrorFile>();
            await Task.WhenAll(files.Select(async sf =>
            {
                FileBase file = sf.File;
                if (Files.Any(of => of.IsIdentical(file)))
                {
                    return;
                }

                try
                {
                    string sourceMeetingGuid = null;
                    string sourceMeetingRoomGuid = null;
                    // Source meeting and room ids are sent only for files owned by someone else.
                    // The owner id is compared with the current user id without regard to case.
                    // Empty Guids are sent as null.
                    if (file.OwnerId != null
                        && !repository.ApiService.UserID.Equals(file.OwnerId.ToString(), StringComparison.CurrentCultureIgnoreCase))
                    {
                        sourceMeetingGuid = sf.SourceMeeting != Guid.Empty ? sf.SourceMeeting.ToString() : null;
                        if (sf.SourceMeetingRoom != null && sf.SourceMeetingRoom != Guid.Empty)
                        {
                            sourceMeetingRoomGuid = sf.SourceMeetingRoom.ToString();
                        }
                    }
                    await apiService.AttachFileToMeeting(MeetingId.ToString(), file.FileGuid.ToString(), file.FileCategory.ToCategoryMeta(), sourceMeetingGuid, sourceMeetingRoomGuid);

                    addedFiles.Add(file.FileGuid);
                }
                catch (Exception e)
                {
                    // InvalidIDException means the file no longer exists. FileAccessException
                    // carries details in ExceptionData, and the first parsed entry is used with
                    // the local file name. Any other error is recorded only as a generic failure.
                    if (e is InvalidIDException)
                    {
                        //File do not exist
                        deletedFiles.Add(new AccessErrorFile(sf.File.FileGuid, sf.File.FileName, "filenotfound"));
                    }
                    else if (e is FileAccessException)
                    {
                        AccessErrorFile accessErrorFile = AccessErrorFile.Parse(((FileAccessException)e).ExceptionData).FirstOrDefault();
                        accessErrorFile.FileName = sf.File.FileName;
                        failedFiles.Add(accessErrorFile);
                    }
                    else
                    {
                        failedFiles.Add(new AccessErrorFile(sf.File.FileGuid, sf.File.FileName));
                    }
                }
            }));

            // A single reload covers the whole batch, however many files were attached.
            if (addedFiles.Count > 0) //if files have been added, refresh the list
            {
                ForceReload();
            }

            // The message has a section for deleted files and a section for failed files,
            // separated by a blank line. For example, a deleted a.pdf and a failed b.doc give the
            // 404 text, then "\n    a.pdf filenotfound", then "\n\n", then the 406 text, then "\n
            // b.doc" followed by its error text.
            if (failedFiles.Any() || deletedFiles.Any())//if any files failed, display the names of those files to the user.
            {
                string errorMessage = "";
                if (deletedFiles.Any())
                {
                    errorMessage = Strings.InMeeting_AttachFiles_404_Error;
                    foreach (var d in deletedFiles)
                    {
                        errorMessage += string.Format("\n    {0} {1}", d.FileName, d.ErrorMessage);
                    }
                }
                if (failedFiles.Any())
                {
                    if (!string.IsNullOrEmpty(errorMessage))
                    {
                        errorMessage += "\n\n";
                    }
                    errorMessage += Strings.InMeeting_AttachFiles_406_Error;
                    foreach (var f in failedFiles)
                    {
                        errorMessage += string.Format("\n    {0} {1}", f.FileName, f.ErrorMessage);
                    }
                }
                await DialogManager.ShowMessageAsync(errorMessage);
            }
        }

        public void ForceReload()
        {
            // Starts the reload without waiting for it, so callers return before the file list is
            // refreshed.
            MCClient.ForceReloadAsync();
        }

        /// <summary>
        /// Removes the pending entry with the same FileGuid and then appends the file. It does not
        /// check whether Files already contains that Guid.
        /// </summary>
        private void AddFile(FileBase file)
        {
            var existingAddingFile = AddingFiles.FirstOrDefault(afs => afs.FileGuid == file.FileGuid);
            if (existingAddingFile != null)
            {
                AddingFiles.Remove(existingAddingFile);
            }
            Files.Add(file);
        }

        /// <summary>
        /// Places the file at the given position. If the Guid is already listed, the existing entry
        /// is moved there instead of duplicated. At the same position, only a MediaFile is updated
        /// in place, and that update raises MediaFileUpdateNotification.
        /// </summary>
        private void InsertFile(FileBase file, int position)
        {
            try
            {
                DebugLogger("MeetingModel,InsertFile");

                var existingAddingFile = AddingFiles.FirstOrDefault(afs => afs.FileGuid == file.FileGuid);
                if (existingAddingFile != null)
                {
                    AddingFiles.Remove(existingAddingFile);
                }

                // FileGuid decides whether the file is already listed. An existing entry that is
                // not a media file and is already in the right place is left unchanged.
                var existingFile = Files.FirstOrDefault(f => f.FileGuid == file.FileGuid);
                if (existingFile != null)
                {
                    var index = Files.IndexOf(existingFile);
                    if (index != position)
                    {
                        DebugLogger("MeetingModel, existingFile != null");

                        Files.Move(index, position);
                    }
                    else if (file is MediaFile)
                    {
                        DebugLogger("MeetingModel, existingFile != null, update details");

                        existingFile.Update(file);

                        MediaFileUpdateNotification.RaiseEvent(this);
                    }

                    return;
                }

                DebugLogger("MeetingModel, InsertFile");

                Files.Insert(position, file);
            }
            catch (Exception ex)
            {
                // Any exception from the list operations is logged with its stack trace and then
                // swallowed, so the caller is not told that the insert failed.
                App.logger.Error("Failed to insert/change meeting document list");
                App.logger.Error(ex.Message);
                App.logger.Error(ex.StackTrace);
            }
        }
        #endregion Methods
    }
}
