using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// A paged file (document, note, shared-screen note): one page view model per file page, kept
    /// in step with the file's page list, and the selected page. Selecting a page leaves the old
    /// one (its notes are saved) and announces the new one; a page chosen by the application or
    /// the server is shown without being announced again.
    /// </summary>
    internal abstract class AbstractFileViewModel : ContentViewModel
    {
        protected readonly INoteEventListener noteEventListener;
        protected readonly INavigateEventListener navigateListener;
        private readonly ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController;

        private ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>> pages;
        private CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode> selectedPage;
        private Brush background;
        private bool isRequestingCreatNewPage;
        private RelayCommand createNewPageCommand;

        protected AbstractFileViewModel(FileBase file, IPageGuideController pageGuideController, INoteEventListener noteEventListener, INavigateEventListener navigateListener,
            ITOPageViewListener toPageViewListener, IFileOperationModelEventListener fileOperationListener, InkModel inkModel, IRepository repository,
            IFootnoteController footnoteController, IDialogPerWindow dialogPerWindow, IDesktopCaptureEventListener desktopCaptureListener = null,
            IPreviewContentExternalViewController previewContentExternalViewController = null, IBookmarkListController bookmarkListController = null,
            ILibraryMeetingOrRoomFileViewController libraryMeetingOrRoomFileViewController = null, bool? isRightSide = null)
            : base(inkModel, repository, dialogPerWindow, previewContentExternalViewController, bookmarkListController)
        {
            this.File = file;
            this.FootnoteViewModel = new FootnoteViewModel(file, repository, footnoteController);
            this.PageGuideController = pageGuideController;
            this.noteEventListener = noteEventListener;
            this.navigateListener = navigateListener;
            this.FileOperationListener = fileOperationListener;
            this.DesktopCaptureListener = desktopCaptureListener;
            this.libraryMeetingOrRoomFileViewController = libraryMeetingOrRoomFileViewController;
            // Only true sets IsRightSideView; false and null leave it at its default.
            if (isRightSide.HasValue && isRightSide.Value)
            {
                IsRightSideView = isRightSide.Value;
            }

            // Unsubscribed in OnDispose.
            this.PageGuideController.PageEditRightsChanged += PageGuideController_PageEditRightsChanged;

            // The page view models are rebuilt from the file's Pages property, matched by page
            // GUID, and the selection is recreated on each rebuild.
            this.Pages = new ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>>(
                file, nameof(file.Pages),
                filePages =>
                {
                    var result = new ConvertedObservableCollection<FilePage, DocumentPageViewModel>(filePages,
                        page => this.CreatePage(file, page),
                        (page, pageViewModel) => page.PageGuid == pageViewModel.Page.PageGuid);
                    // Each rebuilt collection gets its own lock object, so WPF bindings can follow
                    // changes to it made from another thread.
                    BindingOperations.EnableCollectionSynchronization(result, new object());
                    // Every rebuild of the page list replaces the selector, so the first page is
                    // selected again and the old selector is disposed.
                    this.CreateSelectedPage(result);
                    return result;
                });

            if (this.libraryMeetingOrRoomFileViewController != null)
            {
                // The hash code tells apart two views of the same file; CloseAsync reports the
                // close with the same value.
                this.libraryMeetingOrRoomFileViewController.ViewingFile(file.FileGuid, this.GetHashCode());
            }

            CreateAddBookmarkPanelVM();
        }

        public IPageGuideController PageGuideController { get; private set; }

        public IFileOperationModelEventListener FileOperationListener { get; private set; }

        public IDesktopCaptureEventListener DesktopCaptureListener { get; private set; }

        public ConvertedModel<ObservableCollection<FilePage>, ObservableCollection<DocumentPageViewModel>> Pages
        {
            get { return pages; }
            protected set { SetProperty(ref pages, value); }
        }

        public CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode> SelectedPage
        {
            get { return selectedPage; }
            protected set { SetProperty(ref selectedPage, value); }
        }

        public virtual Brush Background
        {
            get { return background; }
            set { SetProperty(ref background, value); }
        }

        public Visibility ShowPageNavigationRowButtons
        {
            get { return Visibility.Visible; }
        }

        public override bool CanFreezePane
        {
            get { return true; }
        }

        public bool IsPreviousPageButtonClickable
        {
            // Disabled on the first page (index 0) and when nothing is selected (index -1).
            get { return SelectedPage != null && SelectedPage.SelectedIndex > 0; }
        }

        public bool IsNextPageButtonClickable
        {
            get
            {
                // With 5 pages, index 3 enables the button and index 4, the last, disables it;
                // index -1 disables it too.
                return SelectedPage != null && Pages != null && Pages.TargetValue != null &&
                       SelectedPage.SelectedIndex >= 0 && SelectedPage.SelectedIndex < Pages.TargetValue.Count - 1;
            }
        }

        public bool CanCreatePage
        {
            get { return PageGuideController.CanCreateWBPage; }
        }

        /// <summary>
        /// True while a new page is being asked for; no second request starts meanwhile.
        /// </summary>
        public bool IsRequestingCreatNewPage
        {
            get { return isRequestingCreatNewPage; }
            set
            {
                // Requery only on a real change, so CreateNewPageCommand re-reads its CanExecute
                // and blocks or allows another request.
                if (SetProperty(ref isRequestingCreatNewPage, value))
                {
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public ICommand CreateNewPageCommand
        {
            get
            {
                return createNewPageCommand ?? (createNewPageCommand = new RelayCommand(
                    p => CreateNewPage(),
                    p => CanCreatePage && !IsRequestingCreatNewPage));
            }
        }

        /// <summary>
        /// Builds the view model of one file page with its note pages.
        /// </summary>
        protected abstract DocumentPageViewModel CreatePage(FileBase file, FilePage page);

        /// <summary>
        /// Only files that can grow (notes) create pages.
        /// </summary>
        protected virtual void CreateNewPage()
        {
        }

        /// <summary>
        /// The rights to create pages changed: the bound button reads them again.
        /// </summary>
        public void UpdateEditRights()
        {
            OnPropertyChanged(nameof(CanCreatePage));
            // Queued on the application's dispatcher, so the requery runs on the UI thread
            // whichever thread raised the rights change.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(CommandManager.InvalidateRequerySuggested));
        }

        private void PageGuideController_PageEditRightsChanged(object sender, EventArgs e)
        {
            UpdateEditRights();
        }

        /// <summary>
        /// The first page is shown at once without being announced; the view or the meeting
        /// selects the page to go to.
        /// </summary>
        protected void CreateSelectedPage(ConvertedObservableCollection<FilePage, DocumentPageViewModel> collection)
        {
            // Unhooks and disposes the previous selector first; otherwise it would still
            // deactivate and navigate pages of a list that is gone.
            this.DisposeSelectedPage();
            var selector = new CollectionSelector<Guid, DocumentPageViewModel, ContentOperationMode>(collection,
                p => p == null || p.Page == null ? Guid.Empty : p.Page.PageGuid);
            if (collection.Count > 0)
            {
                // The first page is selected before SelectionChanged is subscribed below, so it is
                // never deactivated, navigated or announced through the handler.
                selector.SetSelectedItem(collection.FirstOrDefault(), ContentOperationMode.FromApplication);
            }

            selector.SelectionChanged += SelectedPage_SelectionChanged;
            // Adding or removing pages can move the current page to or from either end of the
            // list.
            collection.CollectionChanged += (s, e) => RaisePageButtonsChanged();
            this.SelectedPage = selector;
            RaisePageButtonsChanged();
        }

        protected void DisposeSelectedPage()
        {
            if (this.SelectedPage != null)
            {
                this.SelectedPage.SelectionChanged -= SelectedPage_SelectionChanged;
                this.SelectedPage.Dispose();
            }
        }

        private void SelectedPage_SelectionChanged(object sender, PropertyChangedArgs<DocumentPageViewModel, ContentOperationMode> e)
        {
            // Deactivate is not awaited: the new page navigates while the old page's notes are
            // still being saved.
            if (e.OldValue != null)
            {
                // Saves the notes of the page left and resets its view.
#pragma warning disable 4014
                e.OldValue.Deactivate();
#pragma warning restore 4014
            }

            if (e.NewValue != null)
            {
                e.NewValue.Navigate();
            }

            RaisePageButtonsChanged();
        }

        private void RaisePageButtonsChanged()
        {
            OnPropertyChanged(nameof(IsPreviousPageButtonClickable));
            OnPropertyChanged(nameof(IsNextPageButtonClickable));
        }

        /// <summary>
        /// Shows the page at the viewbox (and frozen pane) the meeting names.
        /// </summary>
        public void ChangePage(FilePage page, Rect viewbox, Rect? freezePane = null)
        {
            if (page == null)
            {
                return;
            }

            // A page named by the application or the meeting is selected as FromApplication.
            ChangePage(page.PageGuid, viewbox, freezePane, ContentOperationMode.FromApplication);
        }

        /// <summary>
        /// Goes to the page with this GUID, at the full page unless a viewbox is given.
        /// </summary>
        public void ChangePage(Guid pageGuid, Rect? viewbox = null)
        {
            // A user's change is selected as FromUser; viewbox coordinates are fractions of the
            // page, so (0, 0, 1, 1) is all of it.
            ChangePage(pageGuid, viewbox ?? new Rect(0, 0, 1, 1), null, ContentOperationMode.FromUser);
        }

        private void ChangePage(Guid pageGuid, Rect viewbox, Rect? freezePane, ContentOperationMode mode)
        {
            // Before the page list is built there is nothing to select.
            if (this.Pages == null || this.Pages.TargetValue == null)
            {
                return;
            }

            var pageViewModel = this.Pages.TargetValue.FirstOrDefault(p => p.Page.PageGuid == pageGuid);
            if (pageViewModel == null)
            {
                // An unknown GUID leaves the selection and the viewbox unchanged.
                App.logger.ErrorFormat("AbstractFileVM, ChangePage: page {0} is not in file {1}", pageGuid, this.File.FileGuid);
                return;
            }

            // The selection changes first, so the old page is deactivated and the new one
            // navigated before the viewbox is applied to the new page.
            this.SelectedPage.SetSelectedItem(pageViewModel, mode);
            pageViewModel.Viewbox = viewbox;
            if (freezePane.HasValue)
            {
                pageViewModel.FreezePane = freezePane.Value;
                // The frozen pane is kept on the file as well as on the page view model.
                this.File.FreezePane = freezePane.Value;
            }
        }

        public override void Activate()
        {
            // Removing before adding keeps a repeated Activate from subscribing twice.
            RemoveListenerAddBookmarkPanel();
            AddListenerAddBookmarkPanel();
        }

        /// <summary>
        /// async void: callers cannot wait for it; the listeners are removed only after the page's
        /// notes have been saved.
        /// </summary>
        public override async void Deactivate()
        {
            if (this.SelectedPage != null && this.SelectedPage.SelectedItem != null)
            {
                await this.SelectedPage.SelectedItem.Deactivate();
            }

            RemoveListenerAddBookmarkPanel();
            ResetIsSelectedView();
        }

        public override async Task CloseAsync()
        {
            if (this.SelectedPage != null && this.SelectedPage.SelectedItem != null)
            {
                // The notes of the page shown are saved before the view reports the close and the
                // base class closes.
                await this.SelectedPage.SelectedItem.Deactivate();
            }

            if (this.libraryMeetingOrRoomFileViewController != null)
            {
                // Same file GUID and hash code as ViewingFile in the constructor, so the
                // controller can pair the open and the close.
                this.libraryMeetingOrRoomFileViewController.ClosingFileView(this.File.FileGuid, this.GetHashCode());
            }

            await base.CloseAsync();
        }

        public override async Task SaveNotes()
        {
            // Private notes are saved first, then shared notes, one after the other.
            await SaveNote(NoteType.Private);
            await SaveNote(NoteType.Share);
        }

        public override async Task SaveNote(NoteType noteType)
        {
            // With no page selected there are no notes to save.
            if (this.SelectedPage == null || this.SelectedPage.SelectedItem == null)
            {
                return;
            }

            await this.SelectedPage.SelectedItem.SaveNote(noteType);
        }

        public override async Task ReloadNotePageDetail(NoteType noteType)
        {
            if (this.SelectedPage == null || this.SelectedPage.SelectedItem == null)
            {
                return;
            }

            await this.SelectedPage.SelectedItem.ReloadPageNoteDetail(noteType);
        }

        /// <summary>
        /// A bookmark of a paged file keeps the page and the part of it in view.
        /// </summary>
        public override void DisplayAddBookmarkPanel()
        {
            // A bookmark needs the selected page and its viewbox.
            if (this.AddBookmarkViewModel == null || this.SelectedPage == null || this.SelectedPage.SelectedItem == null)
            {
                return;
            }

            var page = this.SelectedPage.SelectedItem;
            var bookmark = new DocumentBookmark()
            {
                FileId = File.FileGuid,
                PageId = page.Page.PageGuid,
                ViewBox = page.Viewbox
            };
            this.AddBookmarkViewModel.DisplayAddBookmark(bookmark);
            // The bookmark is handed over before the base class shows the panel.
            base.DisplayAddBookmarkPanel();
        }

        protected override void OnDispose()
        {
            this.PageGuideController.PageEditRightsChanged -= PageGuideController_PageEditRightsChanged;
            // The selector is disposed before the pages it selects from; each page view model is
            // disposed before the collection itself.
            this.DisposeSelectedPage();
            if (this.Pages != null)
            {
                if (this.Pages.TargetValue != null)
                {
                    foreach (var page in this.Pages.TargetValue)
                    {
                        page.Dispose();
                    }
                }

                this.Pages.Dispose();
            }

            this.DisposeAddBookmark();
            base.OnDispose();
        }
    }
}
