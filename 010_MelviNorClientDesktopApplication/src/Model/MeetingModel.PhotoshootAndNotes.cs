/*
 * Part of the meeting model plus several small data and helper classes. It replays the presenter's
 * stored navigation locally and turns photo requests and their results into success or failure
 * events. Shared notes are created through the meeting controller and private notes through the
 * REST API. It links server-side private notes to the meeting's files, builds the text box behind
 * each note text item with a hand-drawn caret, and for shared notes connects that box to an
 * operation network. Disposal unhooks event handlers and disposes the model's files.
 */
using log4net;
using Microsoft.Win32;
using ProtoBuf.Message;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Xml.Serialization;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.State;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.View.Controls.OTTextBox;
using MelviNor.Client.MeetingController;
using MelviNor.Client.MeetingController.Data;
using MelviNor.Client.MeetingController.EventArguments;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using VideoInformation;
using Xceed.Wpf.Toolkit;
using MessageBox = System.Windows.MessageBox;
using Note = MelviNor.Client.Desktop.Application.Model.Data.Note;
using NoteItem = MelviNor.Client.Desktop.Application.Model.Data.NoteItem;
using NotePage = MelviNor.Client.Desktop.Application.Model.Data.NotePage;
using NoteTextItem = MelviNor.Client.Desktop.Application.Model.Data.NoteTextItem;
using Color = System.Windows.Media.Color;
using AddNoteResult = MelviNor.Client.MeetingController.Data.AddNoteResult;

namespace MelviNor.Client.Desktop.Application.Model
{
    internal partial class MeetingModel :
        ModelBase,
        IAppShareModeEventListener,
        IDesktopCaptureEventListener,        
        IFootnoteController,
        ILinkEventListener,
        ILocalRecordController,
        IWV2AudioRecordingController,
        ISurveyClientController,
        ICollaborationEventListener,
        INotePageItemsEventListener,
        IPageGuideController,
        IFileOperationModelEventListener,
        ISyncAllEventListener,
        IChangeMeetingModeEventListener,
        ITOPageViewListener,
        VoiceEventListener,
        IMediaNavigateEventListener,
        IUserOperateEventListener,
        ILaserPointerEventListener,
        INavigateEventListener,
        INoteImageItemEventListener,
        INoteItemEventListener,
        IContentEventListener,
        INoteEventListener,
        INotePageEventListener,
        INoteTextItemEventListener,
        IToolbarController,
        IChatClientController,
        IBookmarkController
    {
        #region Fields

        /// <summary>
        /// One logger for the whole class, named after the declaring type and shared by every
        /// instance.
        /// </summary>
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);
        #endregion

        #region Navigation
        /// <summary>
        /// Replays the stored presenter state through the same handlers that incoming navigation
        /// uses, so the local view jumps to the presenter's file. presenterNavigateData.File is
        /// read without a null check, so this must only run after presenter navigation data has
        /// been recorded.
        /// </summary>
        public void SyncPresenter()
        {
            switch (presenterNavigateData.File.FileType)
            {
                // Documents pass the presenter's page, viewbox and freeze pane, so the view
                // matches down to zoom and scroll.
                case FileType.Document:
                    OnDocumentNavigationChanged(presenterNavigateData.File,
                        presenterNavigateData.Page.PageGuid,
                        presenterNavigateData.Viewbox,
                        presenterNavigateData.FreezePane);
                    break;

                // For media, the document handler is called first with Guid.Empty and Rect.Empty
                // so no page or viewbox is carried over; the media handler then applies play state
                // and position.
                case FileType.Media:
                    OnDocumentNavigationChanged(presenterNavigateData.File, Guid.Empty, Rect.Empty, null);
                    OnMediaNavigationChanged(presenterPlayState, presenterNavigateData.File, presenterPosition, true);
                    break;
                // Other file types leave the local view unchanged.
                default:
                    break;
            }
        }

        #endregion //Navigation

