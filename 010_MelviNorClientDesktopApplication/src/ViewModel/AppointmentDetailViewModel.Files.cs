using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.DragDrop;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The files of the meeting on its edit screen: the two lists (meeting files and reference
    /// files), adding them (library, disk, web capture, desktop capture, whiteboard), their
    /// restrictions, their order, and viewing them.
    /// </summary>
    internal partial class AppointmentDetailViewModel
    {
        #region File lists

        /// <summary>
        /// One row per file of the meeting, in the meeting's order.
        /// </summary>
        private void ResetFileViewModels()
        {
            FillFileViewModels(AppointmentFileViewModels, Appointment.Files);
            FillFileViewModels(AppointmentReferenceFileViewModel, Appointment.ReferenceFiles);
            updateFileAccessRights();
        }

        private void FillFileViewModels(InterObservable<AppointmentFileViewModel> rows, IEnumerable<FileBase> files)
        {
            // Iterates a copy of the rows; the collection is cleared only after every row is
            // unhooked and disposed.
            foreach (var row in rows.ToList())
            {
                // Unhooked before disposal, so an old row can no longer reach RemoveFileRow and
                // change the meeting's lists.
                row.Deleted -= FileViewModel_Deleted;
                row.Dispose();
            }

            rows.Clear();
            foreach (var file in files)
            {
                rows.Add(CreateFileViewModel(file));
            }
        }

        private AppointmentFileViewModel CreateFileViewModel(FileBase file)
        {
            var row = new AppointmentFileViewModel(file) { IsDraggable = isEnableDrag };
            row.Deleted += FileViewModel_Deleted;
            return row;
        }

        /// <summary>
        /// A file deleted from the library leaves the meeting.
        /// </summary>
        private void FileViewModel_Deleted(object sender, EventArgs e)
        {
            var row = (AppointmentFileViewModel)sender;
            RemoveFileRow(row);
        }

        private void AddFile(FileBase file, bool isReferenceFile)
        {
            if (isReferenceFile)
            {
                // A file already in the list with the same FileGuid is skipped silently, unless
                // that entry is still an UploadFile placeholder. So a placeholder never blocks
                // adding the same file again, and both entries stay. A skipped file also skips the
                // access-rights update below.
                if (Appointment.ReferenceFiles.Any(f => f.FileGuid == file.FileGuid && !(f is UploadFile)))
                {
                    return;
                }

                Appointment.ReferenceFiles.Add(file);
                AppointmentReferenceFileViewModel.Add(CreateFileViewModel(file));
            }
            else
            {
                // Same duplicate rule as for reference files: a match on FileGuid against an entry
                // that is not an UploadFile ends the call with nothing added.
                if (Appointment.Files.Any(f => f.FileGuid == file.FileGuid && !(f is UploadFile)))
                {
                    return;
                }

                Appointment.Files.Add(file);
                AppointmentFileViewModels.Add(CreateFileViewModel(file));
            }

            updateFileAccessRights();
        }

        private void RemoveFileRow(AppointmentFileViewModel row)
        {
            row.Deleted -= FileViewModel_Deleted;
            // A row is looked for in the reference list first, then in the meeting list. Only the
            // list that held it loses the file. A row in neither list is still unhooked and
            // disposed.
            if (AppointmentReferenceFileViewModel.Remove(row))
            {
                Appointment.ReferenceFiles.Remove(row.File);
            }
            else if (AppointmentFileViewModels.Remove(row))
            {
                Appointment.Files.Remove(row.File);
            }

            row.Dispose();
        }

        /// <summary>
        /// The order of the rows (the user may have rearranged them) becomes the meeting's.
        /// </summary>
        private void ApplyFileOrder()
        {
            ReorderLike(Appointment.Files, AppointmentFileViewModels.Select(r => r.File).ToList());
            ReorderLike(Appointment.ReferenceFiles, AppointmentReferenceFileViewModel.Select(r => r.File).ToList());
        }

        private static void ReorderLike(InterObservable<FileBase> files, IList<FileBase> order)
        {
            for (int i = 0; i < order.Count; i++)
            {
                // Files missing from the list are skipped. Example: files [A,B,C] with order
                // [C,A,B] moves C from 2 to 0, giving [C,A,B]; A and B are then already in place.
                int current = files.IndexOf(order[i]);
                if (current >= 0 && current != i)
                {
                    files.Move(current, i);
                }
            }
        }

        /// <summary>
        /// The rows may be dragged only in reorder mode, and nothing stays ticked there.
        /// </summary>
        private void UpdateFileViewModelState(bool enableDrag)
        {
            foreach (var row in AppointmentFileViewModels.Concat(AppointmentReferenceFileViewModel))
            {
                row.IsDraggable = enableDrag;
                if (enableDrag)
                {
                    // Ticks are cleared on entering reorder mode, so commands that need a
                    // selection are disabled while rows move.
                    row.IsSelected = false;
                }
            }

            if (!enableDrag)
            {
                // Leaving reorder mode commits the dragged order to the meeting.
                ApplyFileOrder();
            }
        }

        /// <summary>
        /// A facilitator may open any file of the meeting, even one confidential to others.
        /// </summary>
        private void updateFileAccessRights()
        {
            // Only for a loaded meeting and a facilitator. File types other than the three below
            // keep their rights.
            if (!isLoaded || Appointment == null || CurrentUserMeetingRole != MeetingRoleType.Facilitator)
            {
                return;
            }

            foreach (var file in Appointment.Files.Concat(Appointment.ReferenceFiles))
            {
                if (file is DocumentFile)
                {
                    ((DocumentFile)file).SetPreviewRights();
                }
                else if (file is NoteFile)
                {
                    ((NoteFile)file).SetAccessRights();
                }
                else if (file is ErrorFile)
                {
                    ((ErrorFile)file).SetAccessRights();
                }
            }
        }

        private IEnumerable<AppointmentFileViewModel> GetSelectedFileVM()
        {
            // A materialised snapshot, so callers may unselect or remove rows while looping over
            // it.
            return AppointmentFileViewModels.Where(f => f.IsSelected).ToList();
        }

        private IEnumerable<AppointmentFileViewModel> GetSelectedReferenceFileVM()
        {
            return AppointmentReferenceFileViewModel.Where(f => f.IsSelected).ToList();
        }

        private bool AnySelectedFileVM()
        {
            return AppointmentFileViewModels != null && AppointmentFileViewModels.Any(f => f.IsSelected);
        }

        private bool AnySelectedReferenceFileVM()
        {
            return AppointmentReferenceFileViewModel != null && AppointmentReferenceFileViewModel.Any(f => f.IsSelected);
        }

        private IEnumerable<AppointmentFileViewModel> SelectedRowsOfCurrentTab
        {
            get { return isReferenceFileListDisplayed ? GetSelectedReferenceFileVM() : GetSelectedFileVM(); }
        }

        private void SelectUnselectAllFilesInCurrentTab(bool isSelected)
        {
            var rows = isReferenceFileListDisplayed ? AppointmentReferenceFileViewModel : AppointmentFileViewModels;
            foreach (var row in rows)
            {
                row.IsSelected = isSelected;
            }
        }

        /// <summary>
        /// Sorts the list shown by the column whose name is the parameter (FileName, FileSize,
        /// UploadAt, OwnerDispalyName); the same column again reverses the order.
        /// </summary>
        private void SortFileListView(object parameter)
        {
            string column = parameter as string;
            if (string.IsNullOrEmpty(column))
            {
                return;
            }

            // The same column while ascending switches to descending; anything else starts
            // ascending. FileName, FileName, FileName gives ascending, descending, ascending. The
            // raw name is stored, so "Date" after "UploadAt" counts as a new column.
            _sortDirection = column == _sortColumn && _sortDirection == ListSortDirection.Ascending
                ? ListSortDirection.Descending
                : ListSortDirection.Ascending;
            _sortColumn = column;

            var rows = isReferenceFileListDisplayed ? AppointmentReferenceFileViewModel : AppointmentFileViewModels;
            Func<AppointmentFileViewModel, object> key;
            // "Date" and "Owner" are aliases. An unknown column name sorts by file name.
            switch (column)
            {
                case "FileSize":
                    key = r => r.File.FileSize;
                    break;
                case "UploadAt":
                case "Date":
                    key = r => r.File.UploadAt;
                    break;
                case "Owner":
                case "OwnerDispalyName":
                    key = r => r.File.OwnerDispalyName;
                    break;
                default:
                    key = r => r.File.FileName;
                    break;
            }

            var sorted = _sortDirection == ListSortDirection.Ascending ? rows.OrderBy(key).ToList() : rows.OrderByDescending(key).ToList();
            // sorted is a finished list, so the moves cannot disturb it. Positions before i are
            // already final, so each found index is at least i.
            for (int i = 0; i < sorted.Count; i++)
            {
                int current = rows.IndexOf(sorted[i]);
                if (current != i)
                {
                    rows.Move(current, i);
                }
            }

            // A sort also becomes the meeting's file order, not only the view's.
            ApplyFileOrder();
        }

        /// <summary>
        /// Files dragged from the desktop may be dropped on the list while files may be added.
        /// </summary>
        private void OnDragOver2FileList(DropInfo dropInfo)
        {
            dropInfo.Effects = IsAddFile && dropInfo.Data != null && dropInfo.Data.GetDataPresent(DataFormats.FileDrop)
                ? DragDropEffects.Copy
                : DragDropEffects.None;
        }

        private void OnDrop2FileList(DropInfo dropInfo)
        {
            // Rechecked on drop because the state may have changed since the drag-over.
            if (!IsAddFile || dropInfo.Data == null || !dropInfo.Data.GetDataPresent(DataFormats.FileDrop))
            {
                return;
            }

            foreach (var path in (string[])dropInfo.Data.GetData(DataFormats.FileDrop))
            {
                // Paths that are not existing files, such as folders, are skipped.
                if (System.IO.File.Exists(path))
                {
                    // Drops go to the reference files only when that tab is shown and reference
                    // files are enabled; otherwise they go to the meeting files.
                    Upload(path, isReferenceFileListDisplayed && IsReferenceFileEnabled);
                }
            }
        }

        #endregion

        #region Adding files

        /// <summary>
        /// The user's right to add files to the meeting shown.
        /// </summary>
        public bool IsAddFile
        {
            get
            {
                // isLoaded is checked first, so Appointment.Status is read only once the meeting
                // is loaded. Adding is also off in reorder mode and for an obsolete meeting.
                return isLoaded && !isEnableDrag && Appointment.Status != AppointmentStatusType.Obsolete
                    && IsFacilitatorOrOrganizer && IsLimitedUserCanEditMeeting;
            }
        }

        public Visibility WebCaptureButtonVisibility
        {
            get { return configModel.IsEnableWebCapture ? Visibility.Visible : Visibility.Collapsed; }
        }

        public ICommand AddFilesFromContentCommand
        {
            get
            {
                return addFilesFromContentCommand ?? (addFilesFromContentCommand = new RelayCommand(p =>
                {
                    var existing = isReferenceFileListDisplayed ? Appointment.ReferenceFiles : Appointment.Files;
                    // A new meeting passes no meeting id.
                    AddFilesFromContentViewModel.ResetFile(existing, true, Appointment.IsNew ? (Guid?)null : Appointment.MeetingId);
                    AddFilesFromContentViewModel.IsVisible = true;
                }, p => IsAddFile && IsVisibleAddFilesFromContent));
            }
        }

        /// <summary>
        /// The files ticked in the library join the list shown.
        /// </summary>
        private void AddFilesFromLibrary(IEnumerable<SelectableFileViewModel> selected)
        {
            bool isReferenceFile = isReferenceFileListDisplayed && IsReferenceFileEnabled;
            foreach (var file in selected.Select(s => s.File))
            {
                AddFile(file, isReferenceFile);
            }
        }

        public ICommand AddFilesFromLocalCommand
        {
            get
            {
                return addFilesFromLocalCommand ?? (addFilesFromLocalCommand = new RelayCommand(p =>
                {
                    bool isReferenceFile = isReferenceFileListDisplayed && IsReferenceFileEnabled;
                    string filter = isReferenceFile ? configModel.ReferenceFileFilter : configModel.SupportedFileExtension;
                    var files = UploadFile.UploadFiles(Repository, filter, f =>
                    {
                        // Every uploaded file is owned by the current user; the callback always
                        // reports true.
                        f.OwnerId = currentUserId;
                        return Task.FromResult(true);
                    }, isReferenceFile);
                    foreach (var file in files)
                    {
                        AddFile(file, isReferenceFile);
                    }
                }, p => IsAddFile));
            }
        }

        /// <summary>
        /// Uploads the file at path to the user's library and adds it to the meeting (the
        /// converted file replaces the placeholder when the upload is done).
        /// </summary>
        private FileBase Upload(string path, bool isReferenceFile = false)
        {
            var file = UploadFile.Upload(path, Repository, f =>
            {
                f.OwnerId = currentUserId;
                return Task.FromResult(true);
            }, isReferenceFile);
            AddFile(file, isReferenceFile);
            return file;
        }

        /// <summary>
        /// A capture of the desktop taken from this screen joins the files.
        /// </summary>
        public void UploadDesktopImage(string path)
        {
            Upload(path, isReferenceFileListDisplayed && IsReferenceFileEnabled);
        }

        public ICommand RemoveFilesCommand
        {
            get
            {
                return removeFilesCommand ?? (removeFilesCommand = new RelayCommand(async p =>
                {
                    var rows = SelectedRowsOfCurrentTab.ToList();
                    // One upload still in progress anywhere in the selection cancels the whole
                    // removal, and nothing is removed.
                    if (rows.Any(r => r.File is UploadFile))
                    {
                        await DialogManager.ShowMessageAsync(Strings.Meeting_Ongoing_DeleteFile);
                        return;
                    }

                    // rows is a separate list, so removing rows from the collections while looping
                    // is allowed.
                    foreach (var row in rows)
                    {
                        RemoveFileRow(row);
                    }
                }, p => IsAddFile && (isReferenceFileListDisplayed ? AnySelectedReferenceFileVM() : AnySelectedFileVM())));
            }
        }

        public ICommand SetConfidentialCommand
        {
            get
            {
                return setConfidentialCommand ?? (setConfidentialCommand = new RelayCommand(p =>
                {
                    foreach (var row in SelectedRowsOfCurrentTab)
                    {
                        row.IsSelected = false;
                        row.File.IsConfidential = true;
                        row.File.FileProhibition = FileProhibition.Confidential;
                    }
                }, p => SetNoneCommand.CanExecute(p)));
            }
        }

        /// <summary>
        /// The selected files may not be shared (shown to everyone) in the meeting.
        /// </summary>
        public ICommand SetShareForbiddenCommand
        {
            get
            {
                return setShareForbiddenCommand ?? (setShareForbiddenCommand = new RelayCommand(p =>
                {
                    foreach (var row in SelectedRowsOfCurrentTab)
                    {
                        row.IsSelected = false;
                        row.File.ShareEnabled = false;
                    }
                }, p => IsShareEnabled && SetNoneCommand.CanExecute(p)));
            }
        }

        public ICommand ShowTileViewCommand
        {
            get { return showTileViewCommand ?? (showTileViewCommand = new RelayCommand(p => IsTileViewDisplayed = !IsTileViewDisplayed)); }
        }

        public ICommand ShowFileTileViewCommand
        {
            get { return showFileTileViewCommand ?? (showFileTileViewCommand = new RelayCommand(p => IsFileTileViewDisplayed = !IsFileTileViewDisplayed)); }
        }

        /// <summary>
        /// The download prohibitions of the file given.
        /// </summary>
        public ICommand FilePropertySettingCommand
        {
            get
            {
                return filePropertySettingCommand ?? (filePropertySettingCommand = new RelayCommand(async p =>
                {
                    var file = p as FileBase ?? (p as AppointmentFileViewModel)?.File;
                    if (file == null)
                    {
                        return;
                    }

                    // The flag disables the command through its CanExecute while the panel is
                    // open. Both exits reset it and requery, so the command becomes available
                    // again.
                    isUpdatingFileProperty = true;
                    filePropertyPanelVM = new FilePropertyPanelViewModel(Repository);
                    // When the file cannot be set, no dialog is shown and the panel is released at
                    // once.
                    if (!await filePropertyPanelVM.SetFile(file))
                    {
                        filePropertyPanelVM.Dispose();
                        filePropertyPanelVM = null;
                        isUpdatingFileProperty = false;
                        CommandManager.InvalidateRequerySuggested();
                        return;
                    }

                    filePropertyPanelVM.PanelVisibility = Visibility.Visible;
                    await DialogManager.ShowMessageAsync(new FilePropertyDialog(System.Windows.Application.Current.MainWindow as TOWindow, filePropertyPanelVM));
                    filePropertyPanelVM.Dispose();
                    filePropertyPanelVM = null;
                    isUpdatingFileProperty = false;
                    CommandManager.InvalidateRequerySuggested();
                }, p => !isUpdatingFileProperty && isLoaded && (p is FileBase || p is AppointmentFileViewModel)));
            }
        }

        /// <summary>
        /// Whiteboards are added to saved meetings and rooms only (the server creates them in
        /// place), from the file list.
        /// </summary>
        private void AddWhiteboardDisplay()
        {
            // A room's editor hands whiteboard adding to its own handler. Otherwise only the
            // button's visibility is updated: it shows in edit view, on the meeting files tab,
            // while files may be added.
            if (RoomAddWhiteboardDisplay != null)
            {
                RoomAddWhiteboardDisplay();
                return;
            }

            AddWhiteboardButtonVisibility = CurrentViewType == ViewType.Edit && !isReferenceFileListDisplayed && IsAddFile
                ? Visibility.Visible
                : Visibility.Collapsed;
        }

        public ICommand AddWhiteboardCommand
        {
            get
            {
                return addWhiteboardCommand ?? (addWhiteboardCommand = new RelayCommand(async p =>
                {
                    var window = System.Windows.Application.Current.MainWindow as TOWindow;
                    AddWhiteboardVM = new AddWhiteboardPanelViewModel(Repository, OnWhiteboardAdded);
                    await DialogManager.ShowMessageAsync(window, new AddWhiteboardDialog(window, AddWhiteboardVM));
                }, p => isLoaded && !isEnableDrag && CurrentViewType == ViewType.Edit));
            }
        }

        private void OnWhiteboardAdded(bool succeeded, FileMeta whiteboard)
        {
            if (!succeeded || whiteboard == null)
            {
                return;
            }

            var file = FileBase.FromMeta(whiteboard, Repository.ApiService);
            // Whiteboards always join the meeting files, never the reference files.
            AddFile(file, false);
            // The whiteboard is also put into originalAppointment because the server has already
            // created it in place. ViewCommand therefore treats it as saved and opens it in a
            // window of its own.
            originalAppointment.Files.Add(file);
            RoomAddedWhiteboard?.Invoke(whiteboard);
        }

        #endregion

        #region Web capture

        public void AddEventHandlerForWebPageCapture()
        {
            // Removing first means repeated calls leave exactly one subscription; removing a
            // handler that is not attached does nothing.
            Repository.WebPageCaptureModel.ImagePathNotificationForEditMeetingOrRoom -= WebPageCaptureModel_ImagePathNotificationForEditMeetingOrRoom;
            Repository.WebPageCaptureModel.ImagePathNotificationForEditMeetingOrRoom += WebPageCaptureModel_ImagePathNotificationForEditMeetingOrRoom;
        }

        public void RemoveEventHandlerForWebPageCapture()
        {
            Repository.WebPageCaptureModel.ImagePathNotificationForEditMeetingOrRoom -= WebPageCaptureModel_ImagePathNotificationForEditMeetingOrRoom;
        }

        /// <summary>
        /// This editor takes the captures to come (another editor may have had them).
        /// </summary>
        private void PrepareWebPageCaptureWindow()
        {
            AddEventHandlerForWebPageCapture();
        }

        private void WebPageCaptureModel_ImagePathNotificationForEditMeetingOrRoom(object sender, string path)
        {
            // Captures arriving before the meeting is loaded are ignored.
            if (string.IsNullOrEmpty(path) || !isLoaded)
            {
                return;
            }

            // The capture model's flag picks the list, but reference files are still used only if
            // they are enabled.
            Upload(path, Repository.WebPageCaptureModel.IsReferenceFile && IsReferenceFileEnabled);
        }

        #endregion

        #region Viewing files and bookmarks

        public bool IsBookmarkEnabled
        {
            get { return configModel.EnableBookmark; }
        }

        public BookmarkListViewModel BookmarkListVM
        {
            get { return bookmarkListVM; }
            private set { SetProperty(ref bookmarkListVM, value); }
        }

        /// <summary>
        /// The bookmarks of the saved meeting (of the room, for a room's base meeting), the add
        /// icon shown when canDisplayAddBookmarkIcon.
        /// </summary>
        public void PrepareBookmark(bool canDisplayAddBookmarkIcon)
        {
            // && binds tighter than ||. Bookmarks are skipped when they are disabled, or when the
            // meeting is new and has no room. A new base meeting of a room still gets them.
            if (!IsBookmarkEnabled || Appointment.IsNew && !roomId.HasValue)
            {
                return;
            }

            bookmarkController = new BookmarkController()
            {
                IsFacilitatorRole = CurrentUserMeetingRole == MeetingRoleType.Facilitator,
                MeetingId = Appointment.MeetingId,
                RoomID = roomId,
                CanDisplayAddBookmarkIcon = canDisplayAddBookmarkIcon,
                RoomType = MeetingRoomType.SingleMeeting
            };
            // A separate copy, so per-file changes to the add icon never touch the list's
            // controller.
            viewFilebookmarkController = (BookmarkController)bookmarkController.Clone();

            if (BookmarkListVM != null)
            {
                // The old list is unhooked before being replaced, so it no longer opens files
                // through this screen.
                BookmarkListVM.ViewBookmarkNotification -= BookmarkListVM_ViewBookmarkNotification;
            }

            BookmarkListVM = new BookmarkListViewModel(Repository.ApiService, bookmarkController, BookmarkScreenDisplayed.EditScreen);
            BookmarkListVM.ViewBookmarkNotification += BookmarkListVM_ViewBookmarkNotification;
        }

        private void BookmarkListVM_ViewBookmarkNotification(object sender, ViewBookmarkArgs e)
        {
            ViewCommand.Execute(e);
        }

        /// <summary>
        /// Whether the add-bookmark icon shows in the viewer of the file about to be opened.
        /// </summary>
        public void FileViewBookmarkIconDisplayState(Guid fileGuid, bool canDisplayAddBookmarkIcon)
        {
            if (bookmarkController == null)
            {
                return;
            }

            // Recloned from the base each time, so one file's setting does not carry over to the
            // next. The icon shows only for meeting files, never for reference files.
            viewFilebookmarkController = (BookmarkController)bookmarkController.Clone();
            viewFilebookmarkController.CanDisplayAddBookmarkIcon = canDisplayAddBookmarkIcon
                && Appointment.Files.Any(f => f.FileGuid == fileGuid);
        }

        public ICommand ViewBookmarkListCommand
        {
            get
            {
                return viewBookmarkListCommand ?? (viewBookmarkListCommand = new RelayCommand(p => BookmarkListVM.DisplayBookmarkListView(),
                    p => BookmarkListVM != null && !BookmarkListVM.IsVisible));
            }
        }

        /// <summary>
        /// How the files of this screen are shown outside it (the room's state, when a room's).
        /// </summary>
        public void PreparePreviewContentExternalView(MeetingRoomState? roomState)
        {
            PreviewContentExternalViewController = new PreviewContentExternalViewController()
            {
                RoomState = roomState,
                IsViewingDocumentFromEditCreateMeetingScreen = true,
                PreviewContentExternalViewCommand = PreviewContentExternalViewCommand
            };
        }

        /// <summary>
        /// Opens the file given (a row, a file, or [file, control]) in a window of its own.
        /// </summary>
        public ICommand PreviewContentExternalViewCommand
        {
            get
            {
                return previewContentExternalViewCommand ?? (previewContentExternalViewCommand = new RelayCommand(async p =>
                {
                    // Stays Rect.Empty when the parameter holds no control.
                    Rect controlRect = Rect.Empty;
                    FileBase file = FileOfParameter(p, ref controlRect);
                    if (file != null)
                    {
                        await ViewFile(file, true, controlRect, null);
                    }
                }, p => !isViewing));
            }
        }

        /// <summary>
        /// Shows the file given (a row, a file, [file, control], or a bookmark's position): a
        /// file of the saved meeting opens in a window of its own, any other is previewed over
        /// the screen.
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                return viewCommand ?? (viewCommand = new RelayCommand(async p =>
                {
                    Rect controlRect = Rect.Empty;
                    var bookmark = p as ViewBookmarkArgs;
                    // A bookmark is resolved against the meeting files only. When no file matches,
                    // nothing opens.
                    FileBase file = bookmark != null
                        ? Appointment.Files.FirstOrDefault(f => f.FileGuid == bookmark.FileID)
                        : FileOfParameter(p, ref controlRect);
                    if (file == null)
                    {
                        return;
                    }

                    // Only a meeting that is not new, and a file found by FileGuid in either list
                    // of originalAppointment, count as saved. Files added during this edit are
                    // previewed over the screen, not opened externally.
                    bool savedInMeeting = !Appointment.IsNew && originalAppointment.Files.Concat(originalAppointment.ReferenceFiles).Any(f => f.FileGuid == file.FileGuid);
                    await ViewFile(file, savedInMeeting, controlRect, bookmark);
                }, p =>
                {
                    Rect ignored = Rect.Empty;
                    // A bookmark is always allowed while nothing is being viewed. Any other file
                    // must be previewable and no longer uploading.
                    var file = p is ViewBookmarkArgs ? null : FileOfParameter(p, ref ignored);
                    return !isViewing && (p is ViewBookmarkArgs || file != null && file.CanPreview && !(file is UploadFile));
                }));
            }
        }

        /// <summary>
        /// In an array, the last file or row found wins, and the rectangle comes from the last
        /// FrameworkElement. controlRect is left unchanged when no FrameworkElement appears.
        /// </summary>
        private static FileBase FileOfParameter(object parameter, ref Rect controlRect)
        {
            if (parameter is AppointmentFileViewModel)
            {
                return ((AppointmentFileViewModel)parameter).File;
            }

            var args = parameter as object[];
            if (args != null)
            {
                FileBase file = null;
                foreach (var arg in args)
                {
                    if (arg is FileBase)
                    {
                        file = (FileBase)arg;
                    }
                    else if (arg is AppointmentFileViewModel)
                    {
                        file = ((AppointmentFileViewModel)arg).File;
                    }
                    else if (arg is FrameworkElement)
                    {
                        controlRect = ViewHelper.GetControlRect(arg);
                    }
                }

                return file;
            }

            return parameter as FileBase;
        }

        private async Task ViewFile(FileBase file, bool external, Rect controlRect, ViewBookmarkArgs bookmark)
        {
            if (isViewing)
            {
                return;
            }

            // Set before the first await, so a second call arriving while this one awaits returns
            // at the guard above. The finally block clears it on every path, including the early
            // returns.
            isViewing = true;
            try
            {
                MediaFileLinkUrlRefresher refresher = null;
                if (file.FileType == FileType.Document)
                {
                    // external doubles as fromMeeting, so only external views stamp the file with
                    // its source meeting or room.
                    if (!await PrepareDocumentPages(file, external))
                    {
                        return;
                    }
                }
                else if (file.FileType == FileType.Media)
                {
                    refresher = await FileHelper.CreateMediaFileLinkRefresher(Repository, (System.Windows.Application.Current as App).DialogPerWindowManager, file as MediaFile);
                    if (refresher == null)
                    {
                        return;
                    }
                }
                else
                {
                    // Types other than documents and media show nothing; the finally block still
                    // resets the guard.
                    return;
                }

                if (!external)
                {
                    // The preview path disposes the media refresher itself once the preview
                    // closes.
                    await PreviewFile(file, refresher);
                    return;
                }

                // Notes are editable only by a facilitator, and only on documents.
                bool canEditNotes = CurrentUserMeetingRole == MeetingRoleType.Facilitator && file.FileType == FileType.Document;
                // For a room's base meeting the source is the room and no Appointment copy is
                // passed; otherwise the source is the meeting.
                var args = new ViewContentArgs(file, ContentFrom.MeetingContentFiles, canEditNotes, file.FileType == FileType.Document, refresher, file.IsAllowFootnoteEdit)
                {
                    IsForExternalView = true,
                    SourceMeeting = roomId.HasValue && isRoomBaseMeeting ? null : Appointment.MeetingId.ToString(),
                    SourceMeetingRoom = roomId.HasValue && isRoomBaseMeeting ? roomId.ToString() : null,
                    MeetingTitle = Appointment.MeetingTitle,
                    MeetingStatus = Appointment.Status,
                    Appointment = isRoomBaseMeeting ? null : (Appointment)Appointment.Clone(),
                    DesktopCaptureListener = this,
                    BookmarkController = viewFilebookmarkController ?? bookmarkController,
                    LibraryMeetingOrRoomFileViewController = this,
                    ControlRectRequestingView = controlRect,
                    CanViewFootnote = true
                };
                if (bookmark != null)
                {
                    // A media bookmark sets a play position; any other bookmark sets the page and
                    // view box.
                    if (bookmark.PlayTimePosition.HasValue)
                    {
                        args.PlayTimePosition = bookmark.PlayTimePosition.Value;
                    }
                    else
                    {
                        args.PageGuid = bookmark.PageID;
                        args.ViewBox = bookmark.Viewbox;
                    }
                }

                // A file already open externally for the same meeting or room raises no second
                // request.
                if (ExternalFileViewWindowViewModelAlreadyShows(file))
                {
                    return;
                }

                EventHandlerHelper.RaiseEvent(RequestViewContentExternal, this, args);
            }
            finally
            {
                isViewing = false;
                CommandManager.InvalidateRequerySuggested();
            }
        }

        private bool ExternalFileViewWindowViewModelAlreadyShows(FileBase file)
        {
            Guid? source = isRoomBaseMeeting ? roomId : Appointment.MeetingId;
            return Window.ExternalFileViewWindowViewModel.DoCheckIfFileIsInExternalView(file, source);
        }

        /// <summary>
        /// The pages of a document, fetched (after its migration) unless another view of this
        /// screen has them already.
        /// </summary>
        private async Task<bool> PrepareDocumentPages(FileBase file, bool fromMeeting)
        {
            // When another view of this screen has the file, its response is awaited if one is
            // pending, and nothing is fetched.
            if (IsOpenedInAnotherView(file.FileGuid))
            {
                if (ResponseReceived != null)
                {
                    await ResponseReceived.Task;
                }

                return true;
            }

            var document = file as DocumentFile;
            // Only a DocumentFile is migrated, and a failed migration stops the view.
            if (document != null && !await document.Migrate(Repository))
            {
                return false;
            }

            var pages = await Repository.ApiService.GetPages(file.FileGuid.ToString());
            if (pages.HasError)
            {
                // An unknown id gets a "not found" message; every other error gets the error
                // dialog.
                if (pages.Exception is InvalidIDException)
                {
                    await DialogManager.ShowMessageAsync(Strings.File_Not_Found);
                }
                else
                {
                    await TOErrorDialog.ShowError("MelviNor", pages.Exception);
                }

                return false;
            }

            // A document with no pages stops the view without any message.
            if (!pages.Result.Any())
            {
                return false;
            }

            if (fromMeeting)
            {
                if (isRoomBaseMeeting)
                {
                    file.SourceMeetingRoom = roomId;
                }
                else
                {
                    file.SourceMeeting = Appointment.MeetingId;
                }
            }

            await FileBase.SetPages(file, pages.Result, Repository.ApiService, this, this, (System.Windows.Application.Current as App).DialogPerWindowManager);
            // True only if setting the pages actually left some on the file.
            return file.Pages != null && file.Pages.Any();
        }

        /// <summary>
        /// A read-only preview over the screen, closed by the user.
        /// </summary>
        private async Task PreviewFile(FileBase file, MediaFileLinkUrlRefresher refresher)
        {
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            // A new ink model for each preview; CloseViewingContent disposes it.
            inkModel = new InkModel(Repository, new DisableToolbarController());
            var factory = new ContentViewModelFactory(Repository, inkModel, new DefaultNoteEventListener(), new NullNavigateEventListener(),
                new NullMediaNavigateEventListener(), new DefaultPageGuideController(), new NullTOPageViewListener(),
                new DefaultFileOperationModelEventListener(), new DisableFootnoteController(), new NoWindowDialogPerWindow());
            previewContentViewModel = factory.CreateContent(file);
            if (previewContentViewModel == null)
            {
                // When the factory makes no content, the ink model is still released.
                await CloseViewingContent();
                return;
            }

            var fileViewModel = previewContentViewModel as AbstractFileViewModel;
            if (fileViewModel != null && file.Pages != null && file.Pages.Any())
            {
                // Opens on the first page with the rectangle (0,0,1,1).
                fileViewModel.ChangePage(file.Pages.First(), new Rect(0, 0, 1, 1));
            }

            // Returns only after the user closes the dialog, so clean-up happens afterwards.
            await DialogManager.ShowMessageAsync(window, new ContentViewerDialog(window, previewContentViewModel));
            if (refresher != null)
            {
                refresher.Dispose();
            }

            await CloseViewingContent();
        }

        /// <summary>
        /// Closes the preview shown, if any.
        /// </summary>
        public async Task CloseViewingContent()
        {
            if (previewContentViewModel != null)
            {
                // The field is cleared before CloseAsync is awaited, so a call arriving during
                // that await finds nothing and cannot close the same content twice.
                var content = previewContentViewModel;
                previewContentViewModel = null;
                await content.CloseAsync();
            }

            if (inkModel != null)
            {
                inkModel.Dispose();
                inkModel = null;
            }
        }

        /// <summary>
        /// A note written on a file opened from the saved meeting is created in the meeting (or
        /// the room), named after the meeting, the file and the kind of note.
        /// </summary>
        public override void CreateNote(Note note, Action<bool> callBack)
        {
            // A new meeting without a room has nothing to attach the note to, so the callback gets
            // false at once.
            if (Appointment.IsNew && !roomId.HasValue)
            {
                callBack(false);
                return;
            }

            var prefix = note.NoteType == NoteType.Private ? "Private_Note" : "Share_Note";
            var file = Appointment.Files.FirstOrDefault(f => f.FileGuid == note.OrignalFileId);
            // Example: title "Weekly", file "Plan.pdf", private note gives
            // "Weekly_Plan.pdf_Private_Note". A file not among the meeting files gives
            // "Weekly__Private_Note".
            note.Name = string.Format("{0}_{1}_{2}", Appointment.MeetingTitle, file != null ? file.FileName : string.Empty, prefix);
            bool isPersonal = note.NoteType == NoteType.Private;
            // The request runs through the dispatcher, so CreateNote returns before the callback
            // is called.
            System.Windows.Application.Current.Dispatcher.InvokeAsync(async () =>
            {
                // Attached to the room only for a room's base meeting that has a room id;
                // otherwise to the meeting.
                AsyncResult<NoteMeta> result = isRoomBaseMeeting && roomId.HasValue
                    ? await Repository.ApiService.CreateAndAttachNoteToRoom(roomId.ToString(), note.OrignalFileId.ToString(), note.Name, isPersonal)
                    : await Repository.ApiService.CreateAndAttachNoteToMeeting(Appointment.MeetingId.ToString(), note.OrignalFileId.ToString(), note.Name, isPersonal);
                if (result.HasError)
                {
                    callBack(false);
                    return;
                }

                // The server's note id string is parsed into the note's Guid before success is
                // reported.
                note.NoteId = new Guid(result.Result.NoteId);
                callBack(true);
            });
        }

        #endregion
    }
}
