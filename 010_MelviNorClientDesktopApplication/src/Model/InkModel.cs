using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Input;
using log4net;
using MelviNor.Client.Desktop.Application.Helper;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.ViewModel;
using MelviNor.Client.Desktop.Application.ViewModel.State;
using MelviNor.Client.MeetingController.Helper;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;
using NoteOperation = ProtoBuf.Message.NoteOperation;

namespace MelviNor.Client.Desktop.Application.Model
{
    /// <summary>
    /// The state of the ink tools shared by every page shown with them (the operation mode, pen,
    /// text and eraser settings, the selection, the toolbar) and the way an edit of a note page
    /// is recorded: a note of the meeting is synced through the meeting, one edit after another;
    /// any other note keeps the edit in its page's own history, from which undo and redo are
    /// taken. The page views listen to the requests raised here (edit, layer, page operations,
    /// images).
    /// </summary>
    internal class InkModel : ModelBase
    {
        private static readonly ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        private const int DEFAULT_FONT_SIZE = 20;
        /// <summary>
        /// Restored by ResetEraserSize, which runs each time the touch panel's eraser goes off.
        /// </summary>
        private static readonly Size DEFAULT_ERASER_SIZE = new Size(20, 20);

        private readonly IToolbarController toolbarController;
        private readonly INotePageItemsEventListener notePageItemsEventListener;
        private readonly ILaserPointerEventListener laserPointerEventListener;
        private readonly IUserOperateEventListener userOperateEventListener;
        private readonly IDialogPerWindow dialogPerWindow;
        private readonly IDesktopCaptureEventListener desktopCaptureEventListener;

        /// <summary>
        /// Edits of meeting notes waiting to be sent; the first one is on its way.
        /// </summary>
        private readonly Queue<Tuple<UpdateNotePageItemsArgs, bool>> updateNotePageItemsQueue = new Queue<Tuple<UpdateNotePageItemsArgs, bool>>();
        /// <summary>
        /// True from the moment an edit is dequeued until the meeting answers it, or until
        /// ClearUpdateNotePageItemsQueue resets it.
        /// </summary>
        private bool isSendingNotePageItems;

        private OperationMode operationMode = OperationMode.Mouse;
        private PenType penType = PenType.Ink;
        /// <summary>
        /// This object is never changed in place: PenType and PenColorCommand set a changed clone
        /// instead.
        /// </summary>
        private DrawingAttributes drawingAttributes = new DrawingAttributes() { Color = System.Windows.Media.Colors.Black, Width = 3, Height = 3 };
        private bool isAlwaysShowLaser;
        private InkCanvasSelectedType inkCanvasSelectedType = InkCanvasSelectedType.None;
        private InkCanvasCopyArgs copyArgs;
        private bool canUndo = true;
        private bool canRedo = true;
        private bool isShowToolbar;
        private bool isShowShareNote;
        private bool isShowPrivateNote;
        private bool isInAppShareNote;
        /// <summary>
        /// Share matches isShowPrivateNote starting false; RefreshPrivateNoteState keeps the two in
        /// step.
        /// </summary>
        private NoteType currentEditingNoteType = NoteType.Share;
        private ColorRectangleViewModel selectedFontColor = new ColorRectangleViewModel(ColorRectangleViewModel.COLOR_BLACK);
        private ColorRectangleViewModel selectedBackgroundColor = new ColorRectangleViewModel(ColorRectangleViewModel.COLOR_TRANSPARENT);
        private SizeRectangleViewModel selectedFontSize = new SizeRectangleViewModel(DEFAULT_FONT_SIZE);
        private int selectedTextBoxFontSize = DEFAULT_FONT_SIZE;
        private bool isTyping;
        private bool isContentOperable = true;
        private Size eraserSize = DEFAULT_ERASER_SIZE;
        private Size? areaEraserSize;
        private bool isEraserPointerDisplayed = true;
        private Point selectedObjectScreenLocation;
        private Point selectedTextScreenLocation;
        private LayerPosition seletedElementsLayerPositon = LayerPosition.TopAndBottom;
        private bool toPinToolPanel;
        private bool toMainZoomView;
        private bool addBookmarkIsOpened;
        private bool isMeetingMenuShow;
        private bool isLeavingMeeting;
        private bool showOverlapButtons;
        private bool isSetLinkButtonChecked;
        private PageLoadStatus pageLoadStatusHolder = PageLoadStatus.Loaded;

        private RelayCommand editCommand;
        private RelayCommand layerChangeCommand;
        private RelayCommand showMenuCommand;
        private RelayCommand hideMenuCommand;
        private RelayCommand previousPageCommand;
        private RelayCommand nextPageCommand;
        private RelayCommand zoomInCommand;
        private RelayCommand zoomOutCommand;
        private RelayCommand penColorCommand;
        private RelayCommand fontColorCommand;
        private RelayCommand backgroundColorCommand;
        private RelayCommand plusFontSizeCommand;
        private RelayCommand minusFontSizeCommand;

