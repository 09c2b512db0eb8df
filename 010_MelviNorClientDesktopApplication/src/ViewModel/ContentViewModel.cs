/*
 * Serves as the base view model for a content pane that shows one file. It holds the InkModel,
 * repository and dialog service given to the constructor, and exposes cached commands and
 * change-notifying properties for the view to bind. Subclasses override the virtual lifecycle and
 * note-saving hooks, which do nothing here and return completed tasks.
 * UpdateSpecialContentsViewerDefination applies a special-contents-viewer definition that sets the
 * overlay buttons shown, their captions, the home flag and the return target; the CanShow
 * properties also require the LocalConfig mode flag and a running meeting. The class also builds
 * and tears down an add-bookmark panel kept in step with InkModel.AddBookmarkIsOpened, and reports
 * selection of the left or right in-meeting split pane to its controller.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.ViewModel.State;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ContentViewModel : MelviNor.Client.UIFramework.ModelBase, IPageActiveViewEventListener
    {
        /// <summary>
        /// Set once by the constructor; the meeting checks, bookmark controller and both split-view
        /// controllers used below are all read through it.
        /// </summary>
        public InkModel InkModel { get; private set; }

        /// <summary>
        /// Supplies LocalConfig, ConfigModel and the ApiService handed to each new
        /// AddBookmarkViewModel.
        /// </summary>
        protected readonly IRepository repository;
        protected readonly IDialogPerWindow _DialogPerWindow;
        /// <summary>
        /// May be null because the constructor parameter is optional; it is only forwarded to
        /// AddBookmarkViewModel.
        /// </summary>
        private readonly IBookmarkListController _BookmarkListController;

        public FootnoteViewModel FootnoteViewModel { get; set; }

        /// <summary>
        /// Read through the repository on every access rather than cached, so the CanShow
        /// properties see the current configuration.
        /// </summary>
        public LocalConfig LocalConfig
        {
            get { return repository.LocalConfig; }
        }

        /// <summary>
        /// Captions start from resource strings and are replaced only by
        /// UpdateOverlapButtonContent, which takes text from a definition.
        /// </summary>
        string overlapButton_ReturnBack_Content = Resources.Strings.OverlapButton_ReturnBack;
        string overlapButton_FirstPosition_Content = Resources.Strings.OverlapButton_FirstPosition;
        string overlapButton_ActualSizeDisplay_Content = Resources.Strings.OverlapButton_ActualSizeDisplay;
        string overlapButton_SwitchShareNote_Content = Resources.Strings.OverlapButton_SwitchShareNote;
        string overlapButton_SwitchFootnote_Content = Resources.Strings.OverlapButton_SwitchFootnote;

        bool _ShowShareNoteByDefault = true;

        /// <summary>
        /// Set by the owner; ReturnBackCommand calls it with ReturnDestination and does nothing
        /// while it is null.
        /// </summary>
        public Action<NavigateArgs> GotoBackFile;
        /// <summary>
        /// Consulted by IsHome only while no definition has fixed the home flag.
        /// </summary>
        public Func<Guid, bool> IsDefaultHomeFile;

        public ContentViewModel(InkModel inkModel, IRepository repository, IDialogPerWindow dialogPerWindow, IPreviewContentExternalViewController previewExternalViewController = null,
            IBookmarkListController bookmarkListController = null)
        {
            this.InkModel = inkModel;
            this.repository = repository;
            PreviewContentExternalViewController = previewExternalViewController;
            _DialogPerWindow = dialogPerWindow;
            _BookmarkListController = bookmarkListController;
            // Compares the exact runtime type, so only an instance whose type is exactly
            // MediaFileViewModel gets false; any other type, a class derived from
            // MediaFileViewModel included, keeps true.
            CanDisplayPrivateNoteButtonIndicator = !(this.GetType() == typeof(MediaFileViewModel));
        }

        FileBase file;
        /// <summary>
        /// Only subclasses assign the file; SetProperty raises the change notification.
        /// UpdateSpecialContentsViewerDefination and IsHome read File.FileName and File.FileGuid,
        /// so File must be set before they run.
        /// </summary>
        public virtual FileBase File
        {
            get
            {
                return file;
            }
            protected set
            {
                SetProperty(ref file, value);
            }
        }

        public virtual bool CanFreezePane
        {
            get { return false; }
        }

        /// <summary>
        /// The default hooks return already completed tasks so callers can await any subclass the
        /// same way.
        /// </summary>
        public virtual Task CloseAsync()
        {
            return Task.FromResult(true);
        }

        public virtual void Deactivate()
        {
        }

        public virtual void Activate()
        {
        }

        public virtual Task SaveNotes()
        {
            return Task.FromResult(true);
        }

        public virtual Task SaveNote(NoteType noteType)
        {
            return Task.FromResult(true);
        }

        public virtual Task ReloadNotePageDetail(NoteType noteType)
        {
            return Task.FromResult(true);
        }

        ICommand openMenu;
        public virtual ICommand OpenMenu
        {
            get
            {
                // Each command is built on first access and cached, so every binding gets the same
                // instance; opening the menu this way also marks it focused.
                return openMenu ?? (openMenu = new UIFramework.RelayCommand(p =>
                {
                    MenuIsOpen = true;
                    IsMeetingMenuFocused = true;
                }));
            }
        }

        ICommand gotFocusCommand;
        public virtual ICommand GotFocusCommand
        {
            get
            {
                return gotFocusCommand ?? (gotFocusCommand = new UIFramework.RelayCommand(p =>
                {
                    MenuIsOpen = true;
                }));
            }
        }

        ICommand lostFocusCommand;
        public virtual ICommand LostFocusCommand
        {
            get
            {
                // Closing through MenuIsOpen also clears IsMeetingMenuFocused.
                return lostFocusCommand ?? (lostFocusCommand = new UIFramework.RelayCommand(p =>
                {
                    MenuIsOpen = false;
                }));
            }
        }

        bool isMeetingMenuFocused = false;
        /// <summary>
        /// Unlike MenuIsOpen, this setter raises the notification on every assignment, even when
        /// the value is unchanged.
        /// </summary>
        public virtual bool IsMeetingMenuFocused
        {
            get
            {
                return isMeetingMenuFocused;
            }

            set
            {
                isMeetingMenuFocused = value;
                OnPropertyChanged("IsMeetingMenuFocused");
            }
        }

        bool menuIsOpen = false;
        public virtual bool MenuIsOpen
        {
            get
            {
                return menuIsOpen;
            }

            set
            {
                // Ignoring an unchanged value avoids a duplicate notification and keeps a repeated
                // close from touching the focus flag.
                if (value == menuIsOpen)
                {
                    return;
                }

                menuIsOpen = value;
                // Every close clears the focus flag, so closing the menu cannot leave it marked
                // focused.
                if (!value)
                {
                    IsMeetingMenuFocused = false;
                }

                OnPropertyChanged("MenuIsOpen");
            }
        }

        /// <summary>
        /// Queues the work on the UI dispatcher with BeginInvoke, so the method returns before the
        /// footnotes are loaded; FootnoteViewModel must be set by the time the queued action runs,
        /// and the footnote panel is left closed after each load.
        /// </summary>
        public void LoadFileFootnotes(object fileFootnotes)
        {
            System.Windows.Application.Current
                       .Dispatcher
                       .BeginInvoke(new Action(() =>
                       {
                           this.FootnoteViewModel.LoadFileFootnotes(fileFootnotes);
                           this.FootnoteViewModel.IsFootnoteOpen = false;
                       }));
        }

        /// <summary>
        /// The caption setters raise a notification only when the text actually changes.
        /// </summary>
        public string OverlapButton_ReturnBack_Content
        {
            get { return overlapButton_ReturnBack_Content; }
            set
            {
                if (overlapButton_ReturnBack_Content != value)
                {
                    overlapButton_ReturnBack_Content = value;
                    OnPropertyChanged(nameof(OverlapButton_ReturnBack_Content));
                }
            }
        }

        public string OverlapButton_FirstPosition_Content
        {
            get { return overlapButton_FirstPosition_Content; }
            set
            {
                if (overlapButton_FirstPosition_Content != value)
                {
                    overlapButton_FirstPosition_Content = value;
                    OnPropertyChanged(nameof(OverlapButton_FirstPosition_Content));
                }
            }
        }

        public string OverlapButton_ActualSizeDisplay_Content
        {
            get { return overlapButton_ActualSizeDisplay_Content; }
            set
            {
                if (overlapButton_ActualSizeDisplay_Content != value)
                {
                    overlapButton_ActualSizeDisplay_Content = value;
                    OnPropertyChanged(nameof(OverlapButton_ActualSizeDisplay_Content));
                }
            }
        }

        public string OverlapButton_SwitchShareNote_Content
        {
            get { return overlapButton_SwitchShareNote_Content; }
            set
            {
                if (overlapButton_SwitchShareNote_Content != value)
                {
                    overlapButton_SwitchShareNote_Content = value;
                    OnPropertyChanged(nameof(OverlapButton_SwitchShareNote_Content));
                }
            }
        }

        public string OverlapButton_SwitchFootnote_Content
        {
            get { return overlapButton_SwitchFootnote_Content; }
            set
            {
                if (overlapButton_SwitchFootnote_Content != value)
                {
                    overlapButton_SwitchFootnote_Content = value;
                    OnPropertyChanged(nameof(OverlapButton_SwitchFootnote_Content));
                }
            }
        }

        /// <summary>
        /// The inverse of IsHome, computed on each read; this class raises no change notification
        /// for it.
        /// </summary>
        public bool IsTapCommandValid
        {
            get { return !this.IsHome; }
        }

        /// <summary>
        /// Null means no definition has decided the flag; UpdateSpecialContentsViewerDefination
        /// stores the matching definition's value or false, and the default path resets it to null.
        /// </summary>
        bool? isHome = null;
        /// <summary>
        /// Resolved in order: a stored flag, then the IsDefaultHomeFile callback with the current
        /// file's guid, then false when no callback is set.
        /// </summary>
        public bool IsHome
        {
            get
            {
                if (isHome.HasValue)
                    return isHome.Value;

                if (this.IsDefaultHomeFile == null)
                    return false;
                else
                    return this.IsDefaultHomeFile(this.File.FileGuid);
            }
        }

        public bool ShowShareNoteByDefault
        {
            get { return _ShowShareNoteByDefault; }
            set
            {
                if (_ShowShareNoteByDefault != value)
                {
                    _ShowShareNoteByDefault = value;
                    OnPropertyChanged(nameof(ShowShareNoteByDefault));
                }
            }
        }

        bool _ShowShareNoteSwitchButton = false;
        public bool ShowShareNoteSwitchButton
        {
            get { return _ShowShareNoteSwitchButton; }
            set
            {
                if (_ShowShareNoteSwitchButton != value)
                {
                    _ShowShareNoteSwitchButton = value;
                    OnPropertyChanged(nameof(ShowShareNoteSwitchButton));
                }
            }
        }

        bool _ShowFootnoteDisplayButton = false;
        public bool ShowFootnoteDisplayButton
        {
            get { return _ShowFootnoteDisplayButton; }
            set
            {
                if (_ShowFootnoteDisplayButton != value)
                {
                    _ShowFootnoteDisplayButton = value;
                    OnPropertyChanged(nameof(ShowFootnoteDisplayButton));
                }
            }
        }

        bool _ShowActualSizeDisplayButton = false;
        public bool ShowActualSizeDisplayButton
        {
            get { return _ShowActualSizeDisplayButton; }
            set
            {
                if (_ShowActualSizeDisplayButton != value)
                {
                    _ShowActualSizeDisplayButton = value;
                    OnPropertyChanged(nameof(ShowActualSizeDisplayButton));
                }
            }
        }

        bool _ShowInitialPositionButton = false;
        public bool ShowInitialPositionButton
        {
            get { return _ShowInitialPositionButton; }
            set
            {
                if (_ShowInitialPositionButton != value)
                {
                    _ShowInitialPositionButton = value;
                    OnPropertyChanged(nameof(ShowInitialPositionButton));
                }
            }
        }

        bool _ShowReturnButton = false;
        public bool ShowReturnButton
        {
            get { return _ShowReturnButton; }
            set
            {
                if (_ShowReturnButton != value)
                {
                    _ShowReturnButton = value;
                    OnPropertyChanged(nameof(ShowReturnButton));
                }
            }
        }

        /// <summary>
        /// Changed by ResetReturnDestination and read by ReturnBackCommand when the return button
        /// is pressed.
        /// </summary>
        NavigateArgs _ReturnDestination;
        public NavigateArgs ReturnDestination
        {
            get { return this._ReturnDestination; }
            set
            {
                if (this._ReturnDestination != value)
                {
                    this._ReturnDestination = value;
                    OnPropertyChanged(nameof(ReturnDestination));
                }
            }
        }

        UIFramework.RelayCommand returnBackCommand;
        public ICommand ReturnBackCommand
        {
            get
            {
                if (returnBackCommand == null)
                {
                    returnBackCommand = new UIFramework.RelayCommand(p =>
                    {
                        if (this.GotoBackFile != null)
                        {
                            this.GotoBackFile(this.ReturnDestination);
                        }
                    });
                }
                return returnBackCommand;
            }
        }

        /// <summary>
        /// Each CanShow property is recomputed on every read from three inputs: the viewer mode in
        /// LocalConfig, whether a meeting is running, and the per-file flag set from the
        /// definition. For example, mode on and in a meeting but ShowReturnButton false gives
        /// false.
        /// </summary>
        public bool CanShowReturnBackButton
        {
            get
            {
                return this.LocalConfig.SpecialContentsViewerMode && this.InkModel.IsInMeeting && this.ShowReturnButton;
            }
        }

        /// <summary>
        /// Needs EnableActualScaleSize as a fourth condition, unlike the other CanShow properties.
        /// </summary>
        public bool CanShowActualSizeDisplayButton
        {
            get
            {
                return this.LocalConfig.SpecialContentsViewerMode &&
                    LocalConfig.EnableActualScaleSize &&
                    this.InkModel.IsInMeeting &&
                    this.ShowActualSizeDisplayButton;
            }
        }

        public bool CanShowFirstPositionButton
        {
            get
            {
                return this.LocalConfig.SpecialContentsViewerMode &&
                    this.InkModel.IsInMeeting &&
                    this.ShowInitialPositionButton;
            }
        }

        public bool CanShowSwitchShareNoteButton
        {
            get
            {
                return this.LocalConfig.SpecialContentsViewerMode &&
                    this.InkModel.IsInMeeting &&
                    this.ShowShareNoteSwitchButton;
            }
        }

        public bool CanShowSwitchFootnoteButton
        {
            get
            {
                return this.LocalConfig.SpecialContentsViewerMode &&
                    this.InkModel.IsInMeeting &&
                    this.ShowFootnoteDisplayButton;
            }
        }

        /// <summary>
        /// Filled only when a matching definition shows the return button; returnPageOrder starts
        /// at 1, the first page, until a definition supplies another.
        /// </summary>
        private string returnFileName;
        private int returnPageOrder = 1;
        /// <summary>
        /// Rebuilds ReturnDestination only when the return button is shown and the given file's
        /// name matches returnFileName ignoring case; any other file, or a file that is neither
        /// media, note nor document, leaves the previous destination. With returnFileName still
        /// null, Equals returns false and nothing changes.
        /// </summary>
        public void ResetReturnDestination(FileBase file)
        {
            if (!this.ShowReturnButton)
                return;
            if (file.FileName.Equals(returnFileName, StringComparison.InvariantCultureIgnoreCase))
            {
                if (file is MediaFile)
                {
                    // A media target opens at zero seconds in the paused state.
                    this.ReturnDestination = new NavigateArgs(file.FileGuid, TimeSpan.FromSeconds(0), MediaPlayState.Pause, NavigateType.MediaFile);
                }
                else if (file is NoteFile || file is DocumentFile)
                {
                    // returnPageOrder is 1-based: an order of 3 picks Pages[2], and Guid.Empty is
                    // used when the file has fewer pages or the order is 0 or less.
                    this.ReturnDestination = new NavigateArgs(file.FileGuid, returnPageOrder > 0 && file.Pages.Count >= returnPageOrder ? file.Pages[returnPageOrder - 1].PageGuid : Guid.Empty, new Rect(0, 0, 1, 1), NavigateType.DocumentFile);
                }
            }
        }

        /// <summary>
        /// Applies the all-buttons-shown defaults only when the mode is on, and clears isHome so
        /// IsHome falls back to the callback; with the mode off every flag keeps its previous
        /// value.
        /// </summary>
        private void InitSpecialContentsViewerDefinationByDefault(bool isSpecialContentsViewerMode)
        {
            if (isSpecialContentsViewerMode)
            {
                this.isHome = null;
                this.ShowShareNoteByDefault = true;
                this.ShowShareNoteSwitchButton = true;
                this.ShowFootnoteDisplayButton = true;
                this.ShowActualSizeDisplayButton = true;
                this.ShowInitialPositionButton = true;
                this.ShowReturnButton = true;
            }
        }

        /// <summary>
        /// Button names are matched after lowercasing and trimming, so " Return " selects the
        /// return caption; a null Content keeps the current caption.
        /// </summary>
        private void UpdateOverlapButtonContent(ButtonContent[] overlapButtonsContent)
        {
            if (overlapButtonsContent == null || overlapButtonsContent.Length == 0)
                return;

            foreach (var buttonContent in overlapButtonsContent)
            {
                switch (buttonContent.Name.ToLower().Trim())
                {
                    case "return":
                        if (buttonContent.Content != null)
                            this.OverlapButton_ReturnBack_Content = buttonContent.Content;
                        break;
                    case "actualsizedisplay":
                        if (buttonContent.Content != null)
                            this.OverlapButton_ActualSizeDisplay_Content = buttonContent.Content;
                        break;
                    case "initialposition":
                        if (buttonContent.Content != null)
                            this.OverlapButton_FirstPosition_Content = buttonContent.Content;
                        break;
                    case "sharenoteswitch":
                        if (buttonContent.Content != null)
                            this.OverlapButton_SwitchShareNote_Content = buttonContent.Content;
                        break;
                    case "footnotedisplay":
                        if (buttonContent.Content != null)
                            this.OverlapButton_SwitchFootnote_Content = buttonContent.Content;
                        break;
                    // An unknown name changes nothing and the loop moves to the next entry.
                    default:
                        continue;
                }
            }
        }

        /// <summary>
        /// Runs two separate steps: the global caption list is applied first, then the per-file
        /// definition. Captions from that definition are applied later and so override the global
        /// ones for the same button.
        /// </summary>
        public void UpdateSpecialContentsViewerDefination(SpecialContentsViewerModel specialContentsViewerModel, bool isSpecialContentsViewerMode)
        {
            if (isSpecialContentsViewerMode && specialContentsViewerModel != null && specialContentsViewerModel.Defs != null &&
            specialContentsViewerModel.Defs.OverlapButtonsContent != null && specialContentsViewerModel.Defs.OverlapButtonsContent.Length != 0)
            {
                this.UpdateOverlapButtonContent(specialContentsViewerModel.Defs.OverlapButtonsContent);
            }

            // Without the mode, a model, its Defs or a non-empty SpecialContentList, the per-file
            // step falls back to the defaults and ends here.
            if (!isSpecialContentsViewerMode || specialContentsViewerModel == null || specialContentsViewerModel.Defs == null ||
                specialContentsViewerModel.Defs.SpecialContentList == null || specialContentsViewerModel.Defs.SpecialContentList.Length == 0)
            {
                this.InitSpecialContentsViewerDefinationByDefault(isSpecialContentsViewerMode);
                return;
            }

            // Takes the first entry whose Name equals the file name ignoring case; entries with a
            // null Name are skipped, and among duplicates the earlier entry wins.
            var specialDefinition = specialContentsViewerModel.Defs.SpecialContentList
                .FirstOrDefault(f => f.Name != null && f.Name.Equals(this.File.FileName, StringComparison.InvariantCultureIgnoreCase));

            if (specialDefinition != null)
            {
                // Storing the definition's value stops IsHome from consulting IsDefaultHomeFile.
                this.isHome = specialDefinition.IsHome;
                this.ShowShareNoteByDefault = specialDefinition.IsShowShareNoteByDefault;
                this.ShowShareNoteSwitchButton = specialDefinition.IsShowShareNoteSwitchButton;
                this.ShowFootnoteDisplayButton = specialDefinition.IsShowFootnoteDisplayButton;
                this.ShowActualSizeDisplayButton = specialDefinition.IsShowActualSizeDisplayButton;
                this.ShowInitialPositionButton = specialDefinition.IsShowInitialPositionButton;
                this.ShowReturnButton = specialDefinition.ShowReturnButton;

                // The return target is recorded only when the button is shown; otherwise
                // returnFileName and returnPageOrder keep their earlier values.
                if (this.ShowReturnButton)
                {
                    this.returnFileName = specialDefinition.ParentName;
                    this.returnPageOrder = specialDefinition.ParentPageIntNumber;
                }

                if (specialDefinition.OverlapButtonsContent != null && specialDefinition.OverlapButtonsContent.Length != 0)
                    this.UpdateOverlapButtonContent(specialDefinition.OverlapButtonsContent);
            }
            else
            {
                // A file missing from the list is never home, unlike the default path, which sets
                // isHome to null; every button is still shown.
                this.isHome = false;
                this.ShowShareNoteByDefault = true;
                this.ShowShareNoteSwitchButton = true;
                this.ShowFootnoteDisplayButton = true;
                this.ShowActualSizeDisplayButton = true;
                this.ShowInitialPositionButton = true;
                this.ShowReturnButton = true;
            }
        }

        AddBookmarkViewModel _AddBookmarkViewModel;
        public AddBookmarkViewModel AddBookmarkViewModel
        {
            get { return _AddBookmarkViewModel; }
            set
            {
                SetProperty(ref _AddBookmarkViewModel, value);
            }
        }

        /// <summary>
        /// Visible only when an InkModel exists, bookmarks are enabled, a bookmark controller is
        /// present and that controller allows the icon; any missing piece collapses it.
        /// </summary>
        public Visibility AddBookmarkIconVisibility
        {
            get
            {
                if (InkModel == null)
                    return Visibility.Collapsed;

                if (!InkModel.IsBookmarkEnabled)
                    return Visibility.Collapsed;

                if (InkModel.BookmarkController == null)
                    return Visibility.Collapsed;

                if (InkModel.BookmarkController.CanDisplayAddBookmarkIcon)
                    return Visibility.Visible;

                return Visibility.Collapsed;
            }
        }

        ICommand addBookmarkCommand;
        public ICommand AddBookmarkCommand
        {
            get
            {
                return addBookmarkCommand ?? (addBookmarkCommand = new UIFramework.RelayCommand(p =>
                {
                    DisplayAddBookmarkPanel();
                }));
            }
        }

        /// <summary>
        /// Builds a new add-bookmark panel view model when bookmarks are enabled in ConfigModel and
        /// InkModel has a bookmark controller; otherwise it returns and keeps any existing panel.
        /// </summary>
        public void CreateAddBookmarkPanelVM()
        {
            if (!repository.ConfigModel.EnableBookmark)
                return;

            if (InkModel.BookmarkController == null)
                return;

            // In a meeting the in-meeting screen is used; out of a meeting, a disabled toolbar
            // picks the edit screen and an enabled one the library screen.
            BookmarkScreenDisplayed currentScreen = BookmarkScreenDisplayed.InMeetingScreen;
            if (!InkModel.IsInMeeting && !InkModel.IsDisabledToolbar)
            {
                currentScreen = BookmarkScreenDisplayed.LibraryScreen;
            }
            else if (!InkModel.IsInMeeting && InkModel.IsDisabledToolbar)
            {
                currentScreen = BookmarkScreenDisplayed.EditScreen;
            }

            AddBookmarkViewModel = new AddBookmarkViewModel(repository.ApiService, InkModel.BookmarkController, currentScreen, _DialogPerWindow, _BookmarkListController);

            // Both calls act on the newly assigned panel: removing first leaves exactly one
            // handler attached, and the removal also sets AddBookmarkIsOpened to false and calls
            // ClosePanel.
            RemoveListenerAddBookmarkPanel();
            AddListenerAddBookmarkPanel();
        }

        /// <summary>
        /// Only raises the InkModel flag; it needs CreateAddBookmarkPanelVM to have built the panel
        /// first.
        /// </summary>
        public virtual void DisplayAddBookmarkPanel()
        {
            if (AddBookmarkViewModel == null)
                return;

            InkModel.AddBookmarkIsOpened = true;
        }

        public virtual void AddListenerAddBookmarkPanel()
        {
            if (AddBookmarkViewModel == null)
                return;
            this.AddBookmarkViewModel.ClosedAddBookmarkPanel += AddBookmarkViewModel_ClosedAddBookmarkPanel;
        }

        /// <summary>
        /// Clears AddBookmarkIsOpened even when there is no panel to detach.
        /// </summary>
        public virtual void RemoveListenerAddBookmarkPanel()
        {
            InkModel.AddBookmarkIsOpened = false;

            if (AddBookmarkViewModel == null)
                return;
            this.AddBookmarkViewModel.ClosedAddBookmarkPanel -= AddBookmarkViewModel_ClosedAddBookmarkPanel;
            this.AddBookmarkViewModel.ClosePanel();
        }

        /// <summary>
        /// Keeps the InkModel flag in step when the panel closes itself.
        /// </summary>
        private void AddBookmarkViewModel_ClosedAddBookmarkPanel(object sender, EventArgs e)
        {
            InkModel.AddBookmarkIsOpened = false;
        }

        /// <summary>
        /// Detaches the handler before disposing and then drops the panel, so
        /// DisplayAddBookmarkPanel does nothing until CreateAddBookmarkPanelVM runs again.
        /// </summary>
        internal void DisposeAddBookmark()
        {
            InkModel.AddBookmarkIsOpened = false;

            if (AddBookmarkViewModel == null)
                return;

            this.AddBookmarkViewModel.ClosedAddBookmarkPanel -= AddBookmarkViewModel_ClosedAddBookmarkPanel;
            this.AddBookmarkViewModel.Dispose();
            this.AddBookmarkViewModel = null;
        }

        public ISplitViewController SplitViewController
        {
            get { return this.InkModel.SplitViewController; }
        }


        bool isSelectedView;
        /// <summary>
        /// On a real change to false, SaveNotes is called first and its task is not awaited. Once
        /// SetProperty reports the change, selecting tells the split-view controller which side was
        /// chosen, and PrivateNoteButtonVisibility is re-announced for subclasses that override it.
        /// </summary>
        public bool IsSelectedView
        {
            get { return this.isSelectedView; }
            set
            {
                if (isSelectedView != value)
                {
                    if (!value)
                    {
                        SaveNotes();
                    }
                }
                if (!SetProperty(ref isSelectedView, value))
                    return;

                if (isSelectedView)
                    IsSelectedViewChanged();

                OnPropertyChanged("PrivateNoteButtonVisibility");
            }
        }

        bool canDisplayPrivateNoteButtonIndicator = true;
        public bool CanDisplayPrivateNoteButtonIndicator
        {
            get
            {
                return canDisplayPrivateNoteButtonIndicator;
            }

            set
            {
                SetProperty(ref canDisplayPrivateNoteButtonIndicator, value);
            }
        }

        bool isRightSideView;
        /// <summary>
        /// Decides whether IsSelectedViewChanged reports a right-side or a left-side selection.
        /// </summary>
        public bool IsRightSideView
        {
            get { return this.isRightSideView; }
            set
            {
                this.SetProperty(ref isRightSideView, value);
            }
        }

        UIFramework.RelayCommand previewMouseDownCommand;
        public ICommand PreviewMouseDownCommand
        {
            get
            {
                // Only a boxed bool changes the selection; null or any other parameter is ignored.
                return this.previewMouseDownCommand ?? (this.previewMouseDownCommand = new UIFramework.RelayCommand(p =>
               {
                   if (p == null)
                       return;
                   if (!(p is bool))
                       return;
                   IsSelectedView = (bool)p;
               }));
            }
        }

        public virtual Visibility PrivateNoteButtonVisibility
        {
            get
            {
                return Visibility.Collapsed;
            }
        }

        /// <summary>
        /// True only when a preview controller is present, it reports viewing from the edit or
        /// create meeting screen, and ConfigModel enables external viewing.
        /// </summary>
        public bool IsExternalFileViewEnabled
        {
            get
            {
                if (PreviewContentExternalViewController == null)
                    return false;
                if (!PreviewContentExternalViewController.IsViewingDocumentFromEditCreateMeetingScreen)
                    return false;

                return repository.ConfigModel.IsExternalFileViewEnabled;
            }
        }

        public IPreviewContentExternalViewController PreviewContentExternalViewController { get; set; }

        public ISplitViewInMeetingController SplitViewInMeetingController
        {
            get
            {
                return InkModel.SplitViewInMeetingController;
            }
        }

        UIFramework.RelayCommand closeRightSideViewInMeetingCommand;
        public ICommand CloseRightSideViewInMeetingCommand
        {
            get
            {
                return this.closeRightSideViewInMeetingCommand ?? (this.closeRightSideViewInMeetingCommand = new UIFramework.RelayCommand(p =>
               {
                   if (SplitViewInMeetingController != null)
                       SplitViewInMeetingController.CloseRightSide();
               }));
            }
        }

        UIFramework.RelayCommand isMediaActivatedCommand;
        public ICommand IsMediaActivatedCommand
        {
            get
            {
                // Acts only for MediaFileViewModel instances or their subclasses, and is ignored
                // when a split-view controller exists but in-meeting split view is off; with no
                // controller it still selects this pane and hides the menu.
                return this.isMediaActivatedCommand ?? (this.isMediaActivatedCommand = new UIFramework.RelayCommand(p =>
               {
                   if (!(this is MediaFileViewModel))
                       return;
                   if (SplitViewInMeetingController != null && !SplitViewInMeetingController.IsSplitViewInMeetingOn)
                       return;
                   IsSelectedView = true;
                   InkModel.HideMenuCommand.Execute(null);
               }));
            }
        }

        /// <summary>
        /// Without an in-meeting split-view controller the selection is not reported anywhere.
        /// </summary>
        void IsSelectedViewChanged()
        {
            if (SplitViewInMeetingController == null)
                return;

            if (IsRightSideView)
            {
                SplitViewInMeetingController.RightViewSelectedAction();
            }
            else
            {
                SplitViewInMeetingController.LeftViewSelectedAction();
            }
        }

        /// <summary>
        /// Writes the field directly, so no notification is raised, SaveNotes is not called and the
        /// split-view controller is not told.
        /// </summary>
        internal void ResetIsSelectedView()
        {
            isSelectedView = false;
        }
    }
}
