/*
 * Backs a WPF library page that shows two lists, original files and reference files, each an
 * observable collection exposed through a collection view. Searches raised by the search control
 * go to SearchFiles. SearchFiles fetches one page of file metadata and a total count from the
 * repository API, and drops results that searchFileState marks as stale. It then records paging in
 * latestSearchState and fills the matching list. LoadMoreCommand replays latestSearchState for the
 * next page. The view, external-view and property commands act on a passed or selected file and
 * hand display work to libraryControl. Subclasses supply Title, IsClickToDisplayRefFileList and
 * the keyword-only Search.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Reflection;
using System.Windows.Data;
using System.Windows.Threading;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using log4net;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.MeetingController;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// This view model is for files & reference files
    /// </summary>
    abstract class ContentAbstractFilesViewModel : ModelBase, ILibraryMenu
    {
        /// <summary>
        /// Named after the declaring type and available to subclasses; SearchFiles itself logs
        /// through App.logger instead.
        /// </summary>
        protected readonly ILog log = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Supplies LocalConfig, ConfigModel flags and the ApiService used for searching, paging
        /// and viewing.
        /// </summary>
        protected readonly IRepository repository;

        /// <summary>
        /// Provides mode flags, the shared delete/export/upload commands, the view-model cache used
        /// when listing files, and ViewContent for displaying a file.
        /// </summary>
        protected readonly ILibraryControl libraryControl;

        /// <summary>
        /// Original-file list: SearchFiles clears it (keeping active uploads) and appends pages,
        /// and AddFile inserts at the top.
        /// </summary>
        protected InterObservable<SelectableFileViewModel> files;

        public ICollectionView FileCollectionView { get; private set; }

        /// <summary>
        /// Reference-file list, filled the same way as files but only for
        /// FileCategory.ReferenceFile searches and reference additions.
        /// </summary>
        protected InterObservable<SelectableFileViewModel> referenceFiles;

        public ICollectionView ReferenceFileCollectionView { get; private set; }

        public SearchControlViewModel FileSearchControlViewModel { get; private set; }

        /// <summary>
        /// SearchFiles takes a token from Create at the start and passes it to Check after each
        /// awaited request; a false result makes that run return without touching the lists.
        /// </summary>
        private readonly SearchState searchFileState = new SearchState();

        /// <summary>
        /// Null in this base class; subclasses override it to give their page a title.
        /// </summary>
        public virtual string Title
        {
            get
            {
                return null;
            }
        }

        /// <summary>
        /// Empty hook that subclasses override to react when their page becomes active.
        /// </summary>
        public virtual void OnActive()
        {
            // For current page, to listen to certain events
        }

        public LocalConfig LocalConfig
        {
            get
            {
                return repository.LocalConfig;
            }
        }

        public bool IsAddFileMode
        {
            get
            {
                return libraryControl.IsAddFileMode;
            }
        }

        public bool IsReferenceFileEnabled
        {
            get
            {
                return libraryControl.IsReferenceFileEnabled;
            }
        }

        public Visibility WebCaptureButtonVisibility
        {
            get
            {
                return libraryControl.WebCaptureButtonVisibility;
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the value is unchanged.
        /// </summary>
        private int referenceFileCount = 0;
        public int ReferenceFileCount
        {
            get
            {
                return referenceFileCount;
            }
            set
            {
                referenceFileCount = value;
                OnPropertyChanged("ReferenceFileCount");    // comboBox.SelectedIndex is connected to this property
            }
        }

        /// <summary>
        /// Bounds of the element that asked to view a file, in the coordinates of its root visual;
        /// ViewCommand sets it through GetOrigin, and it is null when either element is missing.
        /// </summary>
        private Rect? contentOrigin;
        public Rect? ContentOrigin
        {
            get
            {
                return contentOrigin;
            }

            set
            {
                SetProperty(ref contentOrigin, value);
            }
        }

        /// <summary>
        /// Set by ShowReferenceFileListCommand to the subclass's IsClickToDisplayRefFileList;
        /// raises PropertyChanged on every set.
        /// </summary>
        private bool isReferenceFileListToDisplay = false;
        public bool IsReferenceFileListToDisplay
        {
            get
            {
                return isReferenceFileListToDisplay;
            }
            set
            {
                isReferenceFileListToDisplay = value;
                OnPropertyChanged("IsReferenceFileListToDisplay");
            }
        }

        /// <summary>
        /// Both collections and their views are built here, so every other member can assume files
        /// and referenceFiles are non-null.
        /// </summary>
        public ContentAbstractFilesViewModel(IRepository repository, ILibraryControl libraryControl)
        {
            this.repository = repository;
            this.libraryControl = libraryControl;

            // Invoke runs synchronously on the dispatcher at DataBind priority, so files and
            // FileCollectionView exist before the constructor moves on.
            // EnableCollectionSynchronization with a fresh lock object lets later changes come
            // from other threads.
            this.GetDispatcher().Invoke(() =>
            {
                files = new InterObservable<SelectableFileViewModel>();
                // prepare for AddRange without thread exception
                // http://stackoverflow.com/questions/7045547/this-type-of-collectionview-does-not-support-changes-to-its-sourcecollection-fr
                BindingOperations.EnableCollectionSynchronization(files, new object());
                // GetDefaultView returns the default view shared by bindings to this collection,
                // so sorting or filtering on it affects what the list shows.
                FileCollectionView = CollectionViewSource.GetDefaultView(files);
            }, DispatcherPriority.DataBind);

            this.GetDispatcher().Invoke(() =>
            {
                referenceFiles = new InterObservable<SelectableFileViewModel>();
                BindingOperations.EnableCollectionSynchronization(referenceFiles, new object());
                ReferenceFileCollectionView = CollectionViewSource.GetDefaultView(referenceFiles);
            }, DispatcherPriority.DataBind);

            // The date bounds run from 1 January 2000 to ten years after today's date at
            // construction.
            FileSearchControlViewModel = new SearchControlViewModel(true,
                new DateTime(2000, 1, 1), DateTime.Today.AddYears(10)
            )
            {
                InputMemo = Strings.Library_SearchFiles
            };

            // Unsubscribed in OnDispose.
            FileSearchControlViewModel.SearchExecuted += FileSearchControlViewModel_SearchExecuted;
        }

        /// <summary>
        /// True for the whole run of SearchFiles, including early returns, because the reset sits
        /// in a finally block; the setter raises only on a real change.
        /// </summary>
        private bool _isSearching = false;
        public bool IsSearching
        {
            get { return _isSearching; }  
            set
            {
                if (_isSearching == value)
                {
                    return;
                }

                _isSearching = value;

                OnPropertyChanged("IsSearching");
            }
        }

        /// <summary>
        /// Chooses the category from IsClickToDisplayRefFileList: true searches reference files,
        /// and false (the base value) searches OriginalOnly.
        /// </summary>
        private void FileSearchControlViewModel_SearchExecuted(object sender, SearchInfo e)
        {
            FileCategory category = IsClickToDisplayRefFileList ? FileCategory.ReferenceFile : FileCategory.OriginalOnly;
            Search(e.Term, category, e.StartTime, e.EndTime);
        }
        /// <summary>
        /// Always starts from page 1 and clears the target list, unlike LoadMoreCommand, which
        /// appends.
        /// </summary>
        public void Search(string keyword, FileCategory category, DateTime? startTime = null, DateTime? endTime = null)
        {
            SearchFiles(keyword, category, startTime, endTime, isClearList: true);
        }
        /// <summary>
        /// Empty here; LoadMoreCommand's Search(null) binds to this overload, so with no earlier
        /// search the base class loads nothing unless a subclass overrides it.
        /// </summary>
        public virtual void Search(string keyword, DateTime? startTime = null, DateTime? endTime = null)
        {
        }

        /// <summary>
        /// False in the base class; decides which category searches use and which list the property
        /// command reads.
        /// </summary>
        public virtual bool IsClickToDisplayRefFileList
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Requires both the configured external-view flag and not being in add-file mode.
        /// </summary>
        public bool IsExternalViewEnabled
        {
            get
            {
                return repository.ConfigModel.IsExternalFileViewEnabled && !IsAddFileMode;
            }
        }

        /// <summary>
        /// Created lazily on first access and then reused.
        /// </summary>
        private RelayCommand showReferenceFileListCommand;
        public ICommand ShowReferenceFileListCommand
        {
            get
            {
                if (showReferenceFileListCommand == null)
                {
                    showReferenceFileListCommand = new RelayCommand(p =>
                    {
                        IsReferenceFileListToDisplay = IsClickToDisplayRefFileList;
                    });
                }
                return showReferenceFileListCommand;
            }
        }

        /// <summary>
        /// True only for an UploadFile whose status is Uploading; used so clearing a list keeps
        /// uploads still in progress.
        /// </summary>
        private bool IsUploading(FileBase file)
        {
            if(file is UploadFile == false)
            {
                return false;
            }

            return file.Status == ConversionStatusType.Uploading;
        }

        /// <summary>
        /// Holds the last search that passed both staleness checks; LoadMoreCommand reads it to
        /// request the next page.
        /// </summary>
        protected FileSearchState latestSearchState = null;

        /// <summary>
        /// async void, so callers start it without awaiting. Order of work: fetch a page, check
        /// staleness, fetch the count, check again, record paging, optionally clear, then append.
        /// </summary>
        private async void SearchFiles(string searchText = null, FileCategory category = FileCategory.OriginalOnly, DateTime? startTime = null, DateTime? endTime = null, int pageNo = 1, bool isClearList = true)
        {
            IsSearching = true;
            try
            { 
                var searchState = searchFileState.Create();

                IEnumerable<FileMeta> result;
                try
                {
                    // Asks for page pageNo with 20 items and passes the category as its enum name.
                    // On failure it returns with the lists and latestSearchState unchanged, and
                    // IsSearching still resets in finally.
                    result = await repository.ApiService.GetFiles(searchText, startTime, endTime, pageNo, 20, false, category.ToString());
                }
                catch (Exception)
                {
                    return;
                }

                // The check runs before the count request and again after it, so a stale search
                // never updates paging state.
                if (!searchFileState.Check(searchState))
                {
                    return;
                }

                bool canGetMore = false;
                try
                {
                    int count = await repository.ApiService.GetFileCount(searchText, startTime, endTime, category.ToString());
                    // Example with DefaultPageSize 20 and count 45: ceil(2.25) = 3, so page 1 or 2
                    // can get more and page 3 cannot. Any count at or below one page size gives
                    // false.
                    if (count > libraryControl.DefaultPageSize && Math.Ceiling((double)count / libraryControl.DefaultPageSize) > pageNo)
                    {
                        canGetMore = true;
                    }
                }
                catch (Exception e)
                {
                    // A failed count discards the page already fetched, so no partial results
                    // reach the lists.
                    App.logger.ErrorFormat("Failed to get file count. {0}", e.Message);
                    App.logger.ErrorFormat(e.StackTrace);

                    return;
                }

                if (!searchFileState.Check(searchState))
                {
                    return;
                }

                // Recorded before the lists change, so a following LoadMore continues from this
                // page with the same term, dates and category.
                latestSearchState = new FileSearchState(new SearchInfo(searchText, startTime, endTime), category, pageNo, canGetMore);

                // Only the list for this category is cleared; items whose upload is still running
                // stay, and UpdateContentList runs after the removal.
                if (isClearList)
                {
                    if (category == FileCategory.ReferenceFile)
                    {
                        referenceFiles.Remove(rf => IsUploading(rf.File) == false); // remove the items in previous search
                    }
                    else
                    {
                        files.Remove(f => IsUploading(f.File) == false);    // remove the items in previous search
                    }
                    libraryControl.UpdateContentList();
                }

                foreach (FileMeta rf in result)
                {
                    // Each metadata entry becomes a FileBase and then a view model taken from
                    // libraryControl's cache or newly created, appended in result order.
                    var fileBase = FileBase.FromMeta(rf, repository.ApiService);
                    var selectableVM = libraryControl.GetOrCreateSelectableFileViewModel(fileBase, null, null, true);

                    if (category == FileCategory.ReferenceFile)
                    {
                        referenceFiles.Add(selectableVM);
                    }
                    else
                    {
                        files.Add(selectableVM);
                    }
                }
            }
            finally
            {
                IsSearching = false;
            }
        }

        /// <summary>
        /// Inserts at index 0, so a file added this way appears above searched results in its list.
        /// </summary>
        internal SelectableFileViewModel AddFile(FileBase file, bool isRefFile = false)
        {
            var selectableVM = libraryControl.GetOrCreateSelectableFileViewModel(file, null, null, false);

            if (isRefFile)
                referenceFiles.Insert(0, selectableVM);
            else
                files.Insert(0, selectableVM);

            return selectableVM;
        }

        /// <summary>
        /// Resets only the original-file list; referenceFiles is left as is.
        /// </summary>
        internal void ResetFile()
        {
            files.Reset();
        }

        /// <summary>
        /// This and the next three commands are libraryControl's own instances, shared with any
        /// other consumer of it.
        /// </summary>
        public ICommand DeleteCommand
        {
            get
            {
                return libraryControl.DeleteCommand;
            }
        }

        public ICommand ExportCommand
        {
            get
            {
                return libraryControl.ExportCommand;
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return libraryControl.UploadCommand;
            }
        }

        public ICommand UploadWebCaptureCommand
        {
            get
            {
                return libraryControl.UploadWebCaptureCommand;
            }
        }

        /// <summary>
        /// Three cases: if the last search has no more pages, do nothing; if there was no search
        /// yet, run the keyword-only Search with null; otherwise fetch the next page.
        /// </summary>
        private ICommand loadMoreCommand;
        public ICommand LoadMoreCommand
        {
            get
            {
                return loadMoreCommand ?? (loadMoreCommand = new RelayCommand(p =>
                {
                    if (latestSearchState != null && latestSearchState.CanGetMore == false)
                    {
                        return;
                    }
                    if (latestSearchState == null)
                    {
                        Search(null);
                        return;
                    }
                    // Repeats the recorded term, dates and category with PageNo + 1 and
                    // isClearList false, so the new page is appended to the existing items.
                    SearchFiles(latestSearchState.SearchInfo.Term, latestSearchState.Category, latestSearchState.SearchInfo.StartTime, latestSearchState.SearchInfo.EndTime, latestSearchState.PageNo + 1, false);
                }));
            }
        }

        /// <summary>
        /// Set while a view request is running so a second request, such as from a double click, is
        /// ignored and CanExecute reports false.
        /// </summary>
        private bool isViewing = false;
        private ICommand viewCommand;
        public ICommand ViewCommand
        {
            get
            {
                // The parameter is an object array of file, the requesting element and its root
                // visual.
                return viewCommand ?? (viewCommand = new RelayCommand(
                    async p =>
                    {
                        if (isViewing == true)
                        {
                            return;
                        }
                        isViewing = true;

                        try
                        {
                            // Elements 1 and 2 are cast with as, so values of other types become
                            // null and GetOrigin then yields null.
                            var parameters = p as object[];
                            var file = parameters[0] as FileBase;
                            if (file == null)
                                return;

                            var visual = parameters[1] as FrameworkElement;

                            var root = parameters[2] as Visual;


                            ContentOrigin = GetOrigin(visual, root);

                            // Documents are first migrated when they are DocumentFile; a false
                            // migration result stops the view.
                            if (file.FileType == FileType.Document)
                            {
                                if (file is DocumentFile doc)
                                {
                                    if (!(await doc.Migrate(repository)))
                                    {
                                        return;
                                    }
                                }
                                // An InvalidIDException error shows the file-not-found message;
                                // any other error goes to the error dialog.
                                var pageResult = await repository.ApiService.GetPages(file.FileGuid.ToString());
                                if (pageResult.HasError)
                                {
                                    if (pageResult.Exception is InvalidIDException)
                                    {
                                        await DialogManager.ShowMessageAsync(Strings.File_Not_Found);
                                    }
                                    else
                                    {
                                        await TOErrorDialog.ShowError("MelviNor", pageResult.Exception);
                                    }
                                }
                                else if (pageResult.Result.Any())
                                {
                                    // The file is shown only if pages came back and SetPages left
                                    // file.Pages non-empty; an empty page result shows nothing.
                                    await FileBase.SetPages(file, pageResult.Result, repository.ApiService);

                                    if (file.Pages != null && file.Pages.Any())
                                    {
                                        libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles, false, false, null, false));
                                    }
                                }
                            }
                            else if (file.FileType == FileType.Media)
                            {
                                // Media files need a link refresher; when the helper returns null
                                // the file is not shown.
                                var linkRefresher = await FileHelper.CreateMediaFileLinkRefresher(repository, ((App)System.Windows.Application.Current).DialogPerWindowManager, file as MediaFile);
                                if (linkRefresher != null)
                                    libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles, false, false, linkRefresher, false));    // validity of media file link will be checked in caller function
                            }
                        }
                        finally
                        {
                            // Reset in finally so every exit path, including early returns, clears
                            // the guard; InvalidateRequerySuggested makes WPF re-run CanExecute so
                            // the command enables again.
                            isViewing = false;

                            CommandManager.InvalidateRequerySuggested();
                        }
                    },
                    p =>
                    {
                        // if prevents the repeated opening when double clicked
                        if (isViewing == true)
                        {
                            return false;
                        }

                        // CanExecute: false while a view is running, when the first element is not
                        // a FileBase, or when the file cannot be previewed.
                        object[] parameters = p as object[];
                        if (p == null)
                            return false;

                        var file = parameters[0] as FileBase;
                        if (file == null)
                            return false;

                        if (file.CanPreview == false)
                        {
                            return false;
                        }

                        return true;
                    }));
            }
        }

        private ICommand externalViewCommand;
        public ICommand ExternalViewCommand
        {
            get
            {
                // Scans all parameters in any order: the last FileBase found is the file and the
                // last FrameworkElement found gives the requesting rectangle; without an element
                // the rectangle stays an empty Rect.
                return externalViewCommand ?? (externalViewCommand = new RelayCommand(
                    p =>
                    {
                        var parameters = p as object[];
                        if (parameters == null)
                            return;

                        FileBase file = null;
                        Rect controlRectRequestingView = new Rect();
                        foreach (var param in parameters)
                        {
                            if (param is FileBase)
                            {
                                file = param as FileBase;
                            }
                            else if (param is FrameworkElement)
                            {
                                controlRectRequestingView = (param as FrameworkElement).GetControlRect();
                            }
                        }

                        if (file == null)
                            return;

                        // Documents and media get the same arguments marked for external view; any
                        // other file type does nothing.
                        switch (file.FileType)
                        {
                            case FileType.Document:
                                libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles, false, false, null, false) { IsForExternalView = true, ControlRectRequestingView = controlRectRequestingView });
                                break;
                            case FileType.Media:
                                libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles, false, false, null, false) { IsForExternalView = true, ControlRectRequestingView = controlRectRequestingView });    // for media file, we DON'T fetch the link here. Thus, the Uri does not exist at this time. We'll create the uri in later stage to see if it's null.
                                break;
                        }
                    },
                    p =>
                    {
                        // CanExecute requires the first element to be a previewable FileBase, not
                        // being in add-file mode, and the external-view configuration flag.
                        object[] parameters = p as object[];
                        if (parameters == null)
                            return false;

                        var file = parameters[0] as FileBase;
                        if (file == null)
                            return false;

                        if (file.CanPreview == false)
                        {
                            return false;
                        }

                        if (libraryControl.IsAddFileMode)
                        {
                            return false;
                        }

                        if (repository.ConfigModel.IsExternalFileViewEnabled)
                        {
                            return true;
                        }

                        return false;
                    }));
            }
        }

        /// <summary>
        /// Each loop first copies the uploading items with ToList, so it iterates a copy rather
        /// than the live collection while the cancel commands run. Items that are not UploadFile
        /// are skipped.
        /// </summary>
        public void CancelUploadOnLogout()
        {
            foreach (var file in files.Where(f => f.File.Status == ConversionStatusType.Uploading).ToList())
            {
                var uploadFile = file.File as UploadFile;
                if (uploadFile != null)
                {
                    uploadFile.CancelUploadCommand.Execute(null);
                }
            }

            foreach (var refFile in referenceFiles.Where(rf => rf.File.Status == ConversionStatusType.Uploading).ToList())
            {
                var uploadFile = refFile.File as UploadFile;
                if (uploadFile != null)
                {
                    uploadFile.CancelUploadCommand.Execute(null);
                }
            }
        }

        /// <summary>
        /// Removes the handler added in the constructor before the base disposal runs.
        /// </summary>
        protected override void OnDispose()
        {
            FileSearchControlViewModel.SearchExecuted -= FileSearchControlViewModel_SearchExecuted;

            base.OnDispose();
        }

        /// <summary>
        /// Maps the element's own bounds (0, 0, ActualWidth, ActualHeight) into root coordinates;
        /// for example, a 100×40 element placed at (30, 50) with no scaling gives Rect(30, 50, 100,
        /// 40).
        /// </summary>
        protected Rect? GetOrigin(FrameworkElement visual, Visual root)
        {
            if (visual != null && root != null)
            {
                var rectInWindow = visual.TransformToAncestor(
                    root).TransformBounds(new Rect(0, 0, visual.ActualWidth, visual.ActualHeight));

                return rectInWindow;
            }

            return null;
        }

        /// <summary>
        /// Requires both the configured property-setting flag and not being in add-file mode.
        /// </summary>
        public bool IsFilePropertySettingEnabled
        {
            get
            {
                return repository.ConfigModel.IsFilePropertySettingEnabled && !IsAddFileMode;
            }
        }

        /// <summary>
        /// Exists only while the property dialog is in use; the command disposes it and sets it
        /// back to null afterwards.
        /// </summary>
        private FilePropertyPanelViewModel filePropertyPanelVM;
        public FilePropertyPanelViewModel FilePropertyPanelVM
        {
            get
            {
                return filePropertyPanelVM;
            }
            set
            {
                SetProperty(ref filePropertyPanelVM, value);
            }
        }

        /// <summary>
        /// Guards the property command against running twice while a dialog is being prepared or
        /// shown.
        /// </summary>
        private bool isUpdatingFileProperty = false;
        private RelayCommand filePropertySettingCommand;
        public ICommand FilePropertySettingCommand
        {
            get
            {
                return filePropertySettingCommand ?? (filePropertySettingCommand = new RelayCommand(
                    async p =>
                    {
                        if (isUpdatingFileProperty == true)
                        {
                            return;
                        }
                        isUpdatingFileProperty = true;

                        SelectableFileViewModel selectedVM;
                        // Reads the first selected item from files when
                        // IsClickToDisplayRefFileList is true, and from referenceFiles otherwise.
                        if (IsClickToDisplayRefFileList)
                        {
                            selectedVM = files.FirstOrDefault(f => f.IsSelected);
                        }
                        else
                        {
                            selectedVM = referenceFiles.FirstOrDefault(rf => rf.IsSelected);
                        }
                        if (selectedVM == null)
                        {
                            return;
                        }
                        FilePropertyPanelVM = new FilePropertyPanelViewModel(repository);

                        // If SetFile returns false, the guard is cleared and CanExecute is
                        // re-queried without opening a dialog.
                        if (await FilePropertyPanelVM.SetFile(selectedVM.File) == false)
                        {
                            isUpdatingFileProperty = false;

                            CommandManager.InvalidateRequerySuggested();
                            return;
                        }

                        FilePropertyPanelVM.PanelVisibility = Visibility.Visible;

                        // The panel is disposed and released only after the awaited dialog call
                        // completes.
                        await DialogManager.ShowMessageAsync(new FilePropertyDialog(System.Windows.Application.Current.MainWindow as UIFramework.View.Controls.TOWindow, FilePropertyPanelVM));

                        FilePropertyPanelVM.Dispose();
                        FilePropertyPanelVM = null;
                        isUpdatingFileProperty = false;

                        CommandManager.InvalidateRequerySuggested();
                    },
                    p =>
                    {
                        // Enabled only when exactly one item is selected in the same list the
                        // execute branch reads; zero or several selections disable it.
                        if (isUpdatingFileProperty == true)
                        {
                            return false;
                        }

                        if (IsClickToDisplayRefFileList)
                        {
                            return files.Count(f => f.IsSelected) == 1;
                        }
                        else
                        {
                            return referenceFiles.Count(rf => rf.IsSelected) == 1;
                        }
                    }));
            }
        }
    }

    /// <summary>
    /// Snapshot of one completed search: term and dates, category, page number and whether more
    /// pages exist. SearchFiles writes a new instance each time, and LoadMoreCommand reads it to
    /// continue paging.
    /// </summary>
    class FileSearchState
    {
        public SearchInfo SearchInfo { get; private set; }

        public int PageNo { get; private set; }

        public bool CanGetMore { get; private set; }

        public FileCategory Category { get; private set; }

        public FileSearchState(SearchInfo searchInfo, FileCategory category, int pageNo, bool canGetMore)
        {
            this.SearchInfo = searchInfo;
            this.Category = category;
            this.PageNo = pageNo;
            this.CanGetMore = canGetMore;
        }
    }
}