        /// <summary>
        /// Only the repository and the toolbar's rights are needed; each listener left out
        /// stands for "none": notes are not synced anywhere, there is no laser pointer, no split
        /// view, no bookmarks, and messages have no window.
        /// </summary>
        public InkModel(IRepository repository,
                        IToolbarController toolbarController,
                        INotePageItemsEventListener notePageItemsEventListener = null,
                        ILaserPointerEventListener laserPointerEventListener = null,
                        INotePageItemsEditListener notePageItemsEditListener = null,
                        ISplitViewController splitViewController = null,
                        ISplitViewInMeetingController splitViewInMeetingController = null,
                        IUserOperateEventListener userOperateEventListener = null,
                        IBookmarkController bookmarkController = null,
                        IDialogPerWindow dialogPerWindow = null,
                        IDesktopCaptureEventListener desktopCaptureEventListener = null)
        {
            this.Repository = repository;
            this.toolbarController = toolbarController;
            this.notePageItemsEventListener = notePageItemsEventListener ?? new DefaultNotePageItemsEventListener();
            this.laserPointerEventListener = laserPointerEventListener;
            this.NotePageItemsEditListener = notePageItemsEditListener ?? new NotePageItemsEditListener();
            this.SplitViewController = splitViewController ?? new DisabledISplitViewController();
            this.SplitViewInMeetingController = splitViewInMeetingController;
            this.userOperateEventListener = userOperateEventListener;
            this.BookmarkController = bookmarkController;
            this.dialogPerWindow = dialogPerWindow ?? new NoWindowDialogPerWindow();
            this.desktopCaptureEventListener = desktopCaptureEventListener;
            // Set on the field, so building the model raises no RequestShowToolbar.
            this.isShowToolbar = repository.IsShowToolbar;

            this.notePageItemsEventListener.PropertyChanged += Listener_PropertyChanged;
            repository.BigPadInputMessageReceived += Repository_BigPadInputMessageReceived;
            var notifyingLaserPointerEventListener = laserPointerEventListener as INotifyPropertyChanged;
            // When one object serves as both listeners, it is subscribed only once; a second
            // subscription would run every change notification twice.
            if (notifyingLaserPointerEventListener != null && !ReferenceEquals(notifyingLaserPointerEventListener, this.notePageItemsEventListener))
            {
                notifyingLaserPointerEventListener.PropertyChanged += Listener_PropertyChanged;
            }
        }

        #region Events

        public event EventHandler<InkCanvasItemEditType> OnEditClicked;
        public event EventHandler<LayerChangeType> OnLayerChangeClicked;
        public event EventHandler<ImageFileArgs> OnImageCreated;
        public event EventHandler RequestPlusSelectedTextBoxFontSize;
        public event EventHandler RequestMinusSelectedTextBoxFontSize;
        public event EventHandler RequestShowToolbar;
        public event EventHandler RequestCloseToolbar;
        public event EventHandler OnShowMeetingMenuRequested;
        public event EventHandler<PageOperationType> OnPageOperationRequested;
        public event EventHandler<PageLoadStatus> OnPageLoadStatusChanged;
        public event EventHandler OnLinkButtonClicked;
        public event EventHandler<NavigateArgs> OnNavigateRequested;
        public event EventHandler<Guid> OnOpenReferenceFileRequested;

        /// <summary>
        /// Choosing a tool ends the moving of a page's frozen pane.
        /// </summary>
        public event EventHandler RequestCloseChangingFreezePaneMode;

        /// <summary>
        /// Set by the docked toolbar: the page shown moved on the screen.
        /// </summary>
        public Action ScreenPositionChanged;

        /// <summary>
        /// Set by the docked toolbar: the document got (true) or lost (false) the focus.
        /// </summary>
        public Action<bool> DocumentFocusChanged;

        #endregion

        #region Collaborators

        public IRepository Repository { get; private set; }

        public LocalConfig LocalConfig
        {
            get { return Repository.LocalConfig; }
        }

        public INotePageItemsEditListener NotePageItemsEditListener { get; private set; }

        public ISplitViewController SplitViewController { get; private set; }

        public ISplitViewInMeetingController SplitViewInMeetingController { get; private set; }

        public void SetSplitViewInMeetingController(ISplitViewInMeetingController controller)
        {
            SplitViewInMeetingController = controller;
        }

        public IBookmarkController BookmarkController { get; private set; }

        #endregion

        #region Rights

        public bool IsInMeeting
        {
            get { return notePageItemsEventListener.IsUsedInMeeting; }
        }

        public bool IsDisabledToolbar
        {
            get { return !toolbarController.CanShowToolbar; }
        }

        public bool IsBookmarkEnabled
        {
            get { return BookmarkController != null && Repository.ConfigModel.EnableBookmark; }
        }

        /// <summary>
        /// The private note follows the toolbar's right alone; the shared note also needs the
        /// meeting's leave (a participant who may not edit the pages).
        /// </summary>
        public bool CanUpdateNotePageItems
        {
            get
            {
                if (CurrentEditingNoteType == NoteType.Private)
                {
                    return toolbarController.CanEditPrivateNote;
                }

                // Both rights are needed for the shared note: the toolbar's and the meeting's.
                return toolbarController.CanEditShareNote && notePageItemsEventListener.CanUpdateNotePageItems;
            }
        }

        public bool CanLaserPointer
        {
            get { return laserPointerEventListener != null && laserPointerEventListener.CanLaserPointer; }
        }

        public bool CanShowSetLinkButton
        {
            get { return CanUpdateNotePageItems; }
        }

        /// <summary>
        /// Something was copied from a page, or the clipboard holds a picture or text.
        /// </summary>
        public bool CanPaste
        {
            get
            {
                // The clipboard is read each time. A change to the clipboard raises no
                // notification here, so a bound value refreshes only when the rights, the private
                // note state or CopyArgs change.
                return CanUpdateNotePageItems
                    && (CopyArgs != null || Clipboard.ContainsImage() || Clipboard.ContainsText());
            }
        }

        public bool CanUndo
        {
            get { return canUndo; }
            set { SetProperty(ref canUndo, value); }
        }

        public bool CanRedo
        {
            get { return canRedo; }
            set { SetProperty(ref canRedo, value); }
        }

