/*
 * Holds the view state of one page of a file: the visible viewbox as fractions of the page, the
 * zoom scale and a freeze pane. The freeze pane is stored twice, once as a shared rect and once as
 * a private rect. The file-operation listener's IsIndependentMode decides which of the two
 * FreezePane reads and writes. Changes to the viewbox, and setting or clearing the freeze pane
 * through its command or check box, are reported by Navigate to the navigate or media-navigate
 * listener. Background and InkViewModel are created on first read, with the background's kind
 * chosen by file type. The constructor subscribes to events on the file, the listener and the ink
 * model; OnDispose removes those subscriptions. Deactivate saves both notes and resets the page.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.ViewModel.InkCanvas;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class DocumentPageViewModel : ModelBase
    {
        public readonly FileBase File;
        private readonly FilePage page;

        /// <summary>
        /// The default (0,0,1,1) is the whole page. Width or height below 1 means the view is
        /// zoomed in; Deactivate resets to this value.
        /// </summary>
        private Rect viewbox = new Rect(0, 0, 1, 1);
        private readonly INavigateEventListener navigateEventListener;
        private readonly IMediaNavigateEventListener mediaNavigateEventListener;
        private readonly IFileOperationModelEventListener fileOperationModelEventListener;
        private readonly InkModel inkModel;
        private readonly Func<DocumentPageViewModel, InkViewModel> inkViewModelCreator;
        private readonly IRepository repository;
        public readonly IDialogPerWindow _DialogPerWindow;

        public bool? IsRightSide { get; set; }

        /// <summary>
        /// The all-zero rect means "no freeze pane". IsFreezePaneChecked compares FreezePane with
        /// it, and clearing or resetting a pane writes it back.
        /// </summary>
        public static Rect RECT_EMPTY = new Rect(0, 0, 0, 0);
        private Rect shareFreezePane = DocumentPageViewModel.RECT_EMPTY;
        private Rect privateFreezePane = DocumentPageViewModel.RECT_EMPTY;

        /// <summary>
        /// Media files do not subscribe to the file's PropertyChanged or to the ink model's
        /// freeze-pane request. When no dialogPerWindow is given, the application-wide
        /// DialogPerWindowManager is used.
        /// </summary>
        public DocumentPageViewModel(FileBase file, FilePage page, InkModel inkModel, INavigateEventListener navigateEventListener, IFileOperationModelEventListener fileOperationListener, Func<DocumentPageViewModel, InkViewModel> inkViewModelCreator, IRepository repo, IMediaNavigateEventListener mediaNavigateEventListener = null, IDialogPerWindow dialogPerWindow = null)
        {
            this.File = file;
            this.page = page;
            this.inkModel = inkModel;
            this.inkViewModelCreator = inkViewModelCreator;
            this.navigateEventListener = navigateEventListener;
            this.fileOperationModelEventListener = fileOperationListener;
            this.repository = repo;
            // Switching independent mode changes which of the two rects FreezePane returns, so the
            // handler re-raises FreezePane and the check state.
            this.fileOperationModelEventListener.OnIsIndependentModeChanged += fileOperationModelEventListener_OnIsIndependentModeChanged;
            this.mediaNavigateEventListener = mediaNavigateEventListener;
            if (!(File is MediaFile))
            {
                this.File.PropertyChanged += File_PropertyChanged;
                this.inkModel.RequestCloseChangingFreezePaneMode += inkModel_RequestCloseChangingFreezePaneMode;
            }

            if (dialogPerWindow == null)
            {
                _DialogPerWindow = ((App)App.Current).DialogPerWindowManager;
            }
            else
            {
                _DialogPerWindow = dialogPerWindow;
            }
        }

        void fileOperationModelEventListener_OnIsIndependentModeChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(FreezePane));
            OnPropertyChanged(nameof(IsFreezePaneChecked));
        }

        /// <summary>
        /// Leaves freeze-pane editing mode when the ink model asks. Any pane already set is kept,
        /// so the check box may stay checked.
        /// </summary>
        void inkModel_RequestCloseChangingFreezePaneMode(object sender, EventArgs e)
        {
            IsChangingFreezePane = false;
            OnPropertyChanged(nameof(IsFreezePaneChecked));
        }

        /// <summary>
        /// When the file replaces its current private or share note, this page's note page is found
        /// again by PageGuid and sized to the background's content size. It is then attached to the
        /// FilePage, so the ink keeps drawing into the note that is now active.
        /// </summary>
        void File_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case nameof(FileBase.CurrentPrivateNote):
                {
                        var pagePrivateNote =
                            this.File.CurrentPrivateNote.Pages.FirstOrDefault(p => p.PageGuid == this.page.PageGuid);
                        pagePrivateNote.UpdateSize(this.Background.ContentWidth, this.Background.ContentHeight);
                        this.Page.PrivateNotePage = pagePrivateNote;
                    }
                    break;
                case nameof(FileBase.CurrentShareNote):
                {
                        var pageShareNote =
                            this.File.CurrentShareNote.Pages.FirstOrDefault(p => p.PageGuid == this.page.PageGuid);
                        pageShareNote.UpdateSize(this.Background.ContentWidth, this.Background.ContentHeight);
                        this.Page.ShareNotePage = pageShareNote;
                    }
                    break;
                // Only the check state is re-raised here; this object's own freeze-pane rects are
                // not changed by the file's FreezePane.
                case nameof(FileBase.FreezePane):
                    OnPropertyChanged(nameof(IsFreezePaneChecked));
                    break;
                default:
                    break;
            }
        }

        protected override void OnDispose()
        {
            File.PropertyChanged -= File_PropertyChanged;
            fileOperationModelEventListener.OnIsIndependentModeChanged -= fileOperationModelEventListener_OnIsIndependentModeChanged;
            if (!(File is MediaFile))
            {
                inkModel.RequestCloseChangingFreezePaneMode -= inkModel_RequestCloseChangingFreezePaneMode;
            }
            base.OnDispose();
        }

        /// <summary>
        /// Zoom in is enabled while Scale is below 3. Zoom out is enabled while the viewbox is
        /// smaller than the whole page in either direction: a width of 0.5 enables it, while
        /// (0,0,1,1) disables it. The requery runs synchronously on the UI dispatcher so that
        /// command CanExecute states are refreshed from any thread.
        /// </summary>
        private void RefreshToolbarPageZoomButtonStatus()
        {
            this.IsZoomInButtonClickable = Scale < 3;
            this.IsZoomOutButtonClickable = Viewbox.Width < 1 || Viewbox.Height < 1;
            System.Windows.Application.Current.Dispatcher.Invoke(new Action(() =>
            {
                CommandManager.InvalidateRequerySuggested();
            }));
        }

        public Rect Viewbox
        {
            get { return viewbox; }
            // An equal value returns at once with no navigate report. Otherwise the zoom buttons
            // are refreshed and Navigate reports the new viewbox before bound views are notified.
            set
            {
                if (viewbox == value)
                    return;
                viewbox = value;
                RefreshToolbarPageZoomButtonStatus();
                Navigate();
                OnPropertyChanged("Viewbox");
            }
        }

        /// <summary>
        /// Checked while a pane is set or while a pane is being picked. Setting true only enters
        /// picking mode; SetFreezePaneCommand later supplies the pane. Setting false while picking
        /// just cancels picking and keeps any existing pane. Setting false otherwise clears the
        /// active pane and reports the change through Navigate.
        /// </summary>
        public bool IsFreezePaneChecked
        {
            get { return FreezePane != RECT_EMPTY || IsChangingFreezePane; }
            set
            {
                if (value)
                {
                    IsChangingFreezePane = true;
                }
                else
                {
                    if (IsChangingFreezePane)
                    {
                        IsChangingFreezePane = false;
                    }
                    else
                    {
                        FreezePane = RECT_EMPTY;
                        Navigate();
                    }
                }

                OnPropertyChanged(nameof(IsFreezePaneChecked));
            }
        }

        private bool isChangingFreezePane;
        public bool IsChangingFreezePane
        {
            get { return isChangingFreezePane; }
            set
            {
                this.SetProperty(ref this.isChangingFreezePane, value);
            }
        }

        /// <summary>
        /// The parameter must be object[] {Point click, double borderWidth, double borderHeight},
        /// in view pixels. The page is drawn centred, so half of the leftover border is margin, and
        /// the pane's size is the click's offset from the page edge divided by the full page's
        /// pixel size. Example: border 1200, viewbox width 1, content width 1000, scale 1 gives a
        /// margin of 100; a click at X 600 gives a pane width of (600-100)/1000 = 0.5. A click
        /// inside the margin clamps to 0.
        /// </summary>
        private RelayCommand setFreezePaneCommand;
        public RelayCommand SetFreezePaneCommand
        {
            get
            {
                return setFreezePaneCommand ?? (setFreezePaneCommand = new RelayCommand(p =>
                {
                    var parameters = p as object[];
                    Point startPoint = (Point)parameters[0];
                    double currBorderWidth = (double)parameters[1];
                    double currBorderHeight = (double)parameters[2];
                    var backgroundWidthMargin = (currBorderWidth - Viewbox.Width * Background.ContentWidth * Scale) / 2;
                    var backgroundHeightMargin = (currBorderHeight - Viewbox.Height * Background.ContentHeight * Scale) / 2;
                    var pane = new Rect(Viewbox.X, Viewbox.Y,
                        Math.Max(0, startPoint.X - backgroundWidthMargin) / (this.Background.ContentWidth * Scale),
                        Math.Max(0, startPoint.Y - backgroundHeightMargin) / (this.Background.ContentHeight * Scale)
                        );
                    FreezePane = pane;
                    IsChangingFreezePane = false;
                    Navigate();
                }));
            }
        }

        /// <summary>
        /// When IsRightSide is true, nothing is reported; null or false goes on. A media file with
        /// a note reports only file, page and share note ID, without the viewbox. A DocumentFile or
        /// NoteFile reports the viewbox and the active freeze pane as well. A file that matches
        /// neither test reports nothing.
        /// </summary>
        public void Navigate()
        {
            if (IsRightSide != null)
            {
                if (IsRightSide == true)
                {
                    return;
                }
            }

            if (File is MediaFile && (File as MediaFile).IsMediaWithNote)
            {
                App.logger.DebugFormat("<== DocumentPageVM: Navigate, FileID: {0}, PageGuid: {1}, PageOrder: {2}",
                        File.FileGuid, Page.PageGuid, Page.PageOrder);
                this.mediaNavigateEventListener.UserMediaNavigated(File.FileGuid, Page.PageGuid, File.CurrentShareNote.NoteId);
            }
            else if (File is DocumentFile || File is NoteFile)
            {
                App.logger.DebugFormat("<== DocumentPageVM: Navigate, FileID: {0}, PageGuid: {1}, PageOrder: {2}",
                        File.FileGuid, Page.PageGuid, Page.PageOrder);
                this.navigateEventListener.UserNavigated(File.FileGuid, Page.PageGuid, Viewbox, FreezePane, File.CurrentShareNote.NoteId);
            }
        }

        private double scale;
        public double Scale
        {
            get { return scale; }
            // A change of scale refreshes the zoom buttons but does not call Navigate; only a
            // viewbox change is reported.
            set
            {
                if (scale == value) 
                    return;
                App.logger.DebugFormat("< ========= DocumentPageVM, Scale: {0}", value);
                scale = value;
                RefreshToolbarPageZoomButtonStatus();

                OnPropertyChanged("Scale");
            }
        }

        private BackgroundPageViewModel background;
        public BackgroundPageViewModel Background
        {
            // Built once on first read and cached. The first type test that matches wins:
            // DocumentFile gets a deep-zoom background fed with the web resource URI, repository
            // services and proxy credentials. AppShareNoteFile and MediaFile get their own kinds,
            // and any other file gets a plain NoteViewModel.
            get
            {
                if (background != null)
                    return background;
                else
                {
                    if (File is DocumentFile)
                    {
                        background = new DeepZoomPageViewModel(page, File.WebResourceUri, this.repository.ApiService, this.repository.LocalConfig, RestApiHelper.ProxyCredentials, RestApiHelper.GetProxyCredentials);
                    }
                    else if (File is AppShareNoteFile)
                    {
                        background = new AppShareNoteViewModel(page);
                    }
                    else if (File is MediaFile)
                    {
                        background = new VideoNoteViewModel(page);
                    }
                    else
                    {
                        background = new NoteViewModel();
                    }
                    return background;
                }
            }
        }

        private InkViewModel inkViewModel;
        public InkViewModel InkViewModel
        {
            // Created on first read by the factory given to the constructor, with this page as the
            // parent, and reused afterwards.
            get
            {
                return inkViewModel ?? (inkViewModel = inkViewModelCreator(this));
            }
        }

        private bool _IsZoomInButtonClickable;
        public bool IsZoomInButtonClickable
        {
            get { return _IsZoomInButtonClickable; }
            set
            {
                if (_IsZoomInButtonClickable != value)
                {
                    _IsZoomInButtonClickable = value;
                    OnPropertyChanged("IsZoomInButtonClickable");
                }
            }
        }

        private bool _IsZoomOutButtonClickable;
        public bool IsZoomOutButtonClickable
        {
            get { return _IsZoomOutButtonClickable; }
            set
            {
                if (_IsZoomOutButtonClickable != value)
                {
                    _IsZoomOutButtonClickable = value;
                    OnPropertyChanged("IsZoomOutButtonClickable");
                }
            }
        }

        /// <summary>
        /// Width over height of the background content; for example 1000 by 500 gives 2.
        /// </summary>
        public double PageAspect
        {
            get
            {
                return this.Background.ContentWidth / this.Background.ContentHeight;
            }
        }

        /// <summary>
        /// Writes the shared rect whatever the mode. FreezePane shows the new value only when the
        /// view is not in independent mode.
        /// </summary>
        public Rect ShareFreezePane
        {
            get { return shareFreezePane; }
            set
            {
                if (shareFreezePane == value)
                    return;
                shareFreezePane = value;
                OnPropertyChanged("FreezePane");
                OnPropertyChanged("IsFreezePaneChecked");
            }
        }

        /// <summary>
        /// The getter returns the shared rect unless IsIndependentMode is set. The setter writes
        /// the same rect the getter reads, and an unchanged value raises no notifications.
        /// </summary>
        public Rect FreezePane
        {
            get
            {
                if (!this.fileOperationModelEventListener.IsIndependentMode)
                {
                    return shareFreezePane;
                }
                return privateFreezePane;
            }

            set
            {
                if (this.fileOperationModelEventListener.IsIndependentMode)
                {
                    if (privateFreezePane == value)
                        return;
                    privateFreezePane = value;
                }
                else
                {
                    if (shareFreezePane == value)
                        return;
                    shareFreezePane = value;
                }
                OnPropertyChanged("FreezePane");
                OnPropertyChanged("IsFreezePaneChecked");
            }
        }

        /// <summary>
        /// Example: a pane of (0, 0, 0.5, 0.25) on 1000 by 800 content gives the point (500, 200).
        /// </summary>
        public Point FreezePanePoint
        {
            get
            {
                //FreezePane xywh点是选框矩形的左上角，Border尺寸对应非notepage的页面矩形
                //转为传递给Notify函数的右下角xy点作为参考点
                var p = new Point(
                    (FreezePane.X + FreezePane.Width ) * this.Background.ContentWidth,
                    (FreezePane.Y + FreezePane.Height) * this.Background.ContentHeight
                    );
                return p;
            }
        }

        public double BorderWidthForLocator
        {
            get
            {
                // The base constant is divided by the private note page's thumbnail aspect. The
                // result never drops below 1; a quotient of 0.4 returns 1.
                var borderWidthForLocator = (PageThumbnail.BASEBORDERWIDTHFORLOCATOR / Page.PrivateNotePage.AnnotationThumbnailAspect);
                return borderWidthForLocator < 1 ? 1 : borderWidthForLocator;
            }
        }

        public bool IsAppShareNoteFile
        {
            get
            {
                return File is AppShareNoteFile;
            }
        }

        public bool IsMediaFile
        {
            get
            {
                return File is MediaFile;
            }
        }

        /// <summary>
        /// Moves the private pane into the shared slot and clears the private one. The fields are
        /// written directly, so the notifications are raised by hand and Navigate is not called.
        /// </summary>
        public void UpdateShareFreezePaneFromPrivate()
        {
            shareFreezePane = privateFreezePane;
            privateFreezePane = RECT_EMPTY;
            OnPropertyChanged("FreezePane");
            OnPropertyChanged("IsFreezePaneChecked");
        }

        public FilePage Page
        {
            get
            {
                return page;
            }
        }

        /// <summary>
        /// Steps run in order: picking mode ends, then the private note page and the share note
        /// page are saved, each awaited in turn. Only after that are both panes cleared and the
        /// viewbox reset. The fields are written directly, so the reset calls neither Navigate nor
        /// the zoom-button refresh.
        /// </summary>
        public async System.Threading.Tasks.Task Deactivate()
        {
            IsChangingFreezePane = false;
            await SaveNote(NoteType.Private);
            await SaveNote(NoteType.Share);
            shareFreezePane = RECT_EMPTY;
            privateFreezePane = RECT_EMPTY;
            OnPropertyChanged("FreezePane");

            viewbox = new Rect(0, 0, 1, 1);
            OnPropertyChanged("Viewbox");
        }

        /// <summary>
        /// 页内容发生改变时，底层模型类会自动发出刷新消息，通过刷新消息对笔记内容进行存储。
        /// </summary>
        public async System.Threading.Tasks.Task SaveNote(NoteType noteType)
        {
            // Saves only this page, by PageGuid, in the note that matches the type. Any other
            // NoteType value does nothing.
            switch (noteType)
            {
                case NoteType.Private:
                    await this.File.CurrentPrivateNote.SaveNotePage(this.Page.PageGuid);
                    break;
                case NoteType.Share:
                    await this.File.CurrentShareNote.SaveNotePage(this.Page.PageGuid);
                    break;
            }
        }

        /// <summary>
        /// 主持人推送笔记，与会者下载笔记，参会者检索笔记后，需要调用此方法加载笔记详情。
        /// </summary>
        public async System.Threading.Tasks.Task ReloadPageNoteDetail(NoteType noteType)
        {
            // Reloads only this page's detail, by PageGuid, in the matching note. Any other
            // NoteType value does nothing.
            switch (noteType)
            {
                case NoteType.Private:
                    await this.File.CurrentPrivateNote.ReloadNotePageDetail(this.Page.PageGuid);
                    break;
                case NoteType.Share:
                    await this.File.CurrentShareNote.ReloadNotePageDetail(this.Page.PageGuid);
                    break;
            }
        }

        /// <summary>
        /// 更新apppaintapp的页面尺寸，画布尺寸页发生了变化
        /// </summary>
        public void UpdateAppShareNotePageSize(int newWidth, int newHeight)
        {
            // Works only for app-share files and treats them as single-page, using the first page
            // of each note and of the file. Sizes are compared after truncation to int, so a
            // stored width of 1280.7 matches a newWidth of 1280, and nothing changes.
            if(!IsAppShareNoteFile)
            {
                return;
            }

            var shareNotePage = this.File.CurrentShareNote.Pages.FirstOrDefault();
            if ((int)shareNotePage.Width == newWidth && (int)shareNotePage.Height == newHeight)
            {
                return;
            }

            App.logger.DebugFormat("< ========= DocumentPageVM, UpdateAppShareNotePageSize");
            // Both note pages are resized and attached to the file's first page. Ink and
            // background content sizes are then set, so all four sizes agree.
            shareNotePage.UpdateSize(newWidth, newHeight);

            var privateNotePage = this.File.CurrentPrivateNote.Pages.FirstOrDefault();
            privateNotePage.UpdateSize(newWidth, newHeight);

            var page = this.File.Pages.FirstOrDefault();
            page.ShareNotePage = shareNotePage;
            page.PrivateNotePage = privateNotePage;

            this.InkViewModel.Width = newWidth;
            this.InkViewModel.Height = newHeight;
            this.Background.ContentWidth = newWidth;
            this.Background.ContentHeight = newHeight;
        }

        /// <summary>
        /// Takes its size from the share note page, not from parameters, and has no file-type
        /// check. The private note page is attached but not resized.
        /// </summary>
        public void UpdateVideoNotePageSize()
        {
            App.logger.DebugFormat("< ========= DocumentPageVM, UpdateVideoNotePageSize");

            var shareNotePage = this.File.CurrentShareNote.Pages.FirstOrDefault();
            var privateNotePage = this.File.CurrentPrivateNote.Pages.FirstOrDefault();

            var page = this.File.Pages.FirstOrDefault();
            page.ShareNotePage = shareNotePage;
            page.PrivateNotePage = privateNotePage;

            this.InkViewModel.Width = shareNotePage.Width;
            this.InkViewModel.Height = shareNotePage.Height;
            this.Background.ContentWidth = shareNotePage.Width;
            this.Background.ContentHeight = shareNotePage.Height;
        }

        /// <summary>
        /// Returns false for null, for any object that is not a DocumentPageViewModel, or when
        /// either side has no Page. Otherwise pages are equal when their PageGuid values are equal.
        /// </summary>
        public bool EqualsPageGuid(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var docPageVM = obj as DocumentPageViewModel;
            if (docPageVM == null)
            {
                return false;
            }

            if (docPageVM.Page == null || this.Page == null)
            {
                return false;
            }

            return docPageVM.Page.PageGuid == this.Page.PageGuid;
        }

        /// <summary>
        /// Reading Background here creates it if it does not exist yet. The video view model is
        /// passed on only when the background is an AppShareNoteViewModel.
        /// </summary>
        public void SetVideoViewModel(VideoViewModel videoVM)
        {
            if(!(Background is AppShareNoteViewModel))
            {
                return;
            }
            ((AppShareNoteViewModel)Background).SetVideoViewModel(videoVM);
        }
    }
}
