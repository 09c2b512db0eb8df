/*
 * View model for a library page that lists system documents. It searches the remote API one page
 * at a time and keeps the results in a synchronized observable collection behind a collection
 * view. Users who are allowed to upload can add documents through a file dialog, drag-and-drop or
 * web page capture. Searches start from the search control's event, from Search or from
 * LoadMoreCommand, and SearchFiles stores a FileSearchState that later load-more calls read to ask
 * for the next page. Uploads are inserted at the top of the list and survive a list-clearing
 * search while they are still uploading. Viewing, export, delete and file view model creation go
 * through the library control, and OnActive resets both the search state and the list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// View Model for LibrarySystemDocument
    /// </summary>
    internal class LibrarySystemDocumentViewModel : ModelBase, ILibraryMenu
    {
        private readonly IRepository repository;
        private readonly ILibraryControl libraryControl;

        /// <summary>
        /// Null until a search completes, and reset to null by OnActive; while it is null,
        /// LoadMoreCommand runs a fresh first-page search instead of requesting a next page.
        /// </summary>
        protected FileSearchState latestSearchState;
        /// <summary>
        /// Holds search results and local uploads together; uploads are inserted at index 0 and
        /// search results are appended.
        /// </summary>
        protected InterObservable<SelectableFileViewModel> systemDocuments;
        #region view property
        public ICollectionView SystemDocumentCollectionView { get; private set; }
        /// <summary>
        /// Bounds of the control that requested viewing, relative to the root visual; set by
        /// ViewCommand before the content is shown.
        /// </summary>
        private Rect? contentOrigin = null;

        /// <summary>
        /// Lets SearchFiles drop results from a search that a newer search has overtaken: a token
        /// is taken with Create before the API calls and tested with Check after each await.
        /// </summary>
        private readonly SearchState searchFileState = new SearchState();

        #endregion view property

        public LibrarySystemDocumentViewModel(IRepository repository, ILibraryControl libraryControl)
        {
            this.repository = repository;
            this.libraryControl = libraryControl;
            // The collection and its default view are created on the dispatcher so the view
            // belongs to the UI thread; registering a lock object with
            // EnableCollectionSynchronization lets the bound collection be changed from other
            // threads.
            this.GetDispatcher().Invoke(() =>
            {
                this.systemDocuments = new InterObservable<SelectableFileViewModel>();
                BindingOperations.EnableCollectionSynchronization(this.systemDocuments, new object());
                this.SystemDocumentCollectionView = CollectionViewSource.GetDefaultView(this.systemDocuments);
            }, System.Windows.Threading.DispatcherPriority.DataBind);

            // The search control's date range runs from 1 January 2000 to ten years after today.
            this.FileSearchControlViewModel = new SearchControlViewModel(true, new DateTime(2000, 1, 1),
                DateTime.Today.AddYears(10));
            this.FileSearchControlViewModel.InputMemo = Strings.Library_SearchFiles;
            this.FileSearchControlViewModel.SearchExecuted += this.FileSearchControlViewModel_SearchExecuted;

            // Guests return here, so isAllowUpload keeps its default false and every upload path
            // stays disabled for them.
            if (this.repository.ProfileModel.IsGuest)
            {
                return;
            }

            UserRole userRole = this.repository.ProfileModel.UserProfile.UserRole;
            // Upload needs the system-document upload setting enabled and a TenantAdmin or
            // UserAdmin role; this is evaluated once, so later changes to configuration or role
            // are not picked up by this instance.
            this.isAllowUpload = this.repository.ConfigModel.IsEnabledSystemDocumentUpload &&
                       (userRole == UserRole.TenantAdmin ||
                        userRole == UserRole.UserAdmin);
        }

        private void FileSearchControlViewModel_SearchExecuted(object sender, SearchInfo e)
        {
            // The category is always SystemOnly, whatever the search control offers.
            this.Search(e.Term, FileCategory.SystemOnly, e.StartTime, e.EndTime);
        }

        #region properties
        public string Title => Strings.SystemDocument_Title;

        public Rect? ContentOrigin
        {
            get => this.contentOrigin;
            set => this.SetProperty(ref this.contentOrigin, value);
        }

        private bool _isSearching;
        public bool IsSearching
        {
            get
            {
                return this._isSearching;
            }
            set
            {
                // Returns early on an unchanged value, so no change notification is raised for it.
                if (this._isSearching == value)
                {
                    return;
                }
                this.SetProperty(ref this._isSearching, value);
            }
        }

        /// <summary>
        /// if for AddFile
        /// if false, for viewer
        /// </summary>
        public bool IsAddFileMode => this.libraryControl.IsAddFileMode;
        public Visibility WebCaptureButtonVisibility => this.libraryControl.WebCaptureButtonVisibility;
        private readonly bool isAllowUpload = false;
        /// <summary>
        /// Even admins cannot upload while the library is in add-file mode.
        /// </summary>
        public bool IsAllowUpload => this.isAllowUpload && !this.IsAddFileMode;
        public LocalConfig LocalConfig => this.repository.LocalConfig;
        #endregion properties

        /// <summary>
        /// Search keyword, category, for remote file search
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="category"></param>
        public void Search(string keyword = null, FileCategory category = FileCategory.SystemOnly,
            DateTime? startTime = null, DateTime? endTime = null)
        {
            // With the default page 1 and list clearing, every call starts a new result list
            // rather than appending.
            this.SearchFiles(keyword, category, startTime, endTime);
        }

        protected override void OnDispose()
        {
            // Removing the capture handler is harmless when PrepareWebPageCaptureWindow never
            // attached it, because removing an absent delegate from an event does nothing.
            this.FileSearchControlViewModel.SearchExecuted -= this.FileSearchControlViewModel_SearchExecuted;
            this.repository.WebPageCaptureModel.ImagePathNotificationForLibrarySystemDocuments -= this.WebPageCaptureModel_ImagePathNotificationForLibrarySystemDocuments;
            base.OnDispose();
        }

        #region implement ILibraryMenu
        #region properties
        private RelayCommand uploadCommand = null;
        private ICommand loadMoreCommand = null;
        #endregion properties

        #region commands for ILibraryMenu
        /// <summary>
        /// Select local file to upload
        /// </summary>
        public ICommand UploadCommand
        {
            get
            {
                // The command is created lazily once and cached; each chosen file goes to index 0,
                // so the last file returned ends up at the top of the list.
                return this.uploadCommand ?? (this.uploadCommand = new RelayCommand(p =>
                {
                    // Only extensions allowed by server configuration are offered to the upload
                    // file selection.
                    string allowExtensions = this.repository.ConfigModel.SupportedSystemDocumentExtension;

                    var fileInfos = MelviNor.Client.Desktop.Application.Model.Data.UploadFile.UploadFiles(this.repository, allowExtensions);
                    foreach (var fileInfo in fileInfos)
                    {
                        this.systemDocuments.Insert(0, this.libraryControl.GetOrCreateSelectableFileViewModel(fileInfo));
                    }
                }));
            }
        }

        /// <summary>
        /// Export file to local
        /// </summary>
        public ICommand ExportCommand => this.libraryControl.ExportCommand;

        /// <summary>
        /// Load the next page of documents
        /// </summary>
        public ICommand LoadMoreCommand
        {
            get
            {
                return this.loadMoreCommand ?? (this.loadMoreCommand = new RelayCommand(p =>
                    {
                        // A finished result set (CanGetMore false) makes the command do nothing,
                        // which prevents repeated requests past the last page.
                        if (this.latestSearchState != null)
                        {
                            if (!this.latestSearchState.CanGetMore)
                            {
                                return;
                            }
                        }

                        if (this.latestSearchState == null)
                        {
                            this.Search(category: FileCategory.SystemOnly);
                        }
                        else
                        {
                            // Repeats the stored term, category and dates with the next page
                            // number and isClearList false, so the new page is appended below the
                            // rows already shown.
                            this.SearchFiles(
                                this.latestSearchState.SearchInfo.Term,
                                this.latestSearchState.Category,
                                this.latestSearchState.SearchInfo.StartTime,
                                this.latestSearchState.SearchInfo.EndTime,
                                this.latestSearchState.PageNo + 1,
                                false);
                        }
                    })
                );
            }
        }

        /// <summary>
        /// Reentrancy guard for ViewCommand; while true, a second execution returns at once and
        /// CanExecute reports false.
        /// </summary>
        private bool isViewing = false;
        private ICommand viewCommand = null;
        private ICommand externalViewCommand = null;
        private ICommand fileDropCommand = null;

        /// <summary>
        /// View selected document
        /// </summary>
        public ICommand ViewCommand
        {
            get
            {
                // The parameter is expected to be an object array of the file, the requesting
                // control and the root visual, in that order.
                return this.viewCommand ?? (this.viewCommand = new RelayCommand(async p =>
                        {
                            if (this.isViewing)
                            {
                                return;
                            }
                            this.isViewing = true;

                            try
                            {
                                object[] objs = p as object[];
                                FileBase file = objs[0] as FileBase;
                                if (file == null)
                                {
                                    return;
                                }

                                FrameworkElement control = objs[1] as FrameworkElement;
                                Visual root = objs[2] as Visual;

                                // The origin is captured before any await, while the control's
                                // layout still matches the click.
                                this.ContentOrigin = this.GetOrigin(control, root);

                                // Only document files are opened here; any other file type falls
                                // through without action.
                                if (file.FileType == FileType.Document)
                                {
                                    DocumentFile documentFile = file as DocumentFile;
                                    // Files that are not DocumentFile skip migration; a
                                    // DocumentFile continues only when Migrate returns true.
                                    if (documentFile == null || await documentFile.Migrate(this.repository))
                                    {
                                        var pagesResult = await this.repository.ApiService.GetPages(file.FileGuid.ToString());
                                        if (pagesResult.HasError)
                                        {
                                            // An invalid ID is reported as file not found; any
                                            // other API error is shown in the error dialog.
                                            if (pagesResult.Exception is InvalidIDException)
                                            {
                                                await DialogManager.ShowMessageAsync(Strings.File_Not_Found, MessageDialogStyle.Affirmative);
                                            }
                                            else
                                            {
                                                await TOErrorDialog.ShowError("MelviNor", pagesResult.Exception);
                                            }
                                        }
                                        else if (pagesResult.Result.Any())
                                        {
                                            // Pages are attached to the file first, and viewing
                                            // starts only if the file then actually has pages, so
                                            // an empty page list opens nothing.
                                            await FileBase.SetPages(file, pagesResult.Result, this.repository.ApiService);
                                            if (file.Pages != null && file.Pages.Any())
                                            {
                                                this.libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles));
                                            }
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                // Runs on every exit path, including the early return for a
                                // missing file; requerying makes bound controls re-run CanExecute
                                // now that viewing has finished.
                                this.isViewing = false;
                                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                            }
                        },
                        o =>
                        {
                            if (this.isViewing)
                            {
                                return false;
                            }

                            object[] objs = o as object[];
                            if (o == null)
                            {
                                return false;
                            }

                            FileBase file = objs[0] as FileBase;
                            if (file == null)
                            {
                                return false;
                            }

                            if (!file.CanPreview)
                            {
                                return false;
                            }

                            return true;
                        }));
            }
        }

        /// <summary>
        /// View selected system document in external app
        /// </summary>
        public ICommand ExternalViewCommand
        {
            get
            {
                // The parameter array is scanned in any order: the last FileBase becomes the file
                // and the last FrameworkElement supplies the rectangle, which stays empty if no
                // element is present.
                return this.externalViewCommand ?? (this.externalViewCommand = new RelayCommand(p =>
                    {
                        object[] objs = p as object[];
                        if (objs == null)
                        {
                            return;
                        }
                        FileBase file = null;
                        var rect = new Rect();
                        foreach (var obj in objs)
                        {
                            if (obj is FileBase)
                            {
                                file = obj as FileBase;
                            }
                            else if (obj is FrameworkElement)
                            {
                                rect = ViewHelper.GetControlRect(obj);
                            }
                        }
                        if (file.FileType == FileType.Document)
                        {
                            // The view request is flagged for external viewing and carries the
                            // requesting control's rectangle.
                            this.libraryControl.ViewContent(new ViewContentArgs(file, ContentFrom.OrignalFiles)
                            {
                                IsForExternalView = true,
                                ControlRectRequestingView = rect,
                            });
                        }
                    },
                    o =>
                    {
                        object[] objs = o as object[];
                        if (objs == null)
                        {
                            return false;
                        }
                        FileBase file = objs[0] as FileBase;
                        if (file == null)
                        {
                            return false;
                        }

                        if (!file.CanPreview)
                        {
                            return false;
                        }

                        // External viewing also requires the configuration switch, in addition to
                        // the previewable-file checks.
                        if (this.repository.ConfigModel.IsExternalFileViewEnabled == false)
                        {
                            return false;
                        }

                        return true;
                    }));
            }
        }

        /// <summary>
        /// Delete selected documents from Document list
        /// </summary>
        public ICommand DeleteCommand => this.libraryControl.DeleteCommand;

        /// <summary>
        /// Upload files dropped onto the list
        /// </summary>
        public ICommand FileDropCommand
        {
            get
            {
                return this.fileDropCommand ?? (this.fileDropCommand = new RelayCommand(p =>
                    {
                        // Work is posted to the dispatcher with BeginInvoke, so the drop handler
                        // returns before the uploads start.
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                        {
                            string[] paths = p as string[];
                            // The whole drop is ignored when the number of dropped paths fails the
                            // upload count check.
                            if (!FileHelper.IsFileUploadCountValid(paths.Length))
                            {
                                return;
                            }

                            // Paths whose extensions are not in the supported system-document list
                            // are filtered out, and each remaining path is uploaded and inserted
                            // at the top.
                            foreach (string path in FileHelper.GetSupportedFilePathListForDragDrop(paths,
                                this.repository.ConfigModel.SupportedSystemDocumentExtensionList, false, null, false))
                            {
                                this.Upload(path);
                            }
                        }));
                    },
                    o =>
                    {
                        // Dropping is refused in add-file mode, for users without upload rights
                        // and when the paths fail the supported-extension check.
                        if (this.IsAddFileMode)
                        {
                            return false;
                        }

                        if (!this.IsAllowUpload)
                        {
                            return false;
                        }

                        string[] paths = o as string[];
                        if (paths == null)
                        {
                            return false;
                        }

                        return FileHelper.CheckFilePathListSupportedForDragDrop(paths,
                            this.repository.ConfigModel.SupportedSystemDocumentExtensionList, false, null, false);
                    }));
            }
        }
        #endregion commands for ILibraryMenu

        #region methods
        /// <summary>
        /// Fetches one page of file metadata, then the total count to decide whether more pages
        /// exist, then stores the search state and fills the list; any failure or staleness returns
        /// before the list or state is touched.
        /// </summary>
        private async void SearchFiles(string searchText = null, FileCategory category = FileCategory.SystemOnly,
            DateTime? startTime = null, DateTime? endTime = null,
            int pageNo = 1, bool isClearList = true)
        {
            this.IsSearching = true;
            try
            {
                var searchState = this.searchFileState.Create();
                IEnumerable<FileMeta> result;
                try
                {
                    // Pages are requested with a size of 20; a failure ends the search silently
                    // and leaves the current list as it is.
                    result = await this.repository.ApiService.GetFiles(
                        searchText, startTime, endTime, pageNo, 20, false, category.ToString());
                }
                catch (Exception)
                {
                    return;
                }

                // A newer search started during the await, so these results are dropped.
                if (!this.searchFileState.Check(searchState))
                {
                    return;
                }

                bool canGetMore = false;
                try
                {
                    int count = await this.repository.ApiService.GetFileCount(searchText, startTime, endTime,
                        category.ToString());
                    if (count > this.libraryControl.DefaultPageSize)
                    {
                        // Example: with DefaultPageSize 20 and count 45, Ceiling(2.25) is 3, so
                        // pages 1 and 2 allow more and page 3 does not; a count of 20 or fewer
                        // never allows more.
                        if (Math.Ceiling(count / (double)this.libraryControl.DefaultPageSize) > pageNo)
                        {
                            canGetMore = true;
                        }
                    }
                }
                catch (Exception e)
                {
                    // A failed count is logged and the fetched page is discarded, so the list does
                    // not change.
                    App.logger.ErrorFormat("Failed to get System Document count. {0}", e.Message);
                    App.logger.ErrorFormat(e.StackTrace);
                    return;
                }

                if (!this.searchFileState.Check(searchState))
                {
                    return;
                }

                // Stored only after both API calls succeed for the current search, so
                // LoadMoreCommand always continues from a page that was actually shown.
                this.latestSearchState = new FileSearchState(
                    new SearchInfo(searchText, startTime, endTime, null, null),
                    category, pageNo, canGetMore);
                if (isClearList)
                {
                    // for upload files
                    this.systemDocuments.Remove(f => !this.IsUploading(f.File));
                    this.libraryControl.UpdateContentList();
                }

                foreach (FileMeta fileMeta in result)
                {
                    // Each metadata record becomes a file model and is wrapped by the library
                    // control's shared view model factory before being appended.
                    FileBase file = FileBase.FromMeta(fileMeta, this.repository.ApiService);
                    var fileViewModel = this.libraryControl.GetOrCreateSelectableFileViewModel(file, null, null, true);
                    this.systemDocuments.Add(fileViewModel);
                }
            }
            finally
            {
                // IsSearching is cleared on every exit, including stale and failed searches.
                this.IsSearching = false;
            }
        }

        /// <summary>
        /// Get bounds of the control relative to root
        /// </summary>
        /// <param name="visual"></param>
        /// <param name="root"></param>
        /// <returns></returns>
        protected Rect? GetOrigin(FrameworkElement visual, Visual root)
        {
            // Maps the control's own rectangle (0, 0, ActualWidth, ActualHeight) into the root's
            // coordinates, or gives null when either argument is missing.
            var rect = (root != null && visual != null) ?
                visual.TransformToAncestor(root).TransformBounds(new Rect(0, 0, visual.ActualWidth, visual.ActualHeight)) :
                (Rect?)null;
            return rect;
        }

        /// <summary>
        /// Upload file of path
        /// </summary>
        /// <param name="path"></param>
        /// <returns></returns>
        public FileBase Upload(string path)
        {
            // The upload model is created from the path and shown at the top of the list at once;
            // the same model is returned to the caller.
            var file = UploadFile.Upload(path, this.repository);
            this.systemDocuments.Insert(0, this.libraryControl.GetOrCreateSelectableFileViewModel(file));
            return file;
        }

        /// <summary>
        /// return true if it is uploading
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private bool IsUploading(FileBase file)
        {
            // Only UploadFile instances can be in progress; files from search results always count
            // as not uploading.
            if (!(file is UploadFile))
            {
                return false;
            }

            return file.Status == ConversionStatusType.Uploading;
        }

        private RelayCommand uploadWebCaptureCommand = null;
        private void PrepareWebPageCaptureWindow()
        {
            // Capture results are only accepted when uploading is allowed and the page is not in
            // add-file mode.
            if (this.IsAllowUpload == false)
            {
                return;
            }

            if (this.IsAddFileMode)
            {
                return;
            }

            // Removing before adding keeps exactly one subscription, however many times the
            // capture window is opened.
            this.repository.WebPageCaptureModel.ImagePathNotificationForLibrarySystemDocuments -= this.WebPageCaptureModel_ImagePathNotificationForLibrarySystemDocuments;
            this.repository.WebPageCaptureModel.ImagePathNotificationForLibrarySystemDocuments += this.WebPageCaptureModel_ImagePathNotificationForLibrarySystemDocuments;
        }

        private void WebPageCaptureModel_ImagePathNotificationForLibrarySystemDocuments(object sender, string path)
        {
            // A null or empty path from the capture model is ignored; any other path is uploaded
            // like a dropped file.
            if (string.IsNullOrEmpty(path))
            {
                return;
            }

            this.Upload(path);
        }

        public ICommand UploadWebCaptureCommand
        {
            get
            {
                return this.uploadWebCaptureCommand ?? (this.uploadWebCaptureCommand = new RelayCommand(p =>
                {
                    // The command does nothing unless the capture button is visible.
                    if (this.libraryControl.WebCaptureButtonVisibility != Visibility.Visible)
                    {
                        return;
                    }

                    // The rectangle of the clicked control is passed to the capture window with
                    // this screen as the requester, and the handler is attached before the window
                    // is shown.
                    Rect controlRect = ViewHelper.GetControlRect(p);
                    this.PrepareWebPageCaptureWindow();
                    this.repository.WebPageCaptureModel.DisplayWebPageCaptureWindow(ScreenRequester.LibrarySystemDocument,
                        false, Strings.SystemDocument_Title, controlRect);
                }));
            }
        }

        #endregion methods
        #endregion

        #region implement ISubLibraryViewModel
        /// <summary>
        /// Reset parameters for initail source
        /// </summary>
        public void OnActive()
        {
            // Clearing the search state makes the next LoadMoreCommand start again from page 1.
            this.latestSearchState = null;

            // for upload files
            foreach (var item in this.systemDocuments)
            {
                // Only UploadFile items are disposed before the list is cleared; file models from
                // search results are removed without disposal.
                if (item.File is UploadFile)
                {
                    item.File.Dispose();
                }
            }
            this.systemDocuments.Clear();
        }

        public SearchControlViewModel FileSearchControlViewModel { get; private set; }

        #endregion implement ISubLibraryViewModel
    }
}
