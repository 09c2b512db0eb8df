using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.Utilities;
using AddNotePageResult = MelviNor.Client.MeetingController.Data.AddNotePageResult;
using UpdateNotePageItemsResult = MelviNor.Client.MeetingController.Data.UpdateNotePageItemsResult;
using MeetingFile = ProtoBuf.Message.MeetingFile;
using Navigation = ProtoBuf.Message.Navigation;
using NoteOperation = ProtoBuf.Message.NoteOperation;
using Participant = ProtoBuf.Message.Participant;
using UserType = ProtoBuf.Message.UserType;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The contents of the meeting: its files and notes, where everyone looks (navigation and
    /// laser pointer), and the note edits shared through the meeting controller.
    /// </summary>
    internal partial class MeetingModel
    {
        private ISplitViewInMeetingController splitViewInMeetingController;

        public void SetSplitViewInMeetingController(ISplitViewInMeetingController controller)
        {
            splitViewInMeetingController = controller;
        }

        #region Files and participants lists

        /// <summary>
        /// The server's file list replaces the local one: files no longer listed are removed
        /// (announced before and after through RemovingFileNotification), the others are moved to
        /// or inserted at their position.
        /// </summary>
        private void MCClient_ListOfFilesUpdated(object sender, List<MeetingFile> files)
        {
            // All changes to Files run on the UI dispatcher; BeginInvoke queues the lists in the
            // order they arrived.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A new FileBase is made for every listed file, even one already shown, with the
                // facilitator flag at the time of this update.
                var newFiles = files.Select(f => FileBase.FromProtoBuf(f, Self.IsFacilitator, apiService, this)).ToList();
                // Files no longer listed. An empty server list removes every file.
                var removedFiles = Files.Where(f => !newFiles.Any(n => n.FileGuid == f.FileGuid)).ToList();
                if (removedFiles.Any())
                {
                    // Raised only when something is removed: true before the first removal, false
                    // after the last.
                    EventHandlerHelper.RaiseEvent(RemovingFileNotification, this, true);
                    foreach (var file in removedFiles)
                    {
                        Files.Remove(file);
                        // Removed from Files before it is disposed, so the list never holds a
                        // disposed file.
                        file.Dispose();
                    }
                    EventHandlerHelper.RaiseEvent(RemovingFileNotification, this, false);
                }

                // Removal runs first, so index i is the file's target position in the server's
                // order.
                for (int i = 0; i < newFiles.Count; i++)
                {
                    // Files still holds the old list here, so the private note is attached only to
                    // a file that is new to the meeting.
                    if (!Files.Any(f => f.FileGuid == newFiles[i].FileGuid))
                    {
                        AttachPrivateNoteToFile(privateNotes, newFiles[i]);
                    }
                    InsertFile(newFiles[i], i);
                }

                // A remote capture of this desktop is answered once its main image is listed.
                if (RemoteDesktopCaptureRequester != null && Files.Any(f => f.FileGuid == RemoteDesktopCaptureRequester.MainDesktopCapturedGuid))
                {
                    RaiseDesktopCaptureResultSuccessNotification();
                }
            }));
        }

        /// <summary>
        /// Participants keep their objects (and local state) across list updates; they are moved
        /// to the server's order, new ones are inserted and missing ones removed.
        /// </summary>
        private void MCClient_ListOfParticipantsUpdated(object sender, List<Participant> participants)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                for (int i = 0; i < participants.Count; i++)
                {
                    var id = participants[i].ParticipantGuid.ToGuid();
                    // An existing object is kept by ParticipantId, so its local state survives the
                    // update; only ids not yet known are converted.
                    var participant = Participants.FirstOrDefault(p => p.ParticipantId == id) ?? ToParticipantBase(participants[i]);
                    UpdateParticipants(participant, i);
                }

                // Relies on the loop having put each listed participant at its own index, so
                // anything past the server's count is not on its list. Example: 5 local, 3 listed,
                // so the last 2 are removed. ToList copies them first, because the collection
                // changes while they are removed.
                foreach (var removed in Participants.Skip(participants.Count).ToList())
                {
                    Participants.Remove(removed);
                }

                FireParticipantsChanged();
            }));
        }

        private ParticipantBase ToParticipantBase(Participant p)
        {
            if (p.UserType == UserType.Guest)
            {
                return ProtoBufHelper.ToGuestParticipant(p);
            }

            if (p.IsTVConference)
            {
                return ProtoBufHelper.ToTVConferenceParticipant(p);
            }

            // A guest is checked before a TV conference, so a guest flagged as TV conference still
            // becomes a guest.
            return ConfigModel.IsTenantUserDirectoryEnabled
                ? (ParticipantBase)ProtoBufHelper.ToUserDirectoryParticipant(p, MCClient.SessionId)
                : ProtoBufHelper.ToParticipant(p, MCClient.SessionId);
        }

        private void UpdateTVConferenceMediaChannelStatus(TVConferenceParticipant tv, MediaChannelStatus.MediaChannelType channelType, bool status)
        {
            tv.UpdateMediaChannelStatus(channelType, status);
        }

        #endregion

        #region Navigation

        public event EventHandler<NavigateData> ServerNavigated;
        public event EventHandler<MediaNavigateData> MediaNavigateChanged;

        /// <summary>
        /// Keeps where the presenter is, and shows it unless the local view went its own way;
        /// SyncPresenter returns to it later.
        /// </summary>
        private void OnDocumentNavigationChanged(FileBase file, Guid pageGuid, Rect viewbox, Rect? freezePane)
        {
            // Without a file, the presenter's last known place stays unchanged.
            if (file == null)
            {
                return;
            }

            // Stored even in independent mode, so a later sync has somewhere to return to. GetPage
            // may give no page; IsOnSamePageWithPresenter then compares the file only.
            presenterNavigateData = new NavigateData(file, file.GetPage(pageGuid), viewbox, freezePane);
            if (!ParticipantMode.IsIndependentMode)
            {
                EventHandlerHelper.RaiseEvent(ServerNavigated, this, presenterNavigateData);
            }
        }

        private void OnMediaNavigationChanged(MediaPlayState playState, FileBase file, TimeSpan position, bool toSyncWithPresenter)
        {
            presenterPlayState = playState;
            presenterPosition = position;
            // The presenter's state is always kept; it is shown when following, or when
            // toSyncWithPresenter asks for it.
            if (!ParticipantMode.IsIndependentMode || toSyncWithPresenter)
            {
                EventHandlerHelper.RaiseEvent(MediaNavigateChanged, this, new MediaNavigateData(playState, file, position, toSyncWithPresenter));
            }
        }

        /// <summary>
        /// Where the local view is; sent to everyone when this client leads the navigation in a
        /// started meeting.
        /// </summary>
        public void UserNavigated(Guid fileId, Guid pageId, Rect viewbox, Rect freezePane, Guid noteGuid)
        {
            // Kept even when nothing is sent, so SyncButton can resend the last local place.
            myNavigateData = new Navigation
            {
                FileId = fileId.ToProtoGuid(),
                PageId = pageId.ToProtoGuid(),
                ViewBox = viewbox.ToProtoRect(),
                FreezePane = freezePane.ToProtoRect(),
                NoteFileId = noteGuid.ToProtoGuid(),
            };

            // Only a client allowed to navigate sends, and only in a started meeting.
            if (ParticipantMode.CanNavigate && MeetingStatus == MeetingStatusType.Started)
            {
                MCClient.SendNavigation(myNavigateData, false);
            }
        }

        public void UserMediaNavigated(Guid fileId, Guid pageId, Guid noteGuid)
        {
            // Media has no viewbox: the unit rect 0,0,1,1 and an empty freeze pane stand for the
            // whole page.
            UserNavigated(fileId, pageId, new Rect(0, 0, 1, 1), Rect.Empty, noteGuid);
        }

        public void NavigateMedia(MediaPlayState playState, Guid fileId, TimeSpan position)
        {
            if (ParticipantMode.CanNavigate && MeetingStatus == MeetingStatusType.Started)
            {
                MCClient.SendMediaNavigation(playState.ToMediaOperation(), fileId, position);
            }
        }

        public void OnUserOperated(bool isPan = false)
        {
            ParticipantMode.UserOperate(isPan);
        }

        /// <summary>
        /// The local view shows the page the presenter is on.
        /// </summary>
        private bool IsOnSamePageWithPresenter
        {
            get
            {
                // False when either side's place is not known yet.
                if (presenterNavigateData == null || myNavigateData == null)
                {
                    return false;
                }

                // When the presenter's page is unknown, being on the same file counts as the same
                // page.
                return myNavigateData.FileId.ToGuid() == presenterNavigateData.File.FileGuid
                    && (presenterNavigateData.Page == null || myNavigateData.PageId.ToGuid() == presenterNavigateData.Page.PageGuid);
            }
        }

        #endregion

        #region ITOPageViewListener, IFileOperationModelEventListener

        public event EventHandler OnIsIndependentModeChanged;
        public event EventHandler<ShowShareNoteNotificationEventArgs> ShowShareNoteNotificationReceived;
        public event EventHandler<HideShareNoteNotificationEventArgs> HideShareNoteNotificationReceived;

        /// <summary>
        /// A participant following the presenter sees the presenter's viewbox stretched to the
        /// view.
        /// </summary>
        public bool IsStretchViewbox
        {
            get { return _IsStretchViewbox; }
            set { SetProperty(ref _IsStretchViewbox, value); }
        }

        public bool IsIndependentMode => _IsIndependentMode;

        public bool CanNavigate => canNavigate;

        public bool IsPannedSyncMode => isPannedSyncMode;

        private void SetIsStretchViewbox()
        {
            // Stretched only when the client neither leads the navigation nor views on its own.
            IsStretchViewbox = !ParticipantMode.CanNavigate && !ParticipantMode.IsIndependentMode;
        }

        private void SetFileOperationModelMode()
        {
            // All three values are copied before any change is announced, so a listener never
            // reads a mix of old and new modes.
            _IsIndependentMode = ParticipantMode.IsIndependentMode;
            canNavigate = ParticipantMode.CanNavigate;
            isPannedSyncMode = ParticipantMode.IsPannedSyncMode;
            OnPropertyChanged(nameof(IsIndependentMode));
            OnPropertyChanged(nameof(CanNavigate));
            OnPropertyChanged(nameof(IsPannedSyncMode));
            EventHandlerHelper.RaiseEvent(OnIsIndependentModeChanged, this);
        }

        private void mc_ShowShareNoteNotificationReceived(object sender, ShowShareNoteNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(ShowShareNoteNotificationReceived, this, e);
            }));
        }

        private void mc_HideShareNoteNotificationReceived(object sender, HideShareNoteNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(HideShareNoteNotificationReceived, this, e);
            }));
        }

        #endregion

        #region ISyncAllEventListener

        public event EventHandler SyncAllNotificationReceived;
        public event EventHandler SyncNotification;

        public Task<RequestSyncAllResponseEventArgs> RequestSyncAll()
        {
            return MCClient.RequestSyncAllAsync();
        }

        /// <summary>
        /// The presenter brings everyone back to its view: its current navigation (with the
        /// freeze pane the view fills in) is sent again, then everyone is asked to sync.
        /// </summary>
        public async void SyncButton()
        {
            // Without a navigation of this client's own, nothing is resent; the sync request still
            // goes out.
            if (myNavigateData != null)
            {
                // Raised before sending, so the view can fill its freeze pane into myNavigateData
                // first.
                EventHandlerHelper.RaiseEvent(RequestUpdateFreezePane, myNavigateData);
                MCClient.SendNavigation(myNavigateData, true);
            }

            EventHandlerHelper.RaiseEvent(SyncNotification, this);
            // Awaited only to log the result; SyncButton is async void, so its caller never waits
            // for it.
            var response = await RequestSyncAll();
            App.logger.InfoFormat("SyncButton, RequestSyncAll: {0}", response.Result);
        }

        /// <summary>
        /// A participant who went its own way returns to the presenter's view.
        /// </summary>
        private void mc_SyncAllNotificationReceived(object sender, EventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Only a participant that cannot navigate and went its own way returns; the
                // presenter and followers are left alone.
                if (!ParticipantMode.CanNavigate && ParticipantMode.IsIndependentMode)
                {
                    ParticipantMode.Sync();
                }

                // Raised on every client, whatever its mode.
                EventHandlerHelper.RaiseEvent(SyncAllNotificationReceived, this);
            }));
        }

        #endregion

        #region ICollaborationEventListener, IChangeMeetingModeEventListener

        private void MCClient_CollaborateNotificationReceived(object sender, bool collaborate)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Set before the event is raised, so handlers read the new value.
                CollabMode = collaborate;
                EventHandlerHelper.RaiseEvent(CollaborateNotificationReceived, this, collaborate);
            }));
        }

        private void mc_ChangeMeetingModeNotificationReceived(object sender, ChangeMeetingModeNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Set before the event is raised, so handlers read the new mode.
                MeetingMode = e.MeetingMode;
                EventHandlerHelper.RaiseEvent(ChangeMeetingModeNotificationReceived, this, e);
            }));
        }

        #endregion

        #region ILaserPointerEventListener

        public event EventHandler<PlaceLaserPointerNotificationEventArgs> PlaceLaserPointerNotificationReceived;
        public event EventHandler<StopLaserPointerNotificationEventArgs> StopLaserPointerNotificationReceived;

        public bool CanLaserPointer => ParticipantMode.CanLaserPointer;

        public void PlaceLaserPointer(Point position, Guid fileId, Guid pageId)
        {
            // Not awaited; the call returns before the pointer reaches the server.
            MCClient.PlaceLaserPointerAsync(position, fileId, pageId);
        }

        public void StopLaserPointer(Guid fileId, Guid pageId)
        {
            MCClient.StopLaserPointerAsync(fileId, pageId);
        }

        public string GetParticipantDisplayName(Guid participantId)
        {
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == participantId);
            // An unknown participant id gives an empty name rather than null.
            return participant == null ? string.Empty : participant.User.DisplayName;
        }

        private void MCClient_PlaceLaserPointerNotificationReceived(object sender, PlaceLaserPointerNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(PlaceLaserPointerNotificationReceived, this, e);
            }));
        }

        private void MCClient_StopLaserPointerNotificationReceived(object sender, StopLaserPointerNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                EventHandlerHelper.RaiseEvent(StopLaserPointerNotificationReceived, this, e);
            }));
        }

        #endregion

        #region IPageGuideController

        public event EventHandler PageEditRightsChanged;

        public bool CanCreateWBPage => ParticipantMode.CanCreateWBPage;

        public bool CanDeleteWBPage => ParticipantMode.CanDeleteWBPage;

        /// <summary>
        /// A whiteboard page is added through the meeting controller, which tells everyone the
        /// new page list.
        /// </summary>
        public async Task<NewPageCreatedResult> CreateNotePageAsync(NoteFile noteFile, Guid? beforePageGuid = null)
        {
            var response = await MCClient.AddNotePageAsync(noteFile.FileGuid);
            if (response.Result != AddNotePageResult.Success)
            {
                App.logger.WarnFormat("CreateNotePageAsync, AddNotePage: {0}", response.Result);
                // On failure neither a page id nor a page list is returned.
                return new NewPageCreatedResult { IsCreatedSuccessfully = false };
            }

            return new NewPageCreatedResult
            {
                IsCreatedSuccessfully = true,
                NewPageGuid = response.NotePageId,
                PageGuidList = response.PageList
            };
        }

        public async void DeleteNotePageAsync(Guid noteId, Guid notePageId)
        {
            // Only the result is logged; the local page list changes only through
            // DeleteNotePageNotificationReceived.
            var response = await MCClient.DeleteNotePageAsync(noteId, notePageId);
            App.logger.InfoFormat("DeleteNotePageAsync, DeleteNotePage: {0}", response.Result);
        }

        #endregion

        #region Notes

        private Note FindShareNote(Guid noteId)
        {
            // Only the current shared note of each file is searched; a private note or an earlier
            // shared note is not found.
            return Files.Select(f => f.CurrentShareNote).FirstOrDefault(n => n != null && n.NoteId == noteId);
        }

        /// <summary>
        /// A shared note created by someone (or for this client's own request) becomes the
        /// shared note of its file.
        /// </summary>
        private void MCClient_AddNoteNotificationReceived(object sender, AddNoteNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // A note for a file that is not in the list is dropped.
                var file = Files.FirstOrDefault(f => f.FileGuid == e.OriginalFileId);
                if (file == null)
                {
                    return;
                }

                var note = file.CurrentShareNote;
                // A current shared note that has no id yet, or already has this id, takes the
                // server's id and name. The same object stays, so whatever holds it keeps working.
                if (note != null && (note.NoteId == Guid.Empty || note.NoteId == e.NoteId))
                {
                    note.NoteId = e.NoteId;
                    note.Name = e.Name;
                    return;
                }

                // Otherwise the file gets a new shared note covering every page of the file.
                file.UpdateShareNotes(new Note(e.OriginalFileId, e.NoteId, file.Pages.Select(p => p.PageGuid), NoteType.Share, apiService, this,
                    null, NoteControlType.MeetingController, MeetingId.ToString()) { Name = e.Name });
            }));
        }

        private void MCClient_UpdateNotePageItemsNotificationReceived(object sender, UpdateNotePageItemsNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var note = FindShareNote(e.NoteId);
                var page = note?.Pages.FirstOrDefault(p => p.PageGuid == e.NotePageId);
                // An edit for an unknown note or page is logged and dropped, not queued.
                if (page == null)
                {
                    logger.WarnFormat("UpdateNotePageItems for an unknown note page (note:{0}, page:{1})", e.NoteId, e.NotePageId);
                    return;
                }

                page.UpdateNotePageItems(e.Delta);
            }));
        }

        private void UpdateNotePageListNotificationReceived(UpdateNotePageListNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var note = FindShareNote(e.NoteId);
                // An unknown note is ignored, and PageEditRightsChanged is not raised.
                if (note == null)
                {
                    return;
                }

                note.UpdatePages(e.PageList, MeetingId.ToString());
                // Raised after the pages are replaced, so listeners see the new list.
                EventHandlerHelper.RaiseEvent(PageEditRightsChanged, this);
            }));
        }

        private void DeleteNotePageNotificationReceived(DeleteNotePageNotificationEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                var note = FindShareNote(e.NoteId);
                var page = note?.Pages.FirstOrDefault(p => p.PageGuid == e.NotePageId);
                if (page == null)
                {
                    return;
                }

                // Removed from the list before it is disposed.
                note.Pages.Remove(page);
                page.Dispose();
            }));
        }

        /// <summary>
        /// A note is named after its file and kind, e.g. "Review_Share_Note".
        /// </summary>
        private string CreateNewNoteName(Guid originalFileId, NoteType noteType)
        {
            var file = Files.FirstOrDefault(f => f.FileGuid == originalFileId);
            // The file name without its extension, or the meeting title when the file is not
            // listed. Example: "Review.pdf" with NoteType.Share gives "Review_Share_Note".
            var baseName = file == null ? Appointment.MeetingTitle : System.IO.Path.GetFileNameWithoutExtension(file.FileName);
            return string.Format("{0}_{1}_Note", baseName, noteType);
        }

        public void OnNoteImageItemCreated(NoteImageItem item)
        {
        }

        #endregion

        #region INotePageItemsEventListener

        public bool CanUpdateNotePageItems => ParticipantMode.CanUpdatePageItems;

        public bool IsUsedInMeeting => true;

        /// <summary>
        /// Sends the edit to everyone; the local change stays when the server accepts it and is
        /// reverted otherwise.
        /// </summary>
        public void SyncUpdateNotePageItems(NotePage notePage, List<NoteOperation> noteOperations, Action onSuccess, Action revertAction, bool isRightSide = false)
        {
            // The answer is queued onto the UI dispatcher before onSuccess or revertAction runs.
            // Either may be null.
            MCClient.UpdateNotePageItems(notePage.Parent.NoteId, notePage.PageGuid, noteOperations, r =>
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    // Any result other than Success reverts the local change.
                    if (r.Result == UpdateNotePageItemsResult.Success)
                    {
                        onSuccess?.Invoke();
                    }
                    else
                    {
                        logger.WarnFormat("UpdateNotePageItems failed: {0}", r.Result);
                        revertAction?.Invoke();
                    }
                }));
            }, isRightSide);
        }

        public async void UndoAsync(NotePage notePage, bool isRightSide = false)
        {
            await MCClient.UndoAsync(notePage.Parent.NoteId, notePage.PageGuid, isRightSide);
        }

        public async void RedoAsync(NotePage notePage, bool isRightSide = false)
        {
            await MCClient.RedoAsync(notePage.Parent.NoteId, notePage.PageGuid, isRightSide);
        }

        public async void ScreenSharingRequestUndoAsync()
        {
            await MCClient.ScreenSharingUndoAsync();
        }

        public async void ScreenSharingRequestRedoAsync()
        {
            await MCClient.ScreenSharingRedoAsync();
        }

        #endregion
    }

    /// <summary>
    /// Media operations of the meeting controller and the play states of the media views.
    /// </summary>
    internal static class MediaPlayStateExtension
    {
        public static MediaPlayState ToMediaPlayState(this MelviNor.Client.MeetingController.MediaOperation operation)
        {
            switch (operation)
            {
                case MelviNor.Client.MeetingController.MediaOperation.Play:
                    return MediaPlayState.Play;
                case MelviNor.Client.MeetingController.MediaOperation.Pause:
                    return MediaPlayState.Pause;
                default:
                    // Every other operation becomes None.
                    return MediaPlayState.None;
            }
        }

        /// <summary>
        /// A title that reached its end is paused for the others.
        /// </summary>
        public static MelviNor.Client.MeetingController.MediaOperation ToMediaOperation(this MediaPlayState playState)
        {
            switch (playState)
            {
                case MediaPlayState.Play:
                    return MelviNor.Client.MeetingController.MediaOperation.Play;
                case MediaPlayState.Pause:
                case MediaPlayState.TitleEnd:
                    // The mapping is one-way: TitleEnd goes out as Pause and comes back as Pause,
                    // not TitleEnd.
                    return MelviNor.Client.MeetingController.MediaOperation.Pause;
                default:
                    return MelviNor.Client.MeetingController.MediaOperation.Unknown;
            }
        }
    }
}