        private void Listener_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                // A change of participant mode can change both rights, so every right derived from
                // them is raised together.
                case "ParticipantMode":
                case nameof(CanUpdateNotePageItems):
                case nameof(CanLaserPointer):
                    OnPropertyChanged(nameof(CanUpdateNotePageItems));
                    OnPropertyChanged(nameof(CanLaserPointer));
                    OnPropertyChanged(nameof(CanPaste));
                    break;
                // This matches only when one of the subscribed listeners raises a property named
                // CanShowToolbar.
                case nameof(IToolbarController.CanShowToolbar):
                    OnPropertyChanged(nameof(IsDisabledToolbar));
                    break;
            }
        }

        #endregion

        #region Tools

        public OperationMode OperationMode
        {
            get { return operationMode; }
            set
            {
                // Setting the same mode again does nothing: it neither ends the freeze pane move
                // nor reports a user operation.
                if (!SetProperty(ref operationMode, value))
                {
                    return;
                }

                EventHandlerHelper.RaiseEvent(RequestCloseChangingFreezePaneMode, this);
                // Picking any tool other than the mouse counts as a user operation.
                if (value != OperationMode.Mouse && userOperateEventListener != null)
                {
                    userOperateEventListener.OnUserOperated(false);
                }
            }
        }

        /// <summary>
        /// The fluorescent pens draw as a highlighter.
        /// </summary>
        public PenType PenType
        {
            get { return penType; }
            set
            {
                if (!SetProperty(ref penType, value))
                {
                    return;
                }

                // A clone is changed and then set, so the attributes object handed out before is
                // left as it was.
                var attributes = DrawingAttributes.Clone();
                attributes.IsHighlighter = value == PenType.Fluorescent || value == PenType.FluorescentGestureOnly;
                DrawingAttributes = attributes;
            }
        }

        public DrawingAttributes DrawingAttributes
        {
            get { return drawingAttributes; }
            set { SetProperty(ref drawingAttributes, value); }
        }

        /// <summary>
        /// The pen colours the tool settings offer.
        /// </summary>
        public ObservableCollection<ColorRectangleViewModel> PenColors { get; } = ColorRectangleViewModel.MakeAllColors(true);

        /// <summary>
        /// Draws with the colour chosen (parameter: one of PenColors).
        /// </summary>
        public ICommand PenColorCommand
        {
            get
            {
                // The cast cannot fail, because the command runs only for a
                // ColorRectangleViewModel. Only the colour changes; width, height and highlighter
                // stay as they were.
                return penColorCommand ?? (penColorCommand = new RelayCommand(p =>
                {
                    var attributes = DrawingAttributes.Clone();
                    attributes.Color = ((ColorRectangleViewModel)p).Color;
                    DrawingAttributes = attributes;
                }, p => p is ColorRectangleViewModel));
            }
        }

        public bool IsAlwaysShowLaser
        {
            get { return isAlwaysShowLaser; }
            set { SetProperty(ref isAlwaysShowLaser, value); }
        }

        public InkCanvasSelectedType InkCanvasSelectedType
        {
            get { return inkCanvasSelectedType; }
            set { SetProperty(ref inkCanvasSelectedType, value); }
        }

        public InkCanvasCopyArgs CopyArgs
        {
            get { return copyArgs; }
            set
            {
                if (SetProperty(ref copyArgs, value))
                {
                    OnPropertyChanged(nameof(CanPaste));
                }
            }
        }

        public LayerPosition SeletedElementsLayerPositon
        {
            get { return seletedElementsLayerPositon; }
            set { SetProperty(ref seletedElementsLayerPositon, value); }
        }

        public Point SelectedObjectScreenLocation
        {
            get { return selectedObjectScreenLocation; }
            set { SetProperty(ref selectedObjectScreenLocation, value); }
        }

        public Point SelectedTextScreenLocation
        {
            get { return selectedTextScreenLocation; }
            set { SetProperty(ref selectedTextScreenLocation, value); }
        }

        public bool IsTyping
        {
            get { return isTyping; }
            set { SetProperty(ref isTyping, value); }
        }

        /// <summary>
        /// False while the items of the page shown may not be clicked.
        /// </summary>
        public bool IsContentOperable
        {
            get { return isContentOperable; }
            set { SetProperty(ref isContentOperable, value); }
        }

        public bool IsInputFromMouse { get; set; }

        public ICommand EditCommand
        {
            get
            {
                return editCommand ?? (editCommand = new RelayCommand(
                    p => OnEditClicked?.Invoke(this, (InkCanvasItemEditType)p),
                    p => p is InkCanvasItemEditType));
            }
        }

        public ICommand LayerChangeCommand
        {
            get
            {
                return layerChangeCommand ?? (layerChangeCommand = new RelayCommand(
                    p => OnLayerChangeClicked?.Invoke(this, (LayerChangeType)p),
                    p => p is LayerChangeType));
            }
        }

        #endregion

        #region Text

        public ColorRectangleViewModel SelectedFontColor
        {
            get { return selectedFontColor; }
            set { SetProperty(ref selectedFontColor, value); }
        }

        public ColorRectangleViewModel SelectedBackgroundColor
        {
            get { return selectedBackgroundColor; }
            set { SetProperty(ref selectedBackgroundColor, value); }
        }

        /// <summary>
        /// The font and background colours the text settings offer.
        /// </summary>
        public ObservableCollection<ColorRectangleViewModel> FontColors { get; } = ColorRectangleViewModel.MakeAllColors();

        public ObservableCollection<ColorRectangleViewModel> BackgroundColors { get; } = ColorRectangleViewModel.MakeBackgroundColors();

        public ICommand FontColorCommand
        {
            // Both colour commands take only a ColorRectangleViewModel, so their casts cannot
            // fail.
            get { return fontColorCommand ?? (fontColorCommand = new RelayCommand(p => SelectedFontColor = (ColorRectangleViewModel)p, p => p is ColorRectangleViewModel)); }
        }

        public ICommand BackgroundColorCommand
        {
            get { return backgroundColorCommand ?? (backgroundColorCommand = new RelayCommand(p => SelectedBackgroundColor = (ColorRectangleViewModel)p, p => p is ColorRectangleViewModel)); }
        }

        /// <summary>
        /// Enlarge and shrink the font of the selected text boxes (the page views take the
        /// requests).
        /// </summary>
        public ICommand PlusFontSizeCommand
        {
            get { return plusFontSizeCommand ?? (plusFontSizeCommand = new RelayCommand(p => EventHandlerHelper.RaiseEvent(RequestPlusSelectedTextBoxFontSize, this))); }
        }

        public ICommand MinusFontSizeCommand
        {
            get { return minusFontSizeCommand ?? (minusFontSizeCommand = new RelayCommand(p => EventHandlerHelper.RaiseEvent(RequestMinusSelectedTextBoxFontSize, this))); }
        }

        /// <summary>
        /// The size, on the screen, of the text of a new text box.
        /// </summary>
        public SizeRectangleViewModel SelectedFontSize
        {
            get { return selectedFontSize; }
            set { SetProperty(ref selectedFontSize, value); }
        }

        /// <summary>
        /// The font size, on the page, of the selected text boxes.
        /// </summary>
        public int SelectedTextBoxFontSize
        {
            get { return selectedTextBoxFontSize; }
            set { SetProperty(ref selectedTextBoxFontSize, value); }
        }

        /// <summary>
        /// True while the text settings are being taken from a selected text box, so that their
        /// change is not written back to the selection.
        /// </summary>
        public bool IsSetingPropertiesFromSeletedText { get; private set; }

        public void SetPropertiesFromSeletedText(NoteTextItem noteTextItem)
        {
            // A null item leaves the text settings as they were.
            if (noteTextItem == null)
            {
                return;
            }

            // Cleared in the finally block, so a setter that throws cannot leave the flag set,
            // which would stop the settings from ever being written back.
            IsSetingPropertiesFromSeletedText = true;
            try
            {
                SelectedFontColor = new ColorRectangleViewModel(noteTextItem.FontColor);
                SelectedBackgroundColor = new ColorRectangleViewModel(noteTextItem.BackgroundColor);
                // The box's size goes to SelectedTextBoxFontSize, not to SelectedFontSize, which
                // is only for new text boxes.
                SelectedTextBoxFontSize = noteTextItem.FontSize;
            }
            finally
            {
                IsSetingPropertiesFromSeletedText = false;
            }
        }

        #endregion

        #region Eraser

        /// <summary>
        /// The eraser's size on the screen; while a touch panel reports the area of the touch
        /// (AreaEraserSize) that area erases instead.
        /// </summary>
        public Size EraserSize
        {
            // While AreaEraserSize is set, setting EraserSize only changes the stored fallback,
            // which takes effect once the area is cleared.
            get { return areaEraserSize ?? eraserSize; }
            set
            {
                eraserSize = value;
                // Raised on every set, even when the size is the same.
                OnPropertyChanged(nameof(EraserSize));
            }
        }

        public Size? AreaEraserSize
        {
            get { return areaEraserSize; }
            set
            {
                // Clearing the area to null raises EraserSize as well, because the stored size
                // shows through again.
                if (SetProperty(ref areaEraserSize, value))
                {
                    OnPropertyChanged(nameof(EraserSize));
                }
            }
        }

        public void ResetEraserSize()
        {
            EraserSize = DEFAULT_ERASER_SIZE;
        }

        /// <summary>
        /// The touch panel's eraser: while it is on, the eraser is the tool, in the size the panel
        /// reports; when it goes off, the pen is the tool again (as on a pen down on the panel).
        /// </summary>
        private void Repository_BigPadInputMessageReceived(object sender, BigPadInputMessage e)
        {
            if (e.BigPadInputType == BigPadInputType.EraserON)
            {
                // No size reported leaves the current size in place.
                if (e.EraserSize.HasValue)
                {
                    EraserSize = e.EraserSize.Value;
                }
                // The size is set before the mode, so the eraser starts at the size the panel
                // gave.
                OperationMode = OperationMode.Eraser;
            }
            else if (e.BigPadInputType == BigPadInputType.EraserOFF)
            {
                // The size is reset even when the user has already left the eraser.
                ResetEraserSize();
                // A tool the user chose while the panel's eraser was on is kept.
                if (OperationMode == OperationMode.Eraser)
                {
                    OperationMode = OperationMode.Pen;
                }
            }
        }

        /// <summary>
        /// Whether the eraser's outline is drawn (it is not during a pinch).
        /// </summary>
        public bool IsEraserPointerDisplayed
        {
            get { return isEraserPointerDisplayed; }
            private set { SetProperty(ref isEraserPointerDisplayed, value); }
        }

        public void EraserPointerDisplay(bool isDisplayed)
        {
            IsEraserPointerDisplayed = isDisplayed;
        }

        #endregion

        #region Notes shown

        public bool IsShowShareNote
        {
            get { return isShowShareNote; }
            set { SetProperty(ref isShowShareNote, value); }
        }

        /// <summary>
        /// While the private note is shown, it is the note edited.
        /// </summary>
        public bool IsShowPrivateNote
        {
            get { return isShowPrivateNote; }
            set
            {
                if (SetProperty(ref isShowPrivateNote, value))
                {
                    RefreshPrivateNoteState();
                }
            }
        }

        public bool IsInAppShareNote
        {
            get { return isInAppShareNote; }
            set { SetProperty(ref isInAppShareNote, value); }
        }

        public bool CanHideShareNote { get; set; }

        public NoteType CurrentEditingNoteType
        {
            get { return currentEditingNoteType; }
            private set { SetProperty(ref currentEditingNoteType, value); }
        }

        /// <summary>
        /// Takes the note edited from whether the private note is shown, and tells the views
        /// again (the view shown may have changed).
        /// </summary>
        public void RefreshPrivateNoteState()
        {
            // Raised even when nothing changed, because callers use this to tell the views again.
            CurrentEditingNoteType = IsShowPrivateNote ? NoteType.Private : NoteType.Share;
            OnPropertyChanged(nameof(IsShowPrivateNote));
            OnPropertyChanged(nameof(CurrentEditingNoteType));
            OnPropertyChanged(nameof(CanUpdateNotePageItems));
            OnPropertyChanged(nameof(CanPaste));
        }

        #endregion

        #region Toolbar and menu

        /// <summary>
        /// Showing asks for the toolbar (RequestShowToolbar), hiding closes it
        /// (RequestCloseToolbar).
        /// </summary>
        public bool IsShowToolbar
        {
            get { return isShowToolbar; }
            set
            {
                // Events go only on a real change, so showing twice asks for the toolbar once.
                if (!SetProperty(ref isShowToolbar, value))
                {
                    return;
                }

                EventHandlerHelper.RaiseEvent(value ? RequestShowToolbar : RequestCloseToolbar, this);
            }
        }

        /// <summary>
        /// The floating toolbar window is on the screen.
        /// </summary>
        public void FloatingToolbarDisplayed()
        {
            // The toolbar is already shown: nothing is raised.
            if (isShowToolbar)
            {
                return;
            }

            // The field is set directly so that RequestShowToolbar is not raised for a window that
            // is already open.
            isShowToolbar = true;
            OnPropertyChanged(nameof(IsShowToolbar));
        }

        public void CloseToolbarWithMouseMode()
        {
            // The mode changes to the mouse before the toolbar goes, so no drawing tool stays
            // active without its toolbar.
            OperationMode = OperationMode.Mouse;
            IsShowToolbar = false;
        }

        public Rect ControlRectRequestingView { get; set; }

        public double ToolbarWindowLeft { get; set; }

        public double ToolbarWindowTop { get; set; }

        public bool ToPinToolPanel
        {
            get { return toPinToolPanel; }
            set { SetProperty(ref toPinToolPanel, value); }
        }

        /// <summary>
        /// In a meeting: keep the zoom of the page when the presenter moves to another file.
        /// </summary>
        public bool ToMainZoomView
        {
            get { return toMainZoomView; }
            set { SetProperty(ref toMainZoomView, value); }
        }

        public bool AddBookmarkIsOpened
        {
            get { return addBookmarkIsOpened; }
            set { SetProperty(ref addBookmarkIsOpened, value); }
        }

        public bool IsMeetingMenuShow
        {
            get { return isMeetingMenuShow; }
            set { SetProperty(ref isMeetingMenuShow, value); }
        }

        public bool IsLeavingMeeting
        {
            get { return isLeavingMeeting; }
            set { SetProperty(ref isLeavingMeeting, value); }
        }

        public bool ShowOverlapButtons
        {
            get { return showOverlapButtons; }
            set { SetProperty(ref showOverlapButtons, value); }
        }

        public ICommand ShowMenuCommand
        {
            get
            {
                return showMenuCommand ?? (showMenuCommand = new RelayCommand(
                    p => EventHandlerHelper.RaiseEvent(OnShowMeetingMenuRequested, this)));
            }
        }

        /// <summary>
        /// Asks the meeting menu to go (IsMeetingMenuShow turns false).
        /// </summary>
        public ICommand HideMenuCommand
        {
            get
            {
                return hideMenuCommand ?? (hideMenuCommand = new RelayCommand(p => IsMeetingMenuShow = false));
            }
        }

        #endregion

        #region Pages

        /// <summary>
        /// While a page loads, drawing waits (the views take the page's load state from here).
        /// </summary>
        public PageLoadStatus PageLoadStatusHolder
        {
            get { return pageLoadStatusHolder; }
            set
            {
                if (SetProperty(ref pageLoadStatusHolder, value))
                {
                    // Raised only when the status actually changes.
                    OnPageLoadStatusChanged?.Invoke(this, value);
                }
            }
        }

        public ICommand PreviousPageCommand
        {
            get { return previousPageCommand ?? (previousPageCommand = new RelayCommand(p => RequestPageOperation(PageOperationType.PreviousePage))); }
        }

        public ICommand NextPageCommand
        {
            get { return nextPageCommand ?? (nextPageCommand = new RelayCommand(p => RequestPageOperation(PageOperationType.NextPage))); }
        }

        public ICommand ZoomInCommand
        {
            get { return zoomInCommand ?? (zoomInCommand = new RelayCommand(p => RequestPageOperation(PageOperationType.ZoomIn))); }
        }

        public ICommand ZoomOutCommand
        {
            get { return zoomOutCommand ?? (zoomOutCommand = new RelayCommand(p => RequestPageOperation(PageOperationType.ZoomOut))); }
        }

        private void RequestPageOperation(PageOperationType operation)
        {
            // Every page move or zoom counts as a user operation, reported before the request goes
            // out.
            if (userOperateEventListener != null)
            {
                userOperateEventListener.OnUserOperated(false);
            }
            OnPageOperationRequested?.Invoke(this, operation);
        }

        #endregion

        #region Links

        /// <summary>
        /// The link button on: the page's current operation ends (OnLinkButtonClicked).
        /// </summary>
        public bool IsSetLinkButtonChecked
        {
            get { return isSetLinkButtonChecked; }
            set
            {
                // Only switching the button on raises the event; switching it off is silent.
                if (SetProperty(ref isSetLinkButtonChecked, value) && value)
                {
                    EventHandlerHelper.RaiseEvent(OnLinkButtonClicked, this);
                }
            }
        }

        public void FireLinkSettingNotificationRequest(bool hasLink)
        {
            Repository.FireLinkSettingNotificationRequest(this, hasLink);
        }

        /// <summary>
        /// A link to a reference file opens that file; any other link navigates.
        /// </summary>
        public void RaiseOnNavigateRequested(NavigateArgs args)
        {
            if (args == null)
            {
                return;
            }

            if (args.CurrentNavicateType == NavigateType.ReferenceFile)
            {
                // A reference file link is handed on by file ID alone and never reaches
                // OnNavigateRequested.
                OnOpenReferenceFileRequested?.Invoke(this, args.FileGuid);
                return;
            }

            OnNavigateRequested?.Invoke(this, args);
        }

        /// <summary>
        /// Opens a reference file with the program Windows has for it. The file is downloaded
        /// once into the reference file cache and opened from there afterwards.
        /// </summary>
        public async Task OpenRefereceFile(Guid fileId, Guid meetingId, Guid? roomId)
        {
            try
            {
                var detail = await Repository.ApiService.GetFileDetail(fileId.ToString());
                if (detail.HasError)
                {
                    logger.Error(detail.Exception);
                    await dialogPerWindow.ShowMessage(Strings.MessageNotification_ErrMsg_FailedToOpenLink, MessageDialogStyle.Affirmative);
                    return;
                }

                // A UserID that is not a GUID throws here; the catch below only logs it and shows
                // no message.
                var file = ReferenceFile.FromMeta(detail.Result, new Guid(Repository.ApiService.UserID));
                // One folder per file ID, so two files with the same name cannot overwrite each
                // other.
                string folder = Path.Combine(App.ReferenceFileCacheRoot, fileId.ToString());
                Directory.CreateDirectory(folder);
                string path = Path.Combine(folder, FileHelper.CheckForValidFileName(file.FileName));
                // A file already in the cache is opened as it is; no newer copy is fetched.
                if (!File.Exists(path))
                {
                    var downloaded = new TaskCompletionSource<bool>();
                    // The callback-based download is turned into an awaitable task. TrySetResult
                    // makes a second callback harmless, and an error or a cancel counts as a
                    // failure.
                    Repository.ApiService.DownloadFile(r => downloaded.TrySetResult(!r.HasError && !r.Cancelled), file.Uri, path);
                    if (!await downloaded.Task)
                    {
                        // The partial file is removed, so the next attempt does not take it for a
                        // cached copy.
                        File.Delete(path);
                        await dialogPerWindow.ShowMessage(Strings.MessageNotification_ErrMsg_FailedToOpenLink, MessageDialogStyle.Affirmative);
                        return;
                    }
                }

                Process.Start(path);
            }
            catch (Exception ex)
            {
                // Any other failure, including one from Process.Start, is logged and shows no
                // message.
                logger.Error(ex);
            }
        }

        #endregion

        #region Laser pointer

        public void PlaceLaserPoinerAsync(Point position, Guid fileId, Guid pageId)
        {
            // Without a laser listener, placing and stopping the pointer do nothing.
            if (laserPointerEventListener != null)
            {
                laserPointerEventListener.PlaceLaserPointer(position, fileId, pageId);
            }
        }

        public void StopLaserPointerAsync(Guid fileId, Guid pageId)
        {
            if (laserPointerEventListener != null)
            {
                laserPointerEventListener.StopLaserPointer(fileId, pageId);
            }
        }

        #endregion

        #region Images

        /// <summary>
        /// A captured whole screen goes to the desktop capture listener where there is one; any
        /// other image is put on the page shown (OnImageCreated).
        /// </summary>
        public void NotifyImageCreated(ImageFileArgs args)
        {
            // With no desktop capture listener, a desktop image goes onto the page like any other
            // image.
            if (args.IsDesktop && desktopCaptureEventListener != null)
            {
                desktopCaptureEventListener.UploadDesktopImage(args.ImageUri);
                return;
            }

            OnImageCreated?.Invoke(this, args);
        }

        /// <summary>
        /// The path of a new, not yet existing PNG in the screen capture temp folder.
        /// </summary>
        public static string NewImage()
        {
            string folder = TempPathHandler.CreateTempPath(TempPathHandler.TempFolderName);
            // A fresh GUID name keeps captures apart. Only the path is made; the file does not
            // exist yet.
            return Path.Combine(folder, Guid.NewGuid().ToString() + ".png");
        }

        public static void DeleteTempImage(string path)
        {
            // A file that cannot be deleted is logged and left in place; nothing is thrown.
            try
            {
                if (!string.IsNullOrEmpty(path) && File.Exists(path))
                {
                    File.Delete(path);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        #endregion

        #region Note page edits

        public void InvokeAddStroke(NotePage notePage, ToStroke stroke, bool isRightSide = false)
        {
            InvokeAddStrokes(notePage, new List<ToStroke>() { stroke }, isRightSide);
        }

        public void InvokeAddStrokes(NotePage notePage, List<ToStroke> strokes, bool isRightSide = false)
        {
            // Each stroke must already be in NoteItems, because its index there becomes the
            // operation's ZIndex; a stroke not found there gets -1.
            var operations = strokes.Select(s => NewOperation(NoteOperation.OperationType.Insert, s.ToProtoBufNoteItem(), notePage.NoteItems.IndexOf(s))).ToList();
            // If the meeting rejects the edit, the strokes are taken off the page again.
            UpdateNotePageItems(notePage, operations, null, () =>
            {
                foreach (var stroke in strokes)
                {
                    notePage.Strokes.Remove(stroke);
                }
            }, isRightSide);
        }

        /// <summary>
        /// A text box of a meeting note is sent without its text, which follows through the text
        /// box's own sync once the meeting has taken the box (onSuccess).
        /// </summary>
        public void InvokeAddElement(NotePage notePage, NoteItem item, Action onSuccess, bool isRightSide = false)
        {
            // The item must already be on the page, because its index in NoteItems becomes the
            // ZIndex.
            var operations = new List<NoteOperation>() { NewOperation(NoteOperation.OperationType.Insert, ToProtoBuf(notePage, item), notePage.NoteItems.IndexOf(item)) };
            UpdateNotePageItems(notePage, operations, onSuccess, () => RemoveItems(notePage, new object[] { item }), isRightSide);
        }

        /// <summary>
        /// Pasted strokes and items, each at its place in the page.
        /// </summary>
        public void InvokeAddPageNoteItems(NotePage notePage, List<object> items, Action onSuccess, bool isRightSide = false)
        {
            var operations = items.Select(i => NewOperation(NoteOperation.OperationType.Insert, ToProtoBuf(notePage, i), notePage.NoteItems.IndexOf(i))).ToList();
            // A copy of the list is taken, so a later change to the caller's list cannot alter
            // what a rejection removes.
            var added = items.ToList();
            UpdateNotePageItems(notePage, operations, onSuccess, () => RemoveItems(notePage, added), isRightSide);
        }

        public void InvokeModifyPageItems(NotePage notePage, StrokeCollection strokes, List<NoteItem> items, bool isRightSide = false)
        {
            // Strokes come before items. Entries of the collection that are not ToStroke are left
            // out, and a rejected change is not undone locally.
            var operations = strokes.OfType<ToStroke>().Select(s => NewOperation(NoteOperation.OperationType.Modify, s.ToProtoBufNoteItem(), notePage.NoteItems.IndexOf(s)))
                .Concat(items.Select(i => NewOperation(NoteOperation.OperationType.Modify, ToProtoBuf(notePage, i), notePage.NoteItems.IndexOf(i))))
                .ToList();
            UpdateNotePageItems(notePage, operations, null, null, isRightSide);
        }

        /// <summary>
        /// Called before the strokes and items leave the page.
        /// </summary>
        public void InvokeDeletePageItems(NotePage notePage, StrokeCollection strokes, List<NoteItem> items, bool isRightSide = false)
        {
            // The indexes are read here, which is why this must run while the strokes and items
            // are still on the page.
            var operations = strokes.OfType<ToStroke>().Select(s => NewOperation(NoteOperation.OperationType.Delete, s.ToProtoBufNoteItem(), notePage.NoteItems.IndexOf(s)))
                .Concat(items.Select(i => NewOperation(NoteOperation.OperationType.Delete, ToProtoBuf(notePage, i), notePage.NoteItems.IndexOf(i))))
                .ToList();
            UpdateNotePageItems(notePage, operations, null, null, isRightSide);
        }

        /// <summary>
        /// Called before the page is emptied.
        /// </summary>
        public void InvokeClearPageItems(NotePage notePage, bool isRightSide = false)
        {
            // Each item's index is taken from a snapshot before filtering, so dropping an item of
            // an unknown type does not shift the places of the others.
            var operations = notePage.NoteItems.ToList()
                .Select((o, index) => NewOperation(NoteOperation.OperationType.Delete, ToProtoBuf(notePage, o), index))
                .Where(o => o.NoteItem != null)
                .ToList();
            UpdateNotePageItems(notePage, operations, null, null, isRightSide);
        }

        /// <summary>
        /// The strokes the eraser took away, then the pieces it left, at their places.
        /// </summary>
        public void InvokeEraseStrokes(NotePage notePage, StrokesErasedChanges changes, bool isRightSide = false)
        {
            // A removed stroke is sent with only its ID and type, at ZIndex 0. The pieces go in
            // ascending order of index, so each insert lands where the earlier ones have made
            // room; for example, pieces at 3 then 5.
            var operations = changes.Removed
                .Select(id => NewOperation(NoteOperation.OperationType.Delete, new ProtoBuf.Message.NoteItem() { Id = id.ToProtoGuid(), Type = ProtoBuf.Message.NoteItem.NoteItemType.Stroke }, 0))
                .Concat(changes.Added.OrderBy(a => a.Key).Select(a => NewOperation(NoteOperation.OperationType.Insert, a.Value.ToProtoBufNoteItem(), a.Key)))
                .ToList();
            UpdateNotePageItems(notePage, operations, null, null, isRightSide);
        }

        public void InvokeUpdateZIndex(NotePage notePage, NotePageItemsZIndexChangedArgs args, bool isRightSide = false)
        {
            // Applied in order of new index. An ID not found on the page gives no item and is
            // dropped.
            var operations = args.newZIndexes.OrderBy(z => z.Key)
                .Select(z => NewOperation(NoteOperation.OperationType.MoveZIndex, ToProtoBuf(notePage, FindItem(notePage, z.Value)), z.Key))
                .Where(o => o.NoteItem != null)
                .ToList();
            UpdateNotePageItems(notePage, operations, null, null, isRightSide);
        }

        /// <summary>
        /// A meeting note is undone by the meeting (a shared screen's note through the screen
        /// share); any other note from its page's own history.
        /// </summary>
        public void InvokeUndo(NotePage notePage, bool isRightSide = false)
        {
            if (IsMeetingNote(notePage))
            {
                RequestMeetingUndoOrRedo(notePage, isRightSide, true);
                return;
            }

            // Undo passes its result through UpdateUndoNoteTextItem first; redo does not.
            notePage.UpdateNotePageItems(notePage.UpdateUndoNoteTextItem(notePage.LocalPageItemsManager.UndoNotePageItems()));
        }

        public void InvokeRedo(NotePage notePage, bool isRightSide = false)
        {
            if (IsMeetingNote(notePage))
            {
                RequestMeetingUndoOrRedo(notePage, isRightSide, false);
                return;
            }

            notePage.UpdateNotePageItems(notePage.LocalPageItemsManager.RedoNotePageItems());
        }

        private void RequestMeetingUndoOrRedo(NotePage notePage, bool isRightSide, bool isUndo)
        {
            // A shared screen's note is undone and redone through the screen share, which takes
            // neither the page nor the side.
            if (notePage.Parent.IsAppShareNote)
            {
                if (isUndo)
                {
                    notePageItemsEventListener.ScreenSharingRequestUndoAsync();
                }
                else
                {
                    notePageItemsEventListener.ScreenSharingRequestRedoAsync();
                }
            }
            else if (isUndo)
            {
                notePageItemsEventListener.UndoAsync(notePage, isRightSide);
            }
            else
            {
                notePageItemsEventListener.RedoAsync(notePage, isRightSide);
            }
        }

        /// <summary>
        /// Drops the meeting note edits not yet sent (the connection is gone).
        /// </summary>
        public void ClearUpdateNotePageItemsQueue()
        {
            updateNotePageItemsQueue.Clear();
            // Clearing the flag lets the next edit go out at once, instead of waiting for an
            // answer to the lost one.
            isSendingNotePageItems = false;
        }

        private bool IsMeetingNote(NotePage notePage)
        {
            // Both conditions must hold: the listener must be in a meeting, and the page must
            // belong to the meeting controller. Any other page keeps a local history.
            return notePageItemsEventListener.IsUsedInMeeting && notePage.Parent.NoteControlType == NoteControlType.MeetingController;
        }

        private void UpdateNotePageItems(NotePage notePage, List<NoteOperation> operations, Action onSuccess, Action revertAction, bool isRightSide)
        {
            // With nothing to do, no history entry is made, nothing is sent, and onSuccess is not
            // called.
            if (operations.Count == 0)
            {
                return;
            }

            // For a local note, onSuccess and revertAction never run; the edit goes straight into
            // the page's history and marks the page modified.
            if (!IsMeetingNote(notePage))
            {
                notePage.LocalPageItemsManager.DoUpdateNotePageItems(operations);
                notePage.IsModified = true;
                return;
            }

            updateNotePageItemsQueue.Enqueue(Tuple.Create(new UpdateNotePageItemsArgs()
            {
                NotePage = notePage,
                NoteOperations = operations,
                OnSuccess = onSuccess,
                RevertAction = revertAction,
            }, isRightSide));
            // Sending returns at once while an earlier edit is still waiting for its answer; this
            // one then waits in the queue.
            SendNextNotePageItems();
        }

        /// <summary>
        /// One edit at a time: the next goes once the meeting has answered the one before.
        /// </summary>
        private void SendNextNotePageItems()
        {
            if (isSendingNotePageItems || updateNotePageItemsQueue.Count == 0)
            {
                return;
            }

            // The flag is set before the call. An answer given inside the call clears it again; if
            // the flag were set after, it would stay set and stop the queue.
            isSendingNotePageItems = true;
            var next = updateNotePageItemsQueue.Dequeue();
            var args = next.Item1;
            notePageItemsEventListener.SyncUpdateNotePageItems(args.NotePage, args.NoteOperations,
                () => OnNotePageItemsAnswered(args.OnSuccess),
                () => OnNotePageItemsAnswered(args.RevertAction),
                next.Item2);
        }

        private void OnNotePageItemsAnswered(Action action)
        {
            // The flag is cleared before the action runs, so an edit the action queues (such as
            // the text following a new text box) is sent at once, ahead of those already waiting.
            isSendingNotePageItems = false;
            action?.Invoke();
            // The next waiting edit goes whether the last one succeeded or was rejected.
            SendNextNotePageItems();
        }

        private ProtoBuf.Message.NoteItem ToProtoBuf(NotePage notePage, object item)
        {
            if (item is ToStroke)
            {
                return ((ToStroke)item).ToProtoBufNoteItem();
            }
            if (item is NoteTextItem)
            {
                // Whether the page is a meeting note decides how the text box is encoded.
                return ((NoteTextItem)item).ToProtoBufNoteItem(IsMeetingNote(notePage));
            }
            if (item is NoteImageItem)
            {
                return ((NoteImageItem)item).ToProtoBufNoteItem();
            }
            // Null for any other type; the clear and z-index edits drop operations with a null
            // item.
            return null;
        }

        private static object FindItem(NotePage notePage, Guid id)
        {
            // Strokes and note items share one ID space here; the first match wins.
            return notePage.NoteItems.FirstOrDefault(o => (o is NoteItem && ((NoteItem)o).Id == id) || (o is ToStroke && ((ToStroke)o).Id == id));
        }

        private static NoteOperation NewOperation(NoteOperation.OperationType type, ProtoBuf.Message.NoteItem item, int zIndex)
        {
            return new NoteOperation() { Type = type, NoteItem = item, ZIndex = zIndex };
        }

        private static void RemoveItems(NotePage notePage, IEnumerable<object> items)
        {
            foreach (var item in items)
            {
                // Strokes leave the Strokes collection and note items leave InkCanvasItems;
                // anything else is skipped.
                if (item is ToStroke)
                {
                    notePage.Strokes.Remove((ToStroke)item);
                }
                else if (item is NoteItem)
                {
                    notePage.InkCanvasItems.Remove((NoteItem)item);
                }
            }
        }

        #endregion

        protected override void OnDispose()
        {
            notePageItemsEventListener.PropertyChanged -= Listener_PropertyChanged;
            Repository.BigPadInputMessageReceived -= Repository_BigPadInputMessageReceived;
            var notifyingLaserPointerEventListener = laserPointerEventListener as INotifyPropertyChanged;
            // Removing a handler that was never added does nothing, so this is harmless when the
            // laser listener is also the note listener.
            if (notifyingLaserPointerEventListener != null)
            {
                notifyingLaserPointerEventListener.PropertyChanged -= Listener_PropertyChanged;
            }
            // Edits still queued are dropped, not sent.
            ClearUpdateNotePageItemsQueue();
            base.OnDispose();
        }
    }
}