        /// <summary>
        /// The new sub-mode is stored and announced first, and only then are the stretch and
        /// file-operation modes recomputed, so those steps run with the updated mode.
        /// </summary>
        public void ChangeParticipantSubMode(SubMode subMode)
        {
            ParticipantMode.SubMode = subMode;
            OnPropertyChanged(nameof(ParticipantMode));

            SetIsStretchViewbox();
            SetFileOperationModelMode();
        }

        #region Dispose
        /// <summary>
        /// Handlers are removed before the files are disposed, so neither the screen capture model
        /// nor the voice control model calls into a half-disposed model. VoiceControlModel is
        /// checked because it may not exist.
        /// </summary>
        protected override void OnDispose()
        {
            repository.ScreenCaptureModel.Captured -= ScreenCaptureModel_Captured;
            if (VoiceControlModel != null)
            {
                VoiceControlModel.OnMessageReceived -= MCClient_VoicemeetingMessageReceived;
            }

            DisposeFiles();
            base.OnDispose();
        }

        /// <summary>
        /// Disposes every file in both collections; only Files is emptied afterwards.
        /// </summary>
        private void DisposeFiles()
        {
            foreach (var file in Files)
            {
                file.Dispose();
            }

            Files.Clear();

            foreach (var file in AddingFiles)
            {
                file.Dispose();
            }
        }
        #endregion
        #region UI

        /// <summary>
        /// The toolbar is offered only while the meeting status is Started.
        /// </summary>
        public bool CanShowToolbar =>
            MeetingStatus == MeetingStatusType.Started;
        /// <summary>
        /// These flags are fixed: private notes can always be shown and edited, share notes can be
        /// edited, and the share note and note buttons stay hidden.
        /// </summary>
        public bool CanShowPrivateNoteButton => true;

        public bool CanShowShareNoteButton { get => false; }
        public bool CanShowNoteButton { get => false; }
        public bool CanEditPrivateNote => true;
        public bool CanEditShareNote => true;
        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsReconnectWithDialog
        {
            get => isReconnectWithDialog;
            set
            {
                isReconnectWithDialog = value;
                OnPropertyChanged(nameof(IsReconnectWithDialog));
            }
        }
        public bool IsMeetingStarted
        {
            get => isMeetingStarted;
            set
            {
                isMeetingStarted = value;
                OnPropertyChanged(nameof(IsMeetingStarted));
            }
        }
        public bool IsProcessingOnDisconecctMeeting
        {
            get => isProcessingOnDisconecctMeeting;
            set
            {
                isProcessingOnDisconecctMeeting = value;
                OnPropertyChanged(nameof(IsProcessingOnDisconecctMeeting));
            }
        }

        #region Event
        /// <summary>
        /// Raises StartReconnectNotification with this model as sender and no further data.
        /// </summary>
        public void StartReconnect()
        {
            EventHandlerHelper.RaiseEvent(StartReconnectNotification, this);
        }
        #endregion
        #region Contents
        #region PhotoShoot
      

