using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The library screen: its menus (the user's contents, meeting rooms, system documents,
    /// exports, and a menu per meeting or room opened from elsewhere), the files ticked across
    /// them, and what is done with those (upload, delete, export, view). In add-file mode it is
    /// the picker of files for a meeting: only the contents can be browsed and the files ticked
    /// are handed back, the meeting's own files being ticked and locked.
    /// </summary>
    internal class LibraryViewModel : SubViewModel, ILibraryControl
    {
        private const int PageSize = 20;

        private readonly Repository repository;
        private readonly Dictionary<Guid, SelectableFileViewModel> selectableFiles = new Dictionary<Guid, SelectableFileViewModel>();
        private readonly List<Guid> lockedFiles = new List<Guid>();

        private ILibraryMenu selectedMenu;
        private RelayCommand uploadCommand;
        private RelayCommand uploadWebCaptureCommand;
        private RelayCommand deleteCommand;
        private RelayCommand exportCommand;

        public event EventHandler<ViewContentArgs> RequestViewContent;

        public LibraryViewModel(Repository repository, bool isAddFileMode = false)
        {
            this.repository = repository;
            IsAddFileMode = isAddFileMode;
            Title = Strings.WindowTitle_Library;
            SelectedContents = new ObservableCollection<SelectableFileViewModel>();

            ContentsMenu = new LibraryContentsViewModel(repository, this);
            Menus = new ObservableCollection<ILibraryMenu> { ContentsMenu };
            if (!isAddFileMode)
            {
                RoomsMenu = new LibraryMeetingRoomListViewModel(this, repository);
                Menus.Add(RoomsMenu);
                if (repository.ConfigModel.IsEnabledSystemDocument)
                {
                    Menus.Add(new LibrarySystemDocumentViewModel(repository, this));
                }

                ExportMenu = new LibraryExportListViewModel(repository);
                Menus.Add(ExportMenu);
            }

            SelectedMenu = ContentsMenu;
            repository.WebPageCaptureModel.ImagePathNotificationForLibraryMeetingOrRoomDocuments += WebPageCaptureModel_ImagePathNotification;
        }

        public ObservableCollection<ILibraryMenu> Menus { get; private set; }

        public LibraryContentsViewModel ContentsMenu { get; private set; }

        public LibraryMeetingRoomListViewModel RoomsMenu { get; private set; }

        public LibraryExportListViewModel ExportMenu { get; private set; }

        /// <summary>
        /// The menu shown; choosing one activates it.
        /// </summary>
        public ILibraryMenu SelectedMenu
        {
            get { return selectedMenu; }
            set
            {
                if (SetProperty(ref selectedMenu, value) && value != null)
                {
                    value.OnActive();
                }
            }
        }

        public ObservableCollection<SelectableFileViewModel> SelectedContents { get; private set; }

        public bool IsAddFileMode { get; private set; }

        public int DefaultPageSize
        {
            get { return PageSize; }
        }

        public bool IsReferenceFileEnabled
        {
            get { return repository.ConfigModel.IsReferenceFileUploadEnabled; }
        }

        /// <summary>
        /// The contents show the reference files (switched by their ShowReferenceFileListCommand):
        /// uploads and web captures then go in as reference files.
        /// </summary>
        public bool IsReferenceFileListToDisplay
        {
            get { return ContentsMenu.IsReferenceFileListToDisplay; }
            set
            {
                if (value != ContentsMenu.IsReferenceFileListToDisplay)
                {
                    ContentsMenu.IsReferenceFileListToDisplay = value;
                }
            }
        }

        public bool IsChatEnabled
        {
            get { return repository.ConfigModel.IsChatEnabled; }
        }

        public bool IsNoteEditEnabled
        {
            get { return repository.ConfigModel.IsNoteEditAtLibraryEnabled && !IsAddFileMode; }
        }

        public Visibility WebCaptureButtonVisibility
        {
            get { return repository.ConfigModel.IsEnableWebCapture && !IsAddFileMode ? Visibility.Visible : Visibility.Collapsed; }
        }

        /// <summary>
        /// Uploads the files the user picks to the list shown (documents or reference files).
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                return uploadCommand ?? (uploadCommand = new RelayCommand(p =>
                {
                    var dialog = new Microsoft.Win32.OpenFileDialog() { Multiselect = true };
                    if (dialog.ShowDialog() != true)
                    {
                        return;
                    }

                    foreach (var path in dialog.FileNames)
                    {
                        Upload(path, IsReferenceFileListToDisplay && IsReferenceFileEnabled);
                    }
                }, p => !IsAddFileMode));
            }
        }

        /// <summary>
        /// Captures a web page as a picture and uploads it; the parameter is the button, next to
        /// which the capture window opens.
        /// </summary>
        public ICommand UploadWebCaptureCommand
        {
            get
            {
                return uploadWebCaptureCommand ?? (uploadWebCaptureCommand = new RelayCommand(p =>
                {
                    repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(ScreenRequester.LibraryMyContents,
                        IsReferenceFileListToDisplay && IsReferenceFileEnabled, Strings.Content_AllContents, ViewHelper.GetControlRect(p));
                }, p => WebCaptureButtonVisibility == Visibility.Visible));
            }
        }

        /// <summary>
        /// Deletes the files ticked; files that could not be deleted are named.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(async p =>
                {
                    await DeleteFiles(SelectedContents.ToList());
                }, p => !IsAddFileMode && SelectedContents.Count > 0));
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return exportCommand ?? (exportCommand = new RelayCommand(async p =>
                {
                    var files = SelectedContents.ToList();
                    var result = await ExportMenu.TryRequestExport(files);
                    if (result == true)
                    {
                        UpdateContentList();
                    }
                }, p => !IsAddFileMode && ExportMenu != null && SelectedContents.Count > 0));
            }
        }

        public void ViewContent(ViewContentArgs args)
        {
            EventHandlerHelper.RaiseEvent(RequestViewContent, this, args);
        }

        /// <summary>
        /// One selectable row per file, shared by every list that shows the file; in add-file
        /// mode the files already in the meeting come ticked and locked.
        /// </summary>
        public SelectableFileViewModel GetOrCreateSelectableFileViewModel(FileBase file, Guid? sourceMeeting = null, Guid? sourceMeetingRoom = null, bool forLibraryContentDisplay = false)
        {
            SelectableFileViewModel selectable;
            if (!selectableFiles.TryGetValue(file.FileGuid, out selectable) || forLibraryContentDisplay)
            {
                selectable = new SelectableFileViewModel(file, this);
                if (sourceMeeting.HasValue)
                {
                    selectable.MeetingId = sourceMeeting.Value;
                }

                selectable.MeetingRoomId = sourceMeetingRoom;
                if (!forLibraryContentDisplay)
                {
                    selectableFiles[file.FileGuid] = selectable;
                    selectable.Deleted += Selectable_Deleted;
                }
            }

            if (lockedFiles.Contains(file.FileGuid) && !selectable.IsSelected)
            {
                selectable.IsSelected = true;
                selectable.CanChangeSelection = false;
            }

            return selectable;
        }

        /// <summary>
        /// The lists were reloaded: nothing stays ticked except the locked files.
        /// </summary>
        public void UpdateContentList()
        {
            foreach (var selectable in SelectedContents.ToList().Where(s => s.CanChangeSelection))
            {
                selectable.IsSelected = false;
            }
        }

        public void SelectContent(SelectableFileViewModel content)
        {
            if (!SelectedContents.Contains(content))
            {
                SelectedContents.Add(content);
            }

            CommandManager.InvalidateRequerySuggested();
        }

        public void UnselectContent(SelectableFileViewModel content)
        {
            SelectedContents.Remove(content);
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Uploads a file to the user's contents and shows it first in the list.
        /// </summary>
        public FileBase Upload(string path, bool isRefFile)
        {
            SelectedMenu = ContentsMenu;
            var file = UploadFile.Upload(path, repository, null, isRefFile);
            ContentsMenu.AddFile(file, isRefFile);
            return file;
        }

        /// <summary>
        /// Back to the contents menu, nothing ticked.
        /// </summary>
        public void Reset()
        {
            foreach (var selectable in SelectedContents.ToList())
            {
                selectable.CanChangeSelection = true;
                selectable.IsSelected = false;
            }

            lockedFiles.Clear();
            SelectedMenu = ContentsMenu;
            ContentsMenu.ResetFile();
        }

        /// <summary>
        /// In add-file mode: the files already in the meeting, ticked and locked.
        /// </summary>
        public void LockFiles(IEnumerable<FileBase> files)
        {
            Reset();
            lockedFiles.AddRange(files.Select(f => f.FileGuid));
            foreach (var selectable in selectableFiles.Values.Where(s => lockedFiles.Contains(s.File.FileGuid)))
            {
                selectable.IsSelected = true;
                selectable.CanChangeSelection = false;
            }
        }

        /// <summary>
        /// The files ticked by the user, the locked ones left out.
        /// </summary>
        public IEnumerable<SelectableFileViewModel> GetNewlySelectedFiles()
        {
            return SelectedContents.Where(s => !lockedFiles.Contains(s.File.FileGuid)).ToList();
        }

        /// <summary>
        /// Adds a menu with the documents of a meeting, shown at once.
        /// </summary>
        public async void AddMeetingMenu(Guid meetingId)
        {
            var menu = Menus.OfType<LibraryMeetingContentMenu>().FirstOrDefault(m => m.MeetingId == meetingId);
            if (menu == null)
            {
                var result = await repository.ApiService.GetMeetingDetails(meetingId.ToString());
                if (result.HasError)
                {
                    await TOErrorDialog.ShowError(Title, result.Exception);
                    return;
                }

                menu = new LibraryMeetingContentMenu(Appointment.FromMeta(result.Result, repository.ApiService), this);
                Menus.Add(menu);
            }

            SelectedMenu = menu;
        }

        /// <summary>
        /// Opens the meeting rooms menu on a room.
        /// </summary>
        public async void AddRoomMenu(Guid roomId)
        {
            var result = await repository.ApiService.GetMeetingRoomDetails(roomId.ToString());
            if (result.HasError)
            {
                await TOErrorDialog.ShowError(Title, result.Exception);
                return;
            }

            var room = MeetingRoom.FromMeta(result.Result, repository.ApiService, repository.ConfigModel.IsTenantUserDirectoryEnabled, repository.TagsList);
            SelectedMenu = RoomsMenu;
            RoomsMenu.SelectedRoom = new MeetingRoomViewViewModel(room, repository);
        }

        /// <summary>
        /// Removes the menu of a meeting (the meeting that was left, for instance).
        /// </summary>
        public void RemoveMeetingMenu(Guid meetingId)
        {
            var menu = Menus.OfType<LibraryMeetingContentMenu>().FirstOrDefault(m => m.MeetingId == meetingId);
            if (menu == null)
            {
                return;
            }

            if (SelectedMenu == menu)
            {
                SelectedMenu = ContentsMenu;
            }

            Menus.Remove(menu);
            menu.Dispose();
        }

        private async Task DeleteFiles(List<SelectableFileViewModel> files)
        {
            var progress = await DialogManager.ShowProgressAsync(Strings.DeleteButtonText, Strings.Deleting);
            var failed = new List<string>();
            foreach (var selectable in files)
            {
                // A deleted file raises Deleted, which drops its row from the lists.
                var result = await selectable.File.Delete(repository.ApiService);
                if (!result.IsDeleted)
                {
                    failed.Add("- " + selectable.File.FileName);
                }
            }

            await progress.CloseAsync();
            if (failed.Count > 0)
            {
                await DialogManager.ShowMessageAsync(Strings.FailedDeleteFile_Dialog, string.Join(Environment.NewLine, failed));
            }
        }

        private void Selectable_Deleted(object sender, EventArgs e)
        {
            var selectable = (SelectableFileViewModel)sender;
            selectable.Deleted -= Selectable_Deleted;
            selectableFiles.Remove(selectable.File.FileGuid);
            SelectedContents.Remove(selectable);
        }

        private void WebPageCaptureModel_ImagePathNotification(object sender, string path)
        {
            if (!string.IsNullOrEmpty(path) && SelectedMenu == ContentsMenu && !IsAddFileMode)
            {
                Upload(path, IsReferenceFileListToDisplay && IsReferenceFileEnabled);
            }
        }

        protected override void OnDispose()
        {
            repository.WebPageCaptureModel.ImagePathNotificationForLibraryMeetingOrRoomDocuments -= WebPageCaptureModel_ImagePathNotification;
            foreach (var menu in Menus)
            {
                menu.Dispose();
            }

            base.OnDispose();
        }
    }
}