        /// <summary>
        /// Maps the device's reply to one event. Success raises PhotoShootSuccessNotification with
        /// the new file's guid; each known failure code raises PhotoShootFailedNotification with
        /// the matching reason. Any other code, for example NoRights, falls through to the generic
        /// failure with reason None. In every case the target participant's button is enabled again
        /// afterwards, because RequestPhotoshoot disabled it.
        /// </summary>
        private void mc_PhotoshootResultNotificationReceived(object sender, PhotoshootResultNotificationEventArgs e)
        {
            if (e.OperationResult == PhotoshootNotificationResult.Success)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootSuccessNotification, this, e.FileGuid);
            }
            else if (e.OperationResult == PhotoshootNotificationResult.CameraOff)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.CameraOff);
            }
            else if (e.OperationResult == PhotoshootNotificationResult.NoUploadPrivilege)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.NoUploadPrivilege);
            }
            else if (e.OperationResult == PhotoshootNotificationResult.OtherUploading)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.OtherUploading);
            }
            else if (e.OperationResult == PhotoshootNotificationResult.UploadFailed)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.UploadFailed);
            }
            else if (e.OperationResult == PhotoshootNotificationResult.NotJoinConferencing)
            {
                EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.NotJoinConferencing);
            }
            else
            {
                // No other values are supported.
                ShowPhotoshootFailedMessage();
            }

            // Restore PhotoShoot button.
            var participant = Participants.FirstOrDefault(p => p.ParticipantId == e.TargetParticipantId);
            // The participant may no longer be listed; then there is no button to restore.
            if (participant != null)
            {
                participant.PhotoshootButtonIsEnable = true;
            }
        }

        /// <summary>
        /// Reason None stands for a failure with no specific cause. It serves both the unmatched
        /// result codes and a refused request.
        /// </summary>
        public void ShowPhotoshootFailedMessage()
        {
            EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.None);
        }

        /// <summary>
        /// Lets other code show the same not-joined failure that a result notification would
        /// produce.
        /// </summary>
        public void ShowNotJoinConferencingMessage()
        {
            EventHandlerHelper.RaiseEvent(PhotoShootFailedNotification, this, PhotoShootOperationResultFailed.NotJoinConferencing);
        }

        /// <summary>
        /// Raises ShowPhotoShootFileEvent with the guid of the photo file to display.
        /// </summary>
        public void ShowNewPhotoshoot(Guid fileGuid)
        {
            EventHandlerHelper.RaiseEvent(ShowPhotoShootFileEvent, this, fileGuid);
        }

        public void ClosePhotoShootMessage()
        {
            EventHandlerHelper.RaiseEvent(ClosePhotoShootEvent, this);
        }
        private void mc_PhotoshootNotificationReceived(object sender, PhotoshootNotificationEventArgs e)
        {
            // Photo requests from other participants are only expected on another platform, so
            // this one is logged and the requester is told that no photo will come.
            App.logger.ErrorFormat($"Received PhotoshootNotification, it is not Android");
            // Guid.Empty is sent as the file, since no photo was taken here, together with the
            // NoRights result.
            MCClient.PhotoshootResult(e.SenderParticipantId, Guid.Empty, PhotoshootNotificationResult.NoRights);
        }

        /// <summary>
        /// Announces that the server accepted a photo request; the photo itself arrives later.
        /// </summary>
        public void RaiseRequestPhotoshootResponseSuccess()
        {
            EventHandlerHelper.RaiseEvent(RequestPhotoshootResponseSuccessNotification, this);
        }

        /// <summary>
        /// Asks the participant's device for a photo. The server's acceptance is shown; a refusal
        /// gives the button back and shows the failure. The photo itself comes as a
        /// PhotoshootResultNotification.
        /// </summary>
        public void RequestPhotoshoot(ParticipantBase participant)
        {
            // Disabling first stops a second request for the same participant while one is
            // pending.
            participant.PhotoshootButtonIsEnable = false;
            MCClient.RequestPhotoshoot(participant.ParticipantId, r =>
            {
                // On success the method returns early and leaves the button disabled; the later
                // result notification enables it again.
                if (r.OperationResult == ProtoBuf.Message.RequestPhotoshootResponse.RequestPhotoshootResult.Success)
                {
                    RaiseRequestPhotoshootResponseSuccess();
                    return;
                }
                participant.PhotoshootButtonIsEnable = true;
                ShowPhotoshootFailedMessage();
            });
        }

        #endregion
        #endregion // Cntents

        #region Note

        #region Bookmark

        /// <summary>
        /// The add-bookmark icon is always allowed.
        /// </summary>
        public bool CanDisplayAddBookmarkIcon
        {
            get
            {
                return true;
            }
        }
        #endregion
        #endregion // Note

        #region IToolbarController

        /// <summary>
        /// Plain stored value with no change notification.
        /// </summary>
        public MeetingRoomType RoomType { get; set; }

        #endregion

        #endregion //UI

        #region INotePageEventListener

        /// <summary>
        /// This model acts as its own note page listener.
        /// </summary>
        public INotePageEventListener NotePageEventListener => this;
        /// <summary>
        /// The generated name is stored on the note before either path runs. Share notes go through
        /// the meeting controller; private notes go through the REST API, either standalone or
        /// attached to the meeting's original file. On success NoteId is set before callBack(true),
        /// so the callback can already read it. On failure callBack(false) runs and NoteId is left
        /// as it was.
        /// </summary>
        public void CreateNote(Note note, Action<bool> callBack)
        {
            string noteName = CreateNewNoteName(note.OrignalFileId, note.NoteType);
            note.Name = noteName;

            if (note.NoteType == NoteType.Share)
            {
                MCClient.AddNote(noteName, note.OrignalFileId, new Action<AddNoteResponseEventArgs>(
                    r =>
                    {
                        // Any result other than Success counts as a failure, and no id is copied.
                        if (r.Result != AddNoteResult.Success)
                        {
                            callBack.Invoke(false);
                            return;
                        }

                        note.NoteId = r.NoteId;
                        callBack.Invoke(true);
                        return;
                    }
                ));
            }
            else
            {
                // The REST calls are scheduled on the UI dispatcher and awaited there, so
                // CreateNote returns before the note exists. The outcome reaches the caller only
                // through callBack.
                System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
                {
                    AsyncResult<NoteMeta> result;
                    // An independent note is created on its own; any other note is created and
                    // attached to this meeting and its original file in one call.
                    if (note.IsIndependentNote)
                    {
                        result = await apiService.CreateNote(noteName);
                    }
                    else
                    {
                        result = await apiService.CreateAndAttachNoteToMeeting(this.MeetingId.ToString(), note.OrignalFileId.ToString(), noteName, true);
                    }

                    if (result.HasError)
                    {
                        callBack.Invoke(false);
                        return;
                    }

                    // The server returns the id as a string, which is parsed into the note's Guid.
                    note.NoteId = new Guid(result.Result.NoteId);
                    callBack.Invoke(true);
                    return;
                });
            }
        }

        /// <summary>
        /// A failed request is logged as a warning and yields an empty sequence, so callers can
        /// enumerate the result without checking for null.
        /// </summary>
        public async Task<IEnumerable<NoteMeta>> FeachPrivateNoteList(Guid meetingGuid)
        {
            var result = await apiService.GetMeetingPersonalNotes(meetingGuid.ToString());
            if (result.HasError)
            {
                App.logger.WarnFormat("{0}: {1}", "Failed to Get Private Note", result.DisplayErrorMessage);
                return Enumerable.Empty<NoteMeta>();
            }

            return result.Result;
        }

        /// <summary>
        /// Copies the id and name of the first meta whose FileId equals the file's guid text into
        /// the file's current private note. The match is an exact string comparison against
        /// Guid.ToString(), which gives lowercase hyphenated text, so an id in another case or
        /// format won't match. notes must not be null.
        /// </summary>
        public void AttachPrivateNoteToFile(IEnumerable<NoteMeta> notes, FileBase file)
        {
            if (notes.Count() == 0)
            {
                return;
            }

            var noteFile = notes.FirstOrDefault(f => f.FileId == file.FileGuid.ToString());
            if (noteFile == null)
            {
                return;
            }

            var noteGuid = new Guid(noteFile.NoteId);
            file.CurrentPrivateNote.NoteId = noteGuid;
            file.CurrentPrivateNote.Name = noteFile.Name;
        }

        /// <summary>
        /// Links each private note meta to the meeting file with the same guid. Here the guids are
        /// parsed before comparing, so text formatting does not matter. Metas whose file is not in
        /// Files are logged and skipped.
        /// </summary>
        public void AttachPrivateNoteToFile(IEnumerable<NoteMeta> notes)
        {
            if (notes == null)
            {
                return;
            }

            foreach (var noteMeta in notes)
            {
                var fileId = new Guid(noteMeta.FileId);
                var noteId = new Guid(noteMeta.NoteId);

                var file = Files.FirstOrDefault(f => f.FileGuid == fileId);
                if (file == null)
                {
                    logger.ErrorFormat($"Can't find private note(id:{noteId}) from meeting(id:{MeetingId.ToString()}) files.");
                    continue;
                }

                // While the current private note is still being created, the server's id and name
                // go onto that note instead of adding a second note for the same file.
                if (file.CurrentPrivateNote.CreateStatus == CreateStatus.Creating)
                {
                    file.CurrentPrivateNote.NoteId = noteId;
                    file.CurrentPrivateNote.Name = noteMeta.Name;
                    continue;
                }

                // Otherwise a new private note is built that covers every page of the file, and it
                // is appended to the file's PrivateNotes.
                var newNote = new Note(
                    fileId,
                    noteId,
                    file.Pages.Select(p => p.PageGuid),
                    NoteType.Private,
                    apiService,
                    this,
                    new NoteController(apiService),
                    NoteControlType.Client,
                    null, null, false, null, null)
                {
                    Name = noteMeta.Name,
                };
                file.PrivateNotes.Add(newNote);
            }
        }
        #endregion //INotePageEventListener

        #region INoteItemEventListener
        /// <summary>
        /// The note item notifications are accepted but do nothing here.
        /// </summary>
        public void OnNoteItemCreated(NoteItem sender)
        {
        }

        public void OnNoteItemDeleted(NoteItem sender)
        {
        }

        public void OnNoteItemCreatedReceived(ProtoBuf.Message.NoteItem message)
        {
        }
        #endregion
        /////////////////////////////////
        // INoteTextItemEventListener
        /////////////////////////////////
        #region INoteTextItemEventListener
        public INoteTextItemEventListener TextItemEventListener => this;
        #endregion 
        #region INoteImageItemEventListener
        #region 204 NoteImageItem
        /// <summary>
        /// This model also acts as its own image item listener.
        /// </summary>
        public INoteImageItemEventListener ImageItemEventListener => this;
        #endregion
        #endregion //INoteImageItemEventListener

        /////////////////////////////////
        // INotePageEventListener
        /////////////////////////////////
        #region INotePageEventListener
        public void OnNotePageCreated(NotePage page)
        {
        }
        #endregion

        #region INoteTextItemEventListener
        /// <summary>
        /// 210. NoteText
        /// </summary>
        public void OnNoteTextItemCreated(NoteTextItem sender, string text)
        {
            // The custom caret is pulled back by this amount when it would fall past the right
            // edge. For example, with ActualWidth 200 and a caret rect ending at 203,
            // CustomCaretLeft becomes 199.
            const double borderWidth = 1d;

            // sender.Parent.Parent is the note that owns the item's page. Private notes get a
            // plain WPF TextBox edited locally. Share notes get a TOOTTextBox wired to an
            // operation network. Any other note type gets no text box.
            switch (sender.Parent.Parent.NoteType)
            {
                case NoteType.Private:
                    var textBox = new System.Windows.Controls.TextBox();
                    textBox.TextWrapping = TextWrapping.Wrap;
                    textBox.AcceptsReturn = true;
                    textBox.AcceptsTab = true;
                    textBox.BorderThickness = new Thickness(0);
                    // The native caret is hidden; the item draws its own caret from
                    // CustomCaretLeft, CustomCaretTop and CustomCaretVisibility.
                    textBox.CaretBrush = Brushes.Transparent;

                    // Handled events.
                    textBox.TextChanged += (o, s) =>
                    {
                        // Every text change is copied into the item and marks the page as being
                        // edited.
                        sender.Text = textBox.Text;
                        notePageItemsEditListener.IsEditing = true;
                    };

                    textBox.PreviewKeyDown += (o, s) =>
                    {
                        // Keys consumed by an input method arrive as ImeProcessed; these also mark
                        // the page as being edited.
                        if (s.Key == Key.ImeProcessed)
                        {
                            notePageItemsEditListener.IsEditing = true;
                        }
                    };

                    // Custom caret handling.
                    textBox.SelectionChanged += (s, o) =>
                    {
                        // GetRectFromCharacterIndex can give infinite coordinates before layout,
                        // and those are skipped so the caret keeps its last position. A caret
                        // inside the width uses its own X; one past the right edge is clamped to
                        // ActualWidth minus the border. A rect ending exactly at ActualWidth
                        // matches neither branch and leaves the left position unchanged.
                        var rect = textBox.GetRectFromCharacterIndex(textBox.CaretIndex);
                        if (!double.IsInfinity(rect.X) && rect.Right < textBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = rect.X;
                        }
                        else if (rect.Right > textBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = textBox.ActualWidth - borderWidth;
                        }
                        if (!double.IsInfinity(rect.Y))
                        {
                            sender.CustomCaretTop = rect.Y;
                        }
                    };
                    // The same calculation runs on resize, so the caret follows text that rewraps.
                    textBox.SizeChanged += (s, o) =>
                    {
                        var rect = textBox.GetRectFromCharacterIndex(textBox.CaretIndex);
                        if (!double.IsInfinity(rect.X) && rect.Right < textBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = rect.X;
                        }
                        else if (rect.Right > textBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = textBox.ActualWidth - borderWidth;
                        }
                        if (!double.IsInfinity(rect.Y))
                        {
                            sender.CustomCaretTop = rect.Y;
                        }
                    };
                    // The custom caret is shown only while the box has focus.
                    textBox.LostFocus += (s, o) =>
                    {
                        sender.CustomCaretVisibility = Visibility.Collapsed;
                    };
                    textBox.GotFocus += (s, o) =>
                    {
                        sender.CustomCaretVisibility = Visibility.Visible;
                    };
                    // Initial text is set after the handlers are attached, so TextChanged copies
                    // it into the item. IsEditing is then reset so that loading existing text does
                    // not count as an edit. Null or empty text leaves the box empty and the flag
                    // untouched.
                    if (!string.IsNullOrEmpty(text))
                    {
                        textBox.Text = text;
                        notePageItemsEditListener.IsEditing = false;
                    }

                    // The box is handed to the item only once it is fully configured.
                    sender.TextBox = textBox;
                    break;

                case NoteType.Share:
                    var otTextBox = new TOOTTextBox();
                    // The network gets the note id, page guid and item id that identify this text
                    // item, plus this model and the box it serves.
                    var network = new OTClientNetworkService(sender.Parent.Parent.NoteId, sender.Parent.PageGuid, sender.Id, this, otTextBox);

                    // Handled events.
                    otTextBox.TextChanged += (o, s) =>
                    {
                        // Shared boxes only copy text into the item; unlike private boxes, they
                        // don't set the editing flag.
                        sender.Text = otTextBox.Text;
                    };

                    // Custom caret handling.
                    otTextBox.SelectionChanged += (s, o) =>
                    {
                        var rect = otTextBox.GetRectFromCharacterIndex(otTextBox.CaretIndex);
                        if (!double.IsInfinity(rect.X) && rect.Right < otTextBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = rect.X;
                        }
                        else if (rect.Right > otTextBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = otTextBox.ActualWidth - borderWidth;
                        }
                        if (!double.IsInfinity(rect.Y))
                        {
                            sender.CustomCaretTop = rect.Y;
                        }
                    };
                    otTextBox.SizeChanged += (s, o) =>
                    {
                        var rect = otTextBox.GetRectFromCharacterIndex(otTextBox.CaretIndex);
                        if (!double.IsInfinity(rect.X) && rect.Right < otTextBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = rect.X;
                        }
                        else if (rect.Right > otTextBox.ActualWidth)
                        {
                            sender.CustomCaretLeft = otTextBox.ActualWidth - borderWidth;
                        }
                        if (!double.IsInfinity(rect.Y))
                        {
                            sender.CustomCaretTop = rect.Y;
                        }
                    };
                    otTextBox.LostFocus += (s, o) =>
                    {
                        sender.CustomCaretVisibility = Visibility.Collapsed;
                    };
                    otTextBox.GotFocus += (s, o) =>
                    {
                        sender.CustomCaretVisibility = Visibility.Visible;
                    };

                    otTextBox.TextWrapping = TextWrapping.Wrap;
                    otTextBox.AcceptsReturn = true;
                    otTextBox.AcceptsTab = true;
                    otTextBox.BorderThickness = new Thickness(0);
                    otTextBox.CaretBrush = Brushes.Transparent;

                    // The starting text goes into the item, not into the box. The box gets its
                    // network before it is attached to the item.
                    sender.Text = text;
                    otTextBox.SetNetwork(network);

                    sender.TextBox = otTextBox;

                    // Connect runs last, after the box has its network and the item holds the box.
                    network.Connect();
                    break;
            }
        }

        /// <summary>
        /// The message is handed to the UI dispatcher with BeginInvoke, so
        /// OnTextOperationMessageReceived runs on the UI thread without blocking the thread that
        /// received the message.
        /// </summary>
        private void MCClient_TextOperationMessageReceived(object sender, Handlable<TextOperationMessage> e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(
            new Action(() =>
            {
                OnTextOperationMessageReceived(e.Args);
            }));
        }

        /// <summary>
        /// Passes the message to the meeting controller client unchanged.
        /// </summary>
        public void SendTextOperationMessage(TextOperationMessage message)
        {
            MCClient.SendTextOperationMessage(message);
        }

        /// <summary>
        /// Deleting an item disposes it, which releases its text box resources.
        /// </summary>
        public void OnNoteTextItemDeleted(NoteTextItem sender)
        {
            sender.Dispose();
        }

        /// <summary>
        /// Font size, color and size changes need no model-side action and are ignored.
        /// </summary>
        public void OnNoteTextItemFontSizeChanged(NoteTextItem sender, int oldSize, int Size)
        {

        }

        public void OnNoteTextItemFontColorChanged(NoteTextItem sender, Color oldColor, Color newColor)
        {

        }

        public void OnNoteTextItemBackgroundColorChanged(NoteTextItem sender, Color oldColor, Color newColor)
        {

        }

        public void OnNoteTextItemMaxWidthChanged(NoteTextItem sender, double oldMaxWidth, double newMaxWidth)
        {

        }

        public void OnNoteTextItemMaxHeightChanged(NoteTextItem sender, double oldMaxHeight, double newMaxHeight)
        {

        }
        #endregion
    }

    #region Data
    #region Contents
    #region Desktop Share
    /// <summary>
    /// Pairs a captured desktop file, whose id is Guid.Empty until it is set, with its note.
    /// </summary>
    internal class DesktopShareCaptured
    {
        public Guid DesktopFileID { get; set; } = Guid.Empty;
        public Note DesktopNote { get; set; }
    }
    #endregion
    #endregion
    #region Desktop Capture
    /// <summary>
    /// Records who asked for a remote desktop capture, the resulting capture guid (Guid.Empty until
    /// known) and the notification result.
    /// </summary>
    public class RemoteDesktopCaptureRequester
    {
        public ParticipantBase RequesterParticipant { get; set; }
        public Guid MainDesktopCapturedGuid { get; set; } = Guid.Empty;
        public DesktopCaptureNotificationResult DesktopCaptureResult { get; set; }
    }
    #endregion
    #region Survey
    /// <summary>
    /// Survey controller that does nothing. Its event accessors ignore subscribers, so no handler
    /// ever runs, and its Raise methods have empty bodies.
    /// </summary>
    public class DefaultSurveyClientController : ISurveyClientController
    {
        public DefaultSurveyClientController()
        {

        }
        public event EventHandler<Guid> StartSurveyNotification { add { } remove { } }
        public event EventHandler<Guid> EndSurveyNotification { add { } remove { } }
        public event EventHandler<Guid> ShowSummaryNotification { add { } remove { } }
        public event EventHandler<Guid> CloseSummaryNotification { add { } remove { } }

        /// <summary>
        /// Each request method returns null.
        /// </summary>
        public System.Threading.Tasks.Task<StartSurveyResponseEventArgs> StartSurveyRequestAsync(Guid questionId)
        {
            return null;
        }

        public System.Threading.Tasks.Task<EndSurveyResponseEventArgs> EndSurveyRequestAsync(Guid questionId)
        {
            return null;
        }

        public System.Threading.Tasks.Task<ShowSummaryResponseEventArgs> ShowSummaryRequestAsync(Guid questionId)
        {
            return null;
        }

        public System.Threading.Tasks.Task<CloseSummaryResponseEventArgs> CloseSummaryRequestAsync(Guid questionId)
        {
            return null;
        }
        public string MeetingOrRoomID { get; set; }
        public bool IsFacilitator { get; set; }
        public bool IsFromRoom { get; set; }
        public bool IsClosedRoom { get; set; }

        public void RaiseAnswerNotification(AnswerResultNotificationEventArgs args) { }
        public void RaiseStartSurveyErrorResponseNotification(StartSurveyResponseEventArgs args) { }
        public void RaiseEndSurveyErrorResponseNotification(EndSurveyResponseEventArgs args) { }
        public void RaiseShowSummaryErrorResponseNotification(ShowSummaryResponseEventArgs args) { }
        public void RaiseCloseSummaryErrorResponseNotification(CloseSummaryResponseEventArgs args) { }
        public void RaiseMaxSelectableOptionReachedNotification(string msg) { }

    }
    #endregion
    #region Slideshow
    /// <summary>
    /// Single shared instance. It provides viewbox math and page scale storage through whichever
    /// API service the caller passes in.
    /// </summary>
    internal class PageScaleManager
    {
        private static PageScaleManager instance = new PageScaleManager();
        public static PageScaleManager Instance
        {
            get { return instance; }
        }

        /// <summary>
        /// Builds a square viewbox of side 1/scale centred on (0.5, 0.5) in unit page coordinates.
        /// Scale 2 gives width 0.5 and rect (0.25, 0.25, 0.5, 0.5); scale 0.5 gives width 2 and
        /// rect (-0.5, -0.5, 2, 2). Scale 0 returns the full unit page instead of dividing by zero.
        /// Expects a non-negative scale.
        /// </summary>
        public static Rect CreateViewbox(double scale)
        {
            if (scale == 0.0)
            {
                return new Rect(0, 0, 1, 1);
            }

            double width = 1.0 / scale;

            return new Rect((-width) / 2.0 + .5, (-width) / 2.0 + .5, width, width);
        }

        /// <summary>
        /// The save is given 60 seconds. A timeout returns false; other exceptions reach the
        /// caller; otherwise the server's boolean result is returned.
        /// </summary>
        public async Task<bool> PutPageScale(IAPIService apiService, Guid pageGuid, double scale)
        {
            try
            {
                var result = await apiService.PutPageScale(pageGuid.ToString(), scale)
                    .WithTimeout(TimeSpan.FromSeconds(60));
                return result.Result;
            }
            catch (TimeoutException)
            {
                return false;
            }
        }
        /// <summary>
        /// Has no timeout. Any exception yields 1.0, the unscaled default.
        /// </summary>
        public async Task<double> GetPageScale(IAPIService apiService, Guid pageGuid)
        {
            double retValue = 1.0;
            try
            {
                var result = await apiService.GetPageScale(pageGuid.ToString());
                return result.Result;
            }
            catch (Exception)
            {
                return retValue;
            }
        }
    }
    #endregion
    #region ContentsView
    /// <summary>
    /// Button name constants identify the overlap buttons; the two arrays are set from outside.
    /// </summary>
    public class SpecialContentsViewDef
    {
        public const string Button_Return_Name = "return";
        public const string Button_InitialPosition_Name = "initialposition";
        public const string Button_ActualSizeDisplay_Name = "actualsizedisplay";
        public const string Button_FootnoteDisplay_Name = "footnotedisplay";
        public const string Button_ShareNoteSwitch_Name = "sharenoteswitch";

        public SpecialContent[] SpecialContentList { get; set; }
        public ButtonContent[] OverlapButtonsContent { get; set; }
        /// <summary>
        /// True when any special content entry is marked as home.
        /// </summary>
        public bool HasHomeDef => SpecialContentList.FirstOrDefault(de => de.IsHome) != null;
    }
    #endregion
    #endregion
}
