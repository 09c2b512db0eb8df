/*
 * Drives the sharing side of a screen or application share. It keeps the lists of shareable
 * windows and desktops, starts a share through VoiceControlModel, and builds the annotation layer,
 * tool window and border that sit over what is shared. Control enters through toolbar events,
 * desktop button clicks and VoiceControlModel events, and most handlers hop onto the WPF
 * dispatcher before touching windows or bound collections. A share-on event first clears appHandle
 * and the old decorations, then resolves the shared handle into appHandle. For a desktop it
 * prepares an ink model and builds the note layer once the first non-zero frame size arrives; for
 * an application it hooks the window's location changes. Desktop snapshots are captured from the
 * screen, resized to the note page and handed to the share-mode listener for upload.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Media.Imaging;
using MelviNor.Client.VoicemeetingManaged;
using MelviNor.Client.UIFramework;
using MelviNor.Client.Desktop.Application.Model;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using MelviNor.Client.Desktop.Application.ViewModel;

// Windows API
using MelviNor.Client.UIFramework.Utilities;

using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Desktop.Application.Resources;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.ViewModel;
using System.Reflection;
using System.Linq;
using MelviNor.Client.Desktop.Application.Utilities;
using MelviNor.Client.Desktop.Application.Model.Data;
using System.Windows.Media;
using System.Threading.Tasks;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.View.Window;
using MelviNor.Client.Desktop.Application.Controls;
using MelviNor.Client.UIFramework.Native;
using System.Windows.Threading;
using Drawing = System.Drawing;
using System.Threading;
using MelviNor.Client.Desktop.Application.ViewModel.Window;
using System.Windows.Forms;
using MelviNor.Client.Desktop.Application.Helper;
using log4net;

namespace MelviNor.Client.Desktop.Application.ViewModels
{
    /// <summary>
    /// Implements ILaserPointerEventListener itself so that CreateInkModel can pass this instance
    /// as the laser pointer listener when no meeting listener is supplied.
    /// </summary>
    internal class AppShareStartViewModel : ModelBase, Model.ILaserPointerEventListener
    {
        private static ILog logger = LogManager.GetLogger(MethodBase.GetCurrentMethod().DeclaringType);

        /// <summary>
        /// Composite format for snapshot file names: {0} is the share-mode listener's
        /// DesktopSnapShotName and {1} a timestamp, giving name, then timestamp, then ".jpg".
        /// </summary>
        private const string AppShare_DesktopSnapShot_FileName = "{0}{1}.jpg";

        private VoiceControlModel voiceControlModel;
        /// <summary>
        /// Nullable and preset to Unknown; it is replaced wholesale by SetConferenceType and only
        /// compared against ConferenceType.Voice when a desktop button is clicked.
        /// </summary>
        private ConferenceType? conferenceType = ConferenceType.Unknown;

        // AppShareNoteInfo
        private AppShareNoteInfo AppShareNoteInfo;

        // Meeting Controller Client
        private Model.Data.INoteEventListener NoteEventListener;
        /// <summary>
        /// These collaborators are filled either by CreateInkModel with local defaults or by
        /// CreateInkModelFromMeetingModel from AppShareNoteListener, and
        /// DesktopShareNoteLayerCreation reads them to build the note, file view model and layer.
        /// </summary>
        private Model.Data.IContentEventListener ContentEventListener;
        private Model.IPageGuideController PageGuideController;
        private Model.Repository.IRepository Repository;
        private Model.ITOPageViewListener TOPageListener;
        private Model.INotePageItemsEventListener NotePageItemsEventListener;
        private Model.IToolbarController ToolbarController;
        private Model.ILaserPointerEventListener LaserPointerEventListener;

        // VM
        protected ToolbarViewModel toolbarViewModel;
        /// <summary>
        /// The tool window view model and its window are created lazily by
        /// ShowScreenShareToolWindow and reused across calls. CloseScreenShareToolWindow disposes
        /// the view model, closes the window and sets both back to null.
        /// </summary>
        private ScreenShareToolWindowViewModel screenShareToolbarWindowVM = null;
        // View
        private ScreenShareToolWindow screenShareToolWindow = null;

        /// <summary> AppShareNoteFileViewModel </summary>
        public AppShareNoteFileViewModel AppShareNoteFileViewModel { get; set; }
        /// <summary>
        /// Set only through SetAppShareNoteInfo. CreateInkModelFromMeetingModel dereferences it
        /// without a null check, so it must be set before a share whose AppSharingId is not
        /// Guid.Empty.
        /// </summary>
        private AppShareNoteListener AppShareNoteListener { get; set; }
        // AppShareToolbar
        private InkModel InkModel { get; set; }

        // AppShareNoteLayer
        private AppShareNoteLayerView AppShareNoteLayerView { get; set; }
        /// <summary>
        /// Created per desktop share in DesktopShareNoteLayerCreation; CloseAppShareNoteLayer uses
        /// whether it is null to decide whether anything is torn down.
        /// </summary>
        private AppShareNoteLayerViewModel AppShareNoteLayerViewModel { get; set; }
        public AppSharingToolbarViewModel AppShareToolbar { get; set; }
        /// <summary>
        /// Client for the standalone ink model, MeetingController when built from the meeting
        /// listener; passed into each Note the layer creates.
        /// </summary>
        private NoteControlType NoteControlType { get; set; }
        private Model.IAppShareModeEventListener AppShareModeEventListener { get; set; }

        // AppShareToolbar
        private MelviNor.Client.ViewModel.ApplicationViewModel appHandle;
        private AppItemViewModel selectedApp;
        /// <summary>
        /// Backing fields of IsSendAppAudio and IsSendAppAudioSupported; writing them directly
        /// skips the change notification that the properties raise through SetProperty.
        /// </summary>
        public bool isSendAppAudio = false;
        public bool isSendAppAudioSupported = false;

        private RelayCommand clickSelectedAppCommand;
        /// <summary>
        /// Scratch target for int.TryParse in RefreshAppList; after a refresh it holds whatever the
        /// last TryParse wrote.
        /// </summary>
        private int intptr;
        /// <summary>
        /// Rebuilt on each RefreshAppList pass. It holds the desktop buttons in list order so their
        /// titles can be assigned by position before they are added to DesktopButtons.
        /// </summary>
        private List<AppShareDesktopButtonViewModel> desktopList;
        /// <summary>
        /// Frame width and height are rounded up to a multiple of this value in
        /// ScreenShareNoteSizeAdjustedWithLinphoneSize.
        /// </summary>
        private const int linphoneSizeDivisibleBy = 8;
        /// <summary>
        /// Tool window widths for desktop and application shares and its fixed height, all used by
        /// ShowScreenShareToolWindow; the application width is 47 * 6 = 282.
        /// </summary>
        private const int screenShareToolWindowSizeForDesktop = 409;
        private const int screenShareToolWindowSizeForApp = 47 * 6;
        private const int screenShareToolWindowHeight = 35;
        /// <summary>
        /// Created by CreateEventListener on the dispatcher. Its events keep Apps in step with
        /// windows being created, activated, closed or retitled.
        /// </summary>
        private ShellHookForm shellHookForm;        
        // Application Border Window
        private ApplicationBorderWindow appBorderWindow;

        // Hook for application position
        private IntPtr hWinEventHook = IntPtr.Zero;
        /// <summary>
        /// Holds the callback delegate for the location-change hook so it stays referenced while
        /// native code can call it; GCSafetyHandle holds the same delegate through a GCHandle.
        /// </summary>
        protected WinApi.WinEventDelegate WinEventDelegate;

        // GCSafetyHandle.IsAllocated is the better way to solve "Object GC received" issue with GCHandle that will be Free'd
        private static System.Runtime.InteropServices.GCHandle GCSafetyHandle;

        /// <summary>
        /// Wires all toolbar and voice model events before the first RefreshAppList. That refresh
        /// is queued on the dispatcher, so Apps and DesktopButtons are still empty when the
        /// constructor returns.
        /// </summary>
        public AppShareStartViewModel(VoiceControlModel voiceControlModel, Model.Repository.IRepository repo)
        {
            this.voiceControlModel = voiceControlModel;
            this.voiceControlModel.AppShareOnOffChanged += voiceControlModel_AppShareOnOffChanged;
            this.voiceControlModel.OnStateChanged += voiceControlModel_OnStateChanged;
            this.voiceControlModel.IsLeavingVideoConferenceNotification += voiceControlModel_IsLeavingVideoConferenceNotification;
            // A plain assignment, not a subscription: this instance replaces any handler
            // previously set on ScreenShareImageSizeChanged.
            voiceControlModel.ScreenShareImageSizeChanged = LinphoneScreenShareImageSizeChanged;

            Apps = new ObservableCollection<AppItemViewModel>();
            DesktopButtons = new ObservableCollection<AppShareDesktopButtonViewModel>();
            AppShareToolbar = new AppSharingToolbarViewModel();
            Repository = repo;

            AppShareToolbar.ApplicationSelectedItemEvent += AppShareToolbar_ApplicationSelectedItemEvent;
            AppShareToolbar.ScreenCaptureEvent += AppShareToolbar_ScreenCaptureEvent;
            AppShareToolbar.StopSharingEvent += AppShareToolbar_StopSharingEvent;
            AppShareToolbar.ShowAppShareNoteEvent += AppShareToolbar_ShowAppShareNoteEvent;
            AppShareToolbar.DesktopScreenCaptureEvent += AppShareToolbar_DesktopScreenCaptureEvent;

            RefreshAppList();

            logger.Info($"AppShareStartViewModel is created. AppShareStartViewModel[{GetHashCode()}] AppShareToolbar[{AppShareToolbar.GetHashCode()}]");
        }

        /// <summary>
        /// Runs the switch on the dispatcher, so the state checks read voiceControlModel as it is
        /// when the queued action runs, not as it was when the event was raised.
        /// </summary>
        private void voiceControlModel_OnStateChanged(object sender, VoiceStateChangedEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(async () =>
            {
                switch (e.voiceState)
                {
                    case VoiceMeetingState.TOVM_STATE_TERMINATED_FROM_SERVER:
                    case VoiceMeetingState.TOVM_STATE_TERMINATED_UNEXPECTED_ERROR:
                        DebugLogger("voiceControlModel_OnStateChanged, TOVM_STATE_TERMINATED_FROM_SERVER");
                        // A server-side or unexpected termination only tears down the share when a
                        // share is still marked on.
                        if (voiceControlModel.IsShareOn == false) return;

                        DebugLogger("voiceControlModel_OnStateChanged, TOVM_STATE_TERMINATED_FROM_SERVER, call DoCloseAppShare");
                        DoCloseAppShare();
                        break;
                    case VoiceMeetingState.TOVM_STATE_CAMERA_OFF:
                        // Continues when this client is the host or a share is on; when both are
                        // false there is nothing to decorate.
                        if (!voiceControlModel.IsAppShareHost && !voiceControlModel.IsShareOn) return;
                        // appHandle is cleared on every share toggle, so a null appHandle means
                        // there is no shared window to decorate here; desktop shares are
                        // skipped because their tool window comes from the note layer.
                        if (appHandle == null || appHandle.IsDesktopScreen) return;

                        // The two SystemIdle invocations are awaited in turn. The tool window is
                        // therefore shown before the border window, and each waits until
                        // higher-priority dispatcher work has drained.
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => {
                            ShowScreenShareToolWindow();
                        }, DispatcherPriority.SystemIdle);
                        
                            
                        await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => {
                            ShowAppBorderWindow();
                        }, DispatcherPriority.SystemIdle);
                        break;
                    default:
                        break;
                }
            }), null);
            
        }

        /// <summary>
        /// Every toggle first clears appHandle, the tool window, the location hook and the border
        /// window, so a new share never inherits decorations from the previous one. The branches
        /// then either tear the note layer down or build the next one.
        /// </summary>
        private void voiceControlModel_AppShareOnOffChanged(object sender, VoiceAppShareEventArgs e)
        {
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    DebugLogger("AppShareStartVM, AppShareOnOffChanged");
                    appHandle = null;
                    CloseScreenShareToolWindow();
                    UnhookEventListenerForApplication();
                    CloseAppBorderWindow();

                    if (voiceControlModel.IsAppShareHost)
                    {
                        if (voiceControlModel.IsShareOn == false)
                        {
                            // ShowAppShareNote is switched back on when the host stops, so the
                            // next share starts with the note shown.
                            AppShareToolbar.ShowAppShareNote = true;

                            DebugLogger("voiceControlModel_AppShareOnOffChanged, IsAppShareHost && !this.voiceControlModel.IsShareOn");
                            DoCloseAppShare();
                        }
                        else
                        {
                            // Any layer left from an earlier desktop share is closed before
                            // AppShareNoteCreation resolves e.handle into the new appHandle.
                            CloseAppShareNoteLayer();
                            AppShareNoteCreation(e.handle);
                        }
                    }
                    else
                    {
                        DebugLogger("voiceControlModel_AppShareOnOffChanged, !IsAppShareHost");
                        DoCloseAppShare();
                    }

                }
                catch (Exception error)
                {
                    logger.ErrorFormat(error.StackTrace);
                }
            }), null);
        }

        /// <summary>
        /// Unlike the other voice model handlers, this closes directly on the raising thread
        /// instead of queuing the work on the dispatcher.
        /// </summary>
        private void voiceControlModel_IsLeavingVideoConferenceNotification(object sender, bool e)
        {
            DebugLogger("voiceControlModel_IsLeavingVideoConferenceNotification");
            DoCloseAppShare();
        }

        /// <summary> Set app share note info and listener </summary>
        public void SetAppShareNoteInfo(AppShareNoteInfo noteInfo, AppShareNoteListener appShareNoteListener = null)
        {
            // The assignment is queued, so the values only become visible to AppShareNoteCreation
            // after the dispatcher runs this action. Both fields are overwritten together, and a
            // call without a listener stores null.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                AppShareNoteListener = appShareNoteListener;
                AppShareNoteInfo = noteInfo;
            }), null);
        }

        /// <summary>
        /// The stored value decides in appShareDesktopButtonViewModel_Clicked whether a desktop
        /// click also sets PassStartAppShare and selects the desktop in the toolbar list.
        /// </summary>
        public void SetConferenceType(ConferenceType? inType)
        {
            conferenceType = inType;
        }

        /// <summary>
        /// Builds a standalone ink model for shares without a meeting controller. The previous
        /// InkModel is disposed first and only the share note may be edited. Laser pointer calls
        /// come back to this instance, and the mode listener is taken from AppShareNoteListener
        /// only when one was supplied.
        /// </summary>
        private void CreateInkModel()
        {
            // Close old
            if (InkModel != null)
            {
                InkModel.Dispose();
                InkModel = null;
            }

            // Edit Tool Controller
            var editToolToolbarController = new EnableToolbarController(true, false);
            editToolToolbarController.CanEditPrivateNote = false;
            editToolToolbarController.CanEditShareNote = true;

            // Default components for No networking
            InkModel = new Model.InkModel(Repository, editToolToolbarController, null, this, null, null, null, null, null, null, null);

            InkModel.IsShowShareNote = true;

            // Page Guide Controller for Lasso & Move Page
            PageGuideController = new EditablePageGuideController(Repository.ApiService);

            // Note Event Listener for Save Operational Transformation
            NoteEventListener = new DefaultNoteEventListener();

            // Note Control Type
            NoteControlType = NoteControlType.Client;

            LaserPointerEventListener = this;

            if (AppShareNoteListener != null && AppShareNoteListener.AppsShareModeEventListener != null)
            {
                AppShareModeEventListener = AppShareNoteListener.AppsShareModeEventListener;
            }
        }

        /// <summary>
        /// Copies its collaborators from AppShareNoteListener, which must be non-null here, and
        /// builds the InkModel with IsShowShareNote and IsInAppShareNote both set.
        /// </summary>
        private void CreateInkModelFromMeetingModel()
        {
            // Content Event Listener for refresh current content slides when operational transformation arrived
            ContentEventListener = AppShareNoteListener.ContentEventListener;

            // Laser Pointer Event Listener
            LaserPointerEventListener = AppShareNoteListener.LaserPointerEventListener;

            // Note Control Type
            NoteControlType = NoteControlType.MeetingController;

            // Note Event Listener
            NoteEventListener = AppShareNoteListener.NoteEventListener;

            NotePageItemsEventListener = AppShareNoteListener.NotePageItemsEventListener;

            // Page Guide Controller 
            PageGuideController = AppShareNoteListener.PageGuideController;

            TOPageListener = AppShareNoteListener.PageViewListener;

            ToolbarController = AppShareNoteListener.ToolbarController;

            // meeting/share mode event listener
            AppShareModeEventListener = AppShareNoteListener.AppsShareModeEventListener;

            // Meeting
            InkModel = new Model.InkModel(Repository, ToolbarController, NotePageItemsEventListener, LaserPointerEventListener, null, null, null, null, null, null, null)
            {
                IsShowShareNote = true,
                IsInAppShareNote = true
            };
        }

        /// <summary> 선택된 App </summary>
        public AppItemViewModel SelectedApp
        {
            get { return selectedApp; }
            set { SetProperty(ref selectedApp, value, nameof(SelectedApp)); }
        }

        public bool IsSendAppAudio
        {
            get { return isSendAppAudio; }
            set { SetProperty(ref isSendAppAudio, value, nameof(IsSendAppAudio)); }
        }

        public bool IsSendAppAudioSupported
        {
            get { return isSendAppAudioSupported; }
            set { SetProperty(ref isSendAppAudioSupported, value, nameof(IsSendAppAudioSupported)); }
        }

        /// <summary> AppShare Selection 버튼 명령 </summary>
        public ICommand ClickSelectedAppCommand
        { 
            get
            {
                // The command is created on first read and then cached; its can-execute check is
                // IsCanClickSelectedAppButton, which is true only while Apps has at least one
                // entry.
                return clickSelectedAppCommand ?? (clickSelectedAppCommand = new RelayCommand(param =>
                {
                    // Launch
                    DoSelectedAppClick();
                }, p =>
                {
                    return IsCanClickSelectedAppButton();
                }));
            }
        }

        /// <summary> AppShare 시작 </summary>
        private void DoSelectedAppClick()
        {
            // The toolbar selection is updated after StartApplicationShare returns, including when
            // that call stops early because the panel is joining or the window was not found.
            StartApplicationShare(SelectedApp.AppIntPtr);
            AppShareToolbar.SelectAppInList(SelectedApp.AppIntPtr);
        }

        /// <summary>
        /// App Share 시작 및 공유
        /// </summary>
        /// <param name="intPtr"></param>
        private void StartApplicationShare(int intPtr)
        {
            App.logger.InfoFormat("AppShareStartVM, StartApplicationShare, intPtr: {0}", intPtr);
            // Requests are dropped while the voice panel is still joining, and CanStartAppShare
            // keeps its value in that case.
            if (voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vJoining)
            {
                return;
            }
            // Cleared before the lookup so that no second start is accepted. It is set back to
            // true here only when the window cannot be found.
            voiceControlModel.CanStartAppShare = false;

            // App Share 시작
            var application = AppShareHelper.GetSharingApplicationViewModel(intPtr);
            // A null result means the handle no longer maps to a shareable window; the user gets a
            // message and the list is reloaded.
            if (application == null)
            {
                // 창을 못찾으면 에러 메시지
                DialogManager.ShowMessageAsync("VoiceMeeting", Strings.AppShareFailed, MessageDialogStyle.Affirmative);
                RefreshAppList();
                voiceControlModel.CanStartAppShare = true;
                return;
            }

            System.Windows.Clipboard.Clear();
            // DesktopSize takes the window's size before the start call, and the handle is passed
            // as uint. The note layer and tool windows are built later by the share toggle and
            // frame-size handlers, not here.
            voiceControlModel.DesktopSize = application.Size;
            voiceControlModel.StartApplicationShare((uint)intPtr, application.ProcessID, IsSendAppAudio, application.IsDesktopScreen);
        }

        /// <summary>
        /// Builds a fresh application list on each call and lets AppShareHelper pick the window
        /// from it; nothing here stores the result.
        /// </summary>
        public ApplicationViewModel SelectSharingWindow()
        {
            var appList = new ApplicationListViewModel();

            // Share App는 창의 형태(app)가 아닌 화면의 영상을 보내기 때문에 화면을 선택해야 하기 때문에 첫번쩨 desktop 식별자를 강제로 넘겨준다.
            return AppShareHelper.GetShareWindow(appList.ApplicationList);
        }

        private bool IsCanClickSelectedAppButton()
        {
            bool canStart = false;
            if (Apps != null && Apps.Count > 0)
            {
                canStart = true;
            }
            return canStart;
        }

        #region ### APP LIST
        /// <summary> GUI 바인딩용 목록 </summary>
        public ObservableCollection<AppItemViewModel> Apps { get; set; }

        /// <summary> GUI 바인딩용 목록 </summary>
        public ObservableCollection<AppShareDesktopButtonViewModel> DesktopButtons { get; set; }

        /// <summary> 공유 가능한 앱 목록을 갱신한다. </summary>
        public void RefreshAppList()
        {
            // The helper returns newline-separated records of four lines each: handle, base64
            // icon, name and device name. The whole rebuild is queued on the dispatcher because it
            // clears and refills bound collections.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                string applist = AppShareHelper.GetAppListString();
                string[] appInfo = applist.Split('\n');
                Apps.Clear();
                DesktopButtons.Clear();
                desktopList = new List<AppShareDesktopButtonViewModel>();
                // The index always advances by four. A record whose first line does not parse as
                // an int, such as the empty line after a final newline, is skipped without
                // shifting the records after it.
                for (int i = 0; i < appInfo.Length; i += 4)
                {
                    if (!int.TryParse(appInfo[i], out intptr)) continue;

                    var iconBase64 = appInfo[i + 1];
                    var name = appInfo[i + 2];
                    var deviceName = appInfo[i + 3];
                    // Handles up to MaxDesktopDisplayNumber are treated as desktops and become
                    // buttons; larger handles become application entries.
                    if (intptr <= AppShareHelper.MaxDesktopDisplayNumber)
                    {
                        AppShareDesktopButtonViewModel item = new AppShareDesktopButtonViewModel()
                        {
                            DesktopIntPtr = intptr,
                            DesktopName = name,
                            DeviceName = deviceName,
                        };

                        item.Clicked += appShareDesktopButtonViewModel_Clicked;
                        desktopList.Add(item);
                    }
                    else
                    {
                        AppItemViewModel item = new AppItemViewModel
                        {
                            AppIntPtr = intptr,
                            AppName = name
                        };
                        // An empty icon field leaves AppIcon unset instead of decoding an empty
                        // array.
                        if (iconBase64 != string.Empty)
                        {
                            item.AppIcon = BitmapImageFromBytes(Convert.FromBase64String(iconBase64));
                        }

                        Apps.Add(item);
                    }
                }
                // Titles depend on how many desktops exist. A single desktop gets the plain
                // desktop label. With two or more, the first is relabelled main and the second
                // secondary, and later ones use the other-desktop format with their 1-based
                // position, so the third is formatted with 3.
                for (int i = 0; i < desktopList.Count; i++)
                {
                    string title;
                    if (i == 0)
                    {
                        title = Strings.Appshare_Button_Desktop;
                    }
                    else if (i == 1)
                    {
                        // DesktopButtons[0] exists here because the first pass of this loop added
                        // it.
                        DesktopButtons[0].Content = Strings.Appshare_Button_MainDesktop;
                        title = Strings.Appshare_Button_SecondaryDesktop;
                    }
                    else
                    {
                        title = string.Format(Strings.Appshare_Button_OtherDesktop, (i + 1));
                    }

                    logger.Info($"AppShareStartVM, RefreshAppList, Desktop ButtonCreation, DesktopIntPtr: {desktopList[i].DesktopIntPtr},  DeviceName: {desktopList[i].DeviceName}");
                    desktopList[i].Content = title;
                    DesktopButtons.Add(desktopList[i]);
                }

                // SelectedApp becomes null when no application entries were found, which also
                // leaves the selection command disabled.
                AppShareToolbar.RefreshApplicationList();
                SelectedApp = Apps.FirstOrDefault();
            }), null);
        }

        /// <summary> 토스트에 표시되는 공유 버튼 </summary>
        private void appShareDesktopButtonViewModel_Clicked(object sender, EventArgs e)
        {
            // A desktop click always starts sharing. In a voice conference it also sets
            // PassStartAppShare, which AppShareToolbar_ApplicationSelectedItemEvent clears, and
            // selects the desktop in the toolbar list.
            AppShareDesktopButtonViewModel item = sender as AppShareDesktopButtonViewModel;
            StartApplicationShare(item.DesktopIntPtr);
            if (conferenceType == ConferenceType.Voice)
            {
                voiceControlModel.PassStartAppShare = true;

                AppShareToolbar.SelectAppInList(item.DesktopIntPtr);
            }
        }
        #endregion

        /// <summary>
        /// Builds the note, page, file view model, layer view model, toolbar and layer window for a
        /// desktop share once the sender's frame size is known. It expects AppShareNoteInfo,
        /// InkModel and appHandle to be set by AppShareNoteCreation. Any exception is logged and
        /// the share is undone through ResetObjectsWhenErrorOccured.
        /// </summary>
        private void DesktopShareNoteLayerCreation(string deviceName, int linphoneWidth, int linphoneHeight)
        {
            // The sharing id fills both id arguments of the Note, and ContentEventListener is
            // passed in as the note's event listener.
            try {
                // Note
                var note = new Model.Data.Note(
                    AppShareNoteInfo.AppSharingId,
                    AppShareNoteInfo.AppSharingId,
                    NoteType.Share,
                    Repository.ApiService,
                    (Model.Data.INoteEventListener)ContentEventListener,
                    null,
                    NoteControlType,
                    true
                );
                App.logger.InfoFormat("Screen Share Creation linphoneScreenSize Width: {0} Height: {1}", linphoneWidth, linphoneHeight);
                // A null screen means appHandle.DeviceName matched no connected screen; the note
                // built above is then dropped and no layer is shown.
                var screenShareNoteSize = ScreenShareNoteSizeAdjustedWithLinphoneSize(out Screen screen);
                if (screen == null)
                {
                    App.logger.ErrorFormat("Failed to create desktop share note");
                    return;
                }
                // Scale maps frame pixels to the note. For an adjusted width of 1368, ScreenDpiX
                // of 1 and a frame width of 684, scaleWidth is 1368 / 1 / 684 = 2. The page size
                // below is frame size times scale, which works out to the adjusted screen size
                // divided by ScreenDpiX.
                double scaleWidth = (screenShareNoteSize.Width / appHandle.ScreenDpiX) / linphoneWidth;
                double scaleHeight = (screenShareNoteSize.Height / appHandle.ScreenDpiX) / linphoneHeight;

                note.LinphoneScaleX = scaleWidth;
                note.LinphoneScaleY = scaleHeight;
                
                App.logger.InfoFormat("Screen Share Creation scaleWidth: {0} scaleHeight: {1}", scaleWidth, scaleHeight);
                var notePage = new Model.Data.NotePage(note, AppShareNoteInfo.AppSharingId)
                {
                    Width = linphoneWidth * scaleWidth,
                    Height = linphoneHeight * scaleHeight
                };

                note.Pages.Add(notePage);

                // Appshare note file
                var file = new Model.Data.AppShareNoteFile(note, new Guid(Repository.ApiService.UserID), Repository.ApiService, AppShareNoteInfo.AppSharingId);
                // The file view model gets NullNavigateEventListener and default page-view and
                // file-operation listeners. Its page guide, note events and InkModel come from
                // whichever CreateInkModel variant ran.
                AppShareNoteFileViewModel = new AppShareNoteFileViewModel(
                    file,
                    PageGuideController,
                    NoteEventListener,
                    new NullNavigateEventListener(),
                    new AppShareNoteReceiverTOPageViewListener(),
                    new DefaultFileOperationModelEventListener(),
                    InkModel,
                    Repository);

                var screenShareNoteSizeSS = new Size(screenShareNoteSize.Width, screenShareNoteSize.Height);
                App.logger.InfoFormat("Selected Screen deviceName: {0}, screen.DeviceName: {3}, location: {1}, screen.Bounds: {2}, screenShareNoteSize: {4}, ScreenDPI: {5}",
                                                        deviceName,
                                                        screen.Bounds.Location,
                                                        screen.Bounds,
                                                        screen.DeviceName,
                                                        screenShareNoteSizeSS,
                                                        appHandle.ScreenDpiX);
                AppShareNoteLayerViewModel = new AppShareNoteLayerViewModel(
                    screenShareNoteSizeSS,
                    InkModel, Repository, AppShareToolbar,
                    LaserPointerEventListener, screen);
                AppShareNoteLayerViewModel.AppShareNoteFileVM = AppShareNoteFileViewModel;

                // Toolbar
                toolbarViewModel = new ToolbarViewModel(InkModel, Repository, true);
                toolbarViewModel.ContentViewModel = AppShareNoteFileViewModel;

                // Append toolbar to AppShareNoteLayerView
                var appShareNoteLayerView = System.Windows.Application.Current.Windows.OfType<Window>()
                        .FirstOrDefault(w => w is AppShareNoteLayerView);
                // An AppShareNoteLayerView already open in the application is reused with the new
                // data context instead of opening a second layer window.
                if (appShareNoteLayerView != null)
                {
                    appShareNoteLayerView.DataContext = AppShareNoteLayerViewModel;
                    AppShareNoteLayerView = appShareNoteLayerView as AppShareNoteLayerView;
                }
                else
                {
                    AppShareNoteLayerView = new AppShareNoteLayerView();
                    AppShareNoteLayerView.DataContext = AppShareNoteLayerViewModel;
                }
                AppShareNoteLayerView.Topmost = true;
                AppShareNoteLayerView.Show();
                
                // The tool window, which takes the layer as its Owner, is opened after the layer
                // renders its content; if one is already shown, the handler does nothing.
                AppShareNoteLayerView.ContentRendered += async (s, e) =>
                {
                    if (screenShareToolWindow != null)
                    {
                        App.logger.Info("Screen Share Tool window already displayed");
                        return;
                    }
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => {
                        ShowScreenShareToolWindow();
                    }, DispatcherPriority.SystemIdle);
                };

                // Updated
                App.logger.InfoFormat("Shown Screen Share Note Left: {0}, Top: {1}, Height: {2}, Width: {3}", AppShareNoteLayerView.Left, AppShareNoteLayerView.Top, AppShareNoteLayerView.Height, AppShareNoteLayerView.Width);
                App.logger.InfoFormat("Shown Screen Share Note appHandle.Location: {0}, size: {1}", appHandle.Location, appHandle.Size);

                // Marked Created only after the layer is shown;
                // AppShareToolbar_ApplicationSelectedItemEvent resets it to NotCreated before a
                // new start.
                voiceControlModel.SetScreenShareNoteCreateStatus(CreateStatus.Created);

                // The layer is placed at the shared item's location with the adjusted size, not
                // with the size divided by ScreenDpiX.
                AppShareNoteLayerView.MoveThisWindow(new Drawing.Rectangle((int)appHandle.Location.X, (int)appHandle.Location.Y, screenShareNoteSize.Width, screenShareNoteSize.Height));
            }
            catch (Exception e)
            {
                App.logger.ErrorFormat("Failed to Create Screen Share Note. {0} \r\n\t\t\t {1}", e.Message, e.StackTrace);
                ResetObjectsWhenErrorOccured();
            }
        }

        /// <summary>
        /// Finds the screen whose DeviceName matches appHandle and returns its bounds rounded up to
        /// multiples of linphoneSizeDivisibleBy. With no match it returns an empty size and a null
        /// screen, which both callers check. 1366 x 768 becomes 1368 x 768: 1366 is not a multiple
        /// of 8, so the loop stops at 1368, while 768 already is one.
        /// </summary>
        private Drawing.Size ScreenShareNoteSizeAdjustedWithLinphoneSize(out Screen screen)
        {
            
            var screens = Screen.AllScreens;
            screen = screens.Where(s => s.DeviceName == appHandle.DeviceName).FirstOrDefault();
            if (screen == null)
            {
                App.logger.ErrorFormat("Failed to update screen share note");
                return new Drawing.Size();
            }
            // The toolbar's desktop entry is updated from the matched screen before the size is
            // computed.
            AppShareToolbar.UpdateDesktopItemInList(screen);
            // Adjust size of shared note to Linphone (Divisible by 8)
            int widthAdjusted = screen.Bounds.Width;
            int heightAdjusted = screen.Bounds.Height;
            if (widthAdjusted % linphoneSizeDivisibleBy != 0)
            {
                // Counting starts from the next value, so at most seven steps are needed.
                int i = widthAdjusted + 1;
                while (i % linphoneSizeDivisibleBy != 0)
                {
                    i++;
                }
                widthAdjusted = i;
            }
            if (heightAdjusted % linphoneSizeDivisibleBy != 0)
            {
                int i = heightAdjusted + 1;
                while (i % linphoneSizeDivisibleBy != 0)
                {
                    i++;
                }
                heightAdjusted = i;
            }
            App.logger.InfoFormat("ScreenShareNoteSizeAdjustedWithLinphoneSize widthAdjusted: {0}, heightAdjusted: {1}", widthAdjusted, heightAdjusted);
            return new Drawing.Size(widthAdjusted, heightAdjusted);
        }

        #region ### Event

        /// <summary> App View 에서 선택 </summary>
        private void AppShareToolbar_ApplicationSelectedItemEvent(object sender, ApplicationViewModel e)
        {
            // Ignores null selections and handles that are not in the toolbar's ApplicationList;
            // the start itself is queued on the dispatcher.
            if (e == null) return;
            var appViewModel = AppShareToolbar.ApplicationList.FirstOrDefault(x => x.ApplicationHandle == e.ApplicationHandle);
            if (appViewModel == null) return;
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                voiceControlModel.DesktopSize = appViewModel.Size;
                if (voiceControlModel.PassStartAppShare == true)
                {
                    voiceControlModel.PassStartAppShare = false;
                }

                // The create status is reset before starting so the note for the new target counts
                // as not yet built. The handle is narrowed through int to uint, the same form
                // StartApplicationShare passes.
                voiceControlModel.SetScreenShareNoteCreateStatus(CreateStatus.NotCreated);
                voiceControlModel.StartApplicationShare((uint)(int)(IntPtr)appViewModel.ApplicationHandle, appViewModel.ProcessID, IsSendAppAudio, appViewModel.IsDesktopScreen);
            }), null);
        }

        /// <summary>
        /// ScreenCapture Event
        /// </summary>
        private void AppShareToolbar_ScreenCaptureEvent(object sender, bool e)
        {
            // Acts as a toggle on the repository's ScreenCaptureModel and ignores the bool
            // argument. A running capture is stopped by clearing IsStarted; otherwise RequestStart
            // is called with null and an empty Rect.
            try
            {   
                if (voiceControlModel.Repository.ScreenCaptureModel.IsStarted)
                {
                    voiceControlModel.Repository.ScreenCaptureModel.IsStarted = false;                    
                }
                else
                {                                                                                                                  
                    voiceControlModel.Repository.ScreenCaptureModel.RequestStart(null, new Rect());                    
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("AppShareStartViewModel.AppShareToolbar_ScreenCaptureEvent Err: {0}", ex.StackTrace);
            }
        }

        /// <summary> Stop 이벤트  </summary>
        private void AppShareToolbar_StopSharingEvent(object sender, bool e)
        {
            // A failure is logged in three parts and thrown again inside the dispatcher action, so
            // it surfaces through the dispatcher's unhandled exception path rather than reaching
            // the toolbar that raised the event.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                try
                {
                    voiceControlModel.StopUIShare();
                }
                catch (Exception ex)
                {
                    logger.ErrorFormat($"AppShareToolbar_StopSharingEvent AppShareStartViewModel[{GetHashCode()}] AppShareToolbar[{AppShareToolbar.GetHashCode()}] sender[{sender.GetHashCode()}]"
                                        + $"  Error.StackTrace: {ex.StackTrace}");
                    logger.ErrorFormat($"AppShareToolbar_StopSharingEvent Error.InnerException: {ex.InnerException?.ToString()}");
                    logger.ErrorFormat($"AppShareToolbar_StopSharingEvent Error.Message: {ex.Message}");
                    throw ex;
                }
            }), null);
        }

        /// <summary> Meeting Share 참조에서 ShowAppShareNote (변경)이벤트 </summary>
        private void AppShareToolbar_ShowAppShareNoteEvent(object sender, bool e)
        {
            // InkModel exists only after one of the CreateInkModel variants has run, so this
            // toggle depends on a desktop share having been set up.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                InkModel.IsShowShareNote = e;
            }), null);
        }
        /// <summary>
        /// Acts only while a desktop is selected in the toolbar. The note layer, toolbar and tool
        /// window are hidden first so the capture shows the desktop alone. The capture, resize,
        /// save and upload then run in a queued dispatcher action before the windows are shown
        /// again.
        /// </summary>
        private void AppShareToolbar_DesktopScreenCaptureEvent(object sender, bool e)
        {
            if (AppShareToolbar.AppSelectedItem == null) return;
            if (AppShareToolbar.AppSelectedItem.IsDesktopScreen == false) return;

            AppShareNoteLayerView.Hide();
            SubViewModel.HideToolbarInDesktopShare(true);
            screenShareToolWindow.Hide();
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
              string saveImagePath;
              // The capture rectangle is the selected desktop's location and size, truncated to
              // whole pixels.
              Drawing.Point top = new Drawing.Point((int)AppShareToolbar.AppSelectedItem.Location.X, (int)AppShareToolbar.AppSelectedItem.Location.Y);
              Drawing.Size size = new Drawing.Size((int)AppShareToolbar.AppSelectedItem.Size.Width, (int)AppShareToolbar.AppSelectedItem.Size.Height);
              Drawing.Rectangle viewModel = new Drawing.Rectangle(top, size);

              var currentShareNote = AppShareNoteFileViewModel.File.CurrentShareNote;
              var notePage = currentShareNote.Pages.FirstOrDefault();


              // Bgr24 stores three bytes per pixel in blue, green, red order. That is the
              // in-memory layout of GDI's Format24bppRgb, so the pixels can be copied across
              // without reordering.
              var formatConvertedBitmap = new System.Windows.Media.Imaging.FormatConvertedBitmap();
              formatConvertedBitmap.BeginInit();
              formatConvertedBitmap.Source = ImageHelper.CaptureDesktop(viewModel);
              formatConvertedBitmap.DestinationFormat = System.Windows.Media.PixelFormats.Bgr24;
              formatConvertedBitmap.EndInit();

              Model.Data.Note note;
              using (var bmpSrc = new Drawing.Bitmap(formatConvertedBitmap.PixelWidth, formatConvertedBitmap.PixelHeight,
                        // GetPixelFormatSize from reference device => 3 bytesPerPixel
                        Drawing.Imaging.PixelFormat.Format24bppRgb))
              {
                    // CopyPixels writes rows at the locked bitmap's stride, which GDI pads to a
                    // multiple of four bytes. A 1366-pixel row needs 4098 bytes and is stored in
                    // 4100, so the buffer size passed is Height * Stride.
                    var bmpSrcData = bmpSrc.LockBits(new Drawing.Rectangle(Drawing.Point.Empty, bmpSrc.Size),
                                        Drawing.Imaging.ImageLockMode.WriteOnly,
                                        Drawing.Imaging.PixelFormat.Format24bppRgb);
                    App.logger.DebugFormat("cwpfcwvm:: bmpSrc: {0}, {1}, bmpSize: {2}, bmpData: {3}, {4} , stride: {5}", formatConvertedBitmap.PixelWidth, formatConvertedBitmap.PixelHeight, bmpSrc.Size, bmpSrcData.Width, bmpSrcData.Height, bmpSrcData.Stride);  
                    formatConvertedBitmap.CopyPixels(Int32Rect.Empty, bmpSrcData.Scan0, bmpSrcData.Height * bmpSrcData.Stride, bmpSrcData.Stride);
                    bmpSrc.UnlockBits(bmpSrcData);
                    var currentDateTime = DateTime.Now;                    
                    saveImagePath = TempPathHandler.CreateTempPath("TO_ScreenCapture_Images");
                    // The bitmap is scaled to the first page of the current share note, the single
                    // page DesktopShareNoteLayerCreation adds, so the saved image matches the page
                    // the note draws on.
                    var resizedImage = ImageHelper.ResizeImage(bmpSrc, (int)notePage.Width, (int)notePage.Height);
                    // The file name is DesktopSnapShotName followed by a timestamp in the
                    // _yyyy.M.dd_H.mm.ss pattern and .jpg. It passes through CheckForValidFileName
                    // before being joined to the temp folder.
                    string screenSnapName = FileHelper.CheckForValidFileName(string.Format(AppShare_DesktopSnapShot_FileName, AppShareModeEventListener.DesktopSnapShotName, currentDateTime.ToString("_yyyy.M.dd_H.mm.ss")));
                    saveImagePath = String.Format("{0}\\{1}", saveImagePath, screenSnapName);
                    resizedImage.Save(saveImagePath, System.Drawing.Imaging.ImageFormat.Jpeg);
              }

              AppShareNoteLayerView.Show();
              screenShareToolWindow.Show();
              // The sub toolbar is restored only when Repository.IsShowToolbar is set, while the
              // two windows above are always shown again.
              if (Repository.IsShowToolbar)
                SubViewModel.HideToolbarInDesktopShare(false);
              // The current share note is deep-copied after the windows are back and passed, with
              // the saved path, to the share-mode listener's upload.
              note = AppShareNoteFileViewModel.File.CurrentShareNote.DeepCopy();
              AppShareModeEventListener.UploadDesktopImage(saveImagePath, note);

            }), null);


        }

        /// <summary> Close </summary>
        public void Close()
        {
            DebugLogger("AppShareStartVM, Close");
            DoCloseAppShare();
        }

        /// <summary> Close AppShareNoteLayerView </summary>
        public void CloseAppShareNoteLayer()
        {
            // Teardown is keyed on AppShareNoteLayerViewModel: when it is null, nothing is closed,
            // including the view. Otherwise the layer view model, file view model, toolbar and
            // window are released in that order. AppShareNoteFileViewModel is disposed but keeps
            // its reference.
            if (AppShareNoteLayerViewModel == null)
            {
                DebugLogger("AppShareStartVM, CloseAppShareNoteLayer, set IsShowToolbar = false");
                return;
            }         

            if (AppShareNoteLayerViewModel != null)
            {
                DebugLogger("AppShareStartVM, CloseAppShareNoteLayer 1");
                AppShareNoteLayerViewModel.Dispose();
                AppShareNoteLayerViewModel = null;
            }

            if (AppShareNoteFileViewModel != null)
            {
                AppShareNoteFileViewModel.Dispose();
            }

            if (toolbarViewModel != null)
            {
                DebugLogger("AppShareStartVM, CloseAppShareNoteLayer 2");
                toolbarViewModel.Dispose();
                toolbarViewModel = null;
            }

            if (AppShareNoteLayerView != null)
            {
                DebugLogger("AppShareStartVM, CloseAppShareNoteLayer 3");
                AppShareNoteLayerView.Close();
                AppShareNoteLayerView = null;
            }
        }

        /// <summary> ActivateAppShareNoteLayer </summary>
        public void ActivateAppShareNoteLayer()
        {
            // Activates the layer only for a desktop share hosted by this client that is fully
            // running: voice panel started, CanStartAppShare already cleared by a start, and share
            // on.
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                if (appHandle != null && appHandle.IsDesktopScreen 
                    && AppShareNoteLayerView != null && AppShareNoteLayerView.IsLoaded
                    && voiceControlModel.VoicePanelStatus == VoicePanelStatusType.vStarted
                    && voiceControlModel.CanStartAppShare == false
                    && voiceControlModel.IsAppShareHost == true
                    && voiceControlModel.IsShareOn == true)
                {
                    AppShareNoteLayerView.Activate();
                }
            }), null);
        }

        /// <summary> DoCloseAppShare </summary>
        public void DoCloseAppShare()
        {
            // The tool window is always closed, but the note layer is torn down only when its
            // window exists and is loaded. The border window and location hook are left to the
            // share toggle handler.
            try
            {
                DebugLogger("DoCloseAppShare");
                CloseScreenShareToolWindow();

                if (AppShareNoteLayerView == null)
                {
                    DebugLogger("DoCloseAppShare 1");
                    return;
                };

                if (AppShareNoteLayerView.IsLoaded == false) return;
                DebugLogger("DoCloseAppShare, 2");
                CloseAppShareNoteLayer();


                // CloseAppShareNoteLayer normally disposes and clears toolbarViewModel already, so
                // this null check keeps it from being disposed twice.
                if (toolbarViewModel != null)
                {
                    DebugLogger("DoCloseAppShare, 3");
                    toolbarViewModel.Dispose();
                    toolbarViewModel = null;
                }
            }
            catch (Exception ex)
            {
                logger.ErrorFormat("AppShareStartViewModel.DoCloseAppShare Err: {0}", ex.StackTrace);
            }
        }

        private void CloseScreenShareToolWindow()
        {
            DebugLogger("CloseScreenShareToolWindow, 2");
            // The view model is disposed before the window, and Owner is cleared before Close so
            // the window is first removed from its owner's OwnedWindows.
            if (screenShareToolbarWindowVM != null)
            {
                screenShareToolbarWindowVM.Dispose();
                screenShareToolbarWindowVM = null;
            }
            if (screenShareToolWindow != null)
            {
                screenShareToolWindow.Owner = null;
                screenShareToolWindow.Close();
                screenShareToolWindow = null;
            }
        }
        #endregion

        /// <summary> Convert From byte[] to BitmapImage </summary>
        /// <param name="imageData"></param>
        /// <returns></returns>
        public static BitmapImage BitmapImageFromBytes(byte[] imageData)
        {
            // Null or empty input returns null, which callers store as the icon or skip.
            if (imageData == null || imageData.Length == 0)
            {
                return null;
            }
            var bmp = new BitmapImage();
            using (MemoryStream memstream = new MemoryStream(imageData))
            {
                memstream.Position = 0;
                bmp.BeginInit();
                bmp.CreateOptions = BitmapCreateOptions.PreservePixelFormat;
                // OnLoad decodes the whole image during EndInit, which is what lets the
                // MemoryStream be disposed when the using block ends.
                bmp.CacheOption = BitmapCacheOption.OnLoad;
                bmp.UriSource = null;
                bmp.StreamSource = memstream;
                bmp.EndInit();
            }
            // Freezing makes the image read-only so it can be used from threads other than the one
            // that decoded it.
            bmp.Freeze();
            return bmp;
        }

        /// <summary>
        /// Called through voiceControlModel.ScreenShareImageSizeChanged when the sent frame size
        /// changes, and a zero width or height is ignored. Without a layer, it either builds the
        /// desktop layer from these dimensions or shows the tool window for an application share.
        /// With a layer, it rescales the existing note instead.
        /// </summary>
        private async void LinphoneScreenShareImageSizeChanged(int width, int height)
        {
            if (width == 0 || height == 0) return;
            
            try{
                    await System.Windows.Application.Current.Dispatcher.InvokeAsync(new System.Action(async () => {
                        // In this class, AppShareNoteLayerView is assigned only by
                        // DesktopShareNoteLayerCreation, so a null view during a desktop share
                        // means this is the first usable frame size.
                        if (AppShareNoteLayerView == null)
                        {
                            if (appHandle != null && appHandle.IsDesktopScreen)
                            {
                                DesktopShareNoteLayerCreation(appHandle.DeviceName, width, height);
                            }
                            else
                            {
                                await System.Windows.Application.Current.Dispatcher.InvokeAsync(() => {
                                    ShowScreenShareToolWindow();
                                }, DispatcherPriority.SystemIdle);
                            }
                            return;
                        }
                        try
                        {
                            // Same computation as at creation. If the frame grows from 684 to 1368
                            // wide on a 1368-wide screen with ScreenDpiX 1, scaleWidth drops from
                            // 2 to 1 and the page width stays 1368.
                            var screenShareNoteSize = ScreenShareNoteSizeAdjustedWithLinphoneSize(out Screen screen);
                            if (screen == null)
                            {
                                App.logger.ErrorFormat("Failed to update screen share note");
                                return;
                            }
                            double scaleWidth = (screenShareNoteSize.Width / appHandle.ScreenDpiX) / width;
                            double scaleHeight = (screenShareNoteSize.Height / appHandle.ScreenDpiX) / height;
                            var file = AppShareNoteFileViewModel.File as Model.Data.AppShareNoteFile;
                            file.Note.LinphoneScaleX = scaleWidth;
                            file.Note.LinphoneScaleY = scaleHeight;
                            var scaledShareNoteWidth = width * scaleWidth;
                            var scaledShareNoteHeight = height * scaleHeight;

                            App.logger.InfoFormat("Updated ScreenShareNoteSize deviceName: {0} new ScreenSize: {1}, screen share window widthAdjusted: {2} heightAdjusted: {3}, screenDpiX: {4}", screen.DeviceName, screen.Bounds, screenShareNoteSize.Width, screenShareNoteSize.Height, appHandle.ScreenDpiX);
                            App.logger.InfoFormat("Updated ScreenShareNoteSize new screen share note width: {0} height: {1}, scaled screen share note Width: {2} and height: {3}",
                                width, height, scaledShareNoteWidth, scaledShareNoteHeight);
                            AppShareNoteLayerViewModel.ResetDesktopSize(new System.Windows.Size(screenShareNoteSize.Width, screenShareNoteSize.Height), screen);
                            // The page size is truncated to int, while the note's LinphoneScale
                            // values keep the unrounded factors.
                            AppShareNoteFileViewModel.UpdatePageSize((int)scaledShareNoteWidth, (int)scaledShareNoteHeight);
                            AppShareNoteLayerView.MoveThisWindow(new Drawing.Rectangle((int)appHandle.Location.X, (int)appHandle.Location.Y, screenShareNoteSize.Width, screenShareNoteSize.Height));
                        }
                        catch (Exception e)
                        {
                            logger.ErrorFormat("Failed to update App Share Note Size: {0}", e.Message);
                            logger.ErrorFormat(e.StackTrace);
                        }
                    }));
                }
                catch (Exception e)
                {
                    logger.ErrorFormat("Failed create Screen Share Note: {0} \r\n\t\t\t {1}", e.Message, e.StackTrace);
                    ResetObjectsWhenErrorOccured();
                }
        }
        

        /// <summary> Create App share note</summary>
        private void AppShareNoteCreation(IntPtr? applicationHandle = null)
        {         
            // A null handle leaves appHandle null, so later tool window and border calls find
            // nothing to show.
            if (applicationHandle == null)
            {
                return;
            }
            App.logger.InfoFormat("AppShareStartVM, AppShareNoteCreation, applicationHandle: {0}", applicationHandle);
            // Desktop entries are matched first. Only a desktop match prepares an ink model here;
            // the desktop layer itself waits for the first non-zero frame size in
            // LinphoneScreenShareImageSizeChanged.
            appHandle = AppShareToolbar.ApplicationList.FirstOrDefault((a) => a.IsDesktopScreen && a.ApplicationHandle == applicationHandle);

            if (appHandle != null)
            {
                App.logger.InfoFormat("AppShareStartVM, AppShareNoteCreation, 1");
                // Guid.Empty selects the standalone ink model; any other sharing id uses the
                // meeting listener's collaborators, so AppShareNoteListener must be set in that
                // case.
                if (AppShareNoteInfo.AppSharingId == Guid.Empty)
                {
                    CreateInkModel();
                }
                else
                {
                    CreateInkModelFromMeetingModel();
                }

                AppShareToolbar.AppShareNoteVisibility = Visibility.Visible;
                AppShareToolbar.ShowAppShareNote = true;
                InkModel.IsShowShareNote = true;
                AppShareToolbar.DesktopScreenShotButtonVisibility = Visibility.Visible;
            }
            else
            {
                try
                {
                    App.logger.InfoFormat("AppShareStartVM, AppShareNoteCreation, 2");
                    // Find window already open
                    appHandle = AppShareToolbar.ApplicationList.FirstOrDefault((a) => a.ApplicationHandle == applicationHandle);

                    // A miss triggers one refresh of the toolbar list and a second lookup. If that
                    // also misses, the share goes on without a location hook.
                    if (appHandle == null)
                    {
                        AppShareToolbar.RefreshApplicationList();
                        appHandle = AppShareToolbar.ApplicationList.FirstOrDefault((a) => a.ApplicationHandle == applicationHandle);
                    }

                    if (appHandle == null) { App.logger.InfoFormat("AppShareStartVM, application not found in Screen Share Tool Application List"); return; };

                    // Hook for the application position
                    AppShareToolbar.AppShareNoteVisibility = Visibility.Collapsed;
                    AppShareToolbar.DesktopScreenShotButtonVisibility = Visibility.Collapsed;
                    // The hook is limited to the shared window's process and thread, and
                    // WinEventCallback still filters by handle. The delegate is held by the static
                    // GCSafetyHandle so the collector keeps it alive while the native hook may
                    // call it. UnhookEventListenerForApplication frees that handle, and each share
                    // toggle calls it before this point.
                    var threadId = WinApi.GetWindowThread(appHandle.ApplicationHandle);
                    var processId = WinApi.GetProcessIdHwnd(appHandle.ApplicationHandle);
                    WinEventDelegate = new WinApi.WinEventDelegate(WinEventCallback);

                    // GCSafetyHandle.IsAllocated is the better way to solve "Object GC received" issue with GCHandle that will be Free'd
                    GCSafetyHandle = System.Runtime.InteropServices.GCHandle.Alloc(WinEventDelegate);
                    hWinEventHook = WinApi.WinEventHookOne(WinApi.SWEH_Events.EVENT_OBJECT_LOCATIONCHANGE,
                        (WinApi.WinEventDelegate)WinEventDelegate, (uint)processId, threadId); //ex is WinEventCallback
                }
                catch (Exception e)
                {
                    App.logger.InfoFormat(e.Message);
                    App.logger.InfoFormat(e.StackTrace);
                }
            }
        }

        /// <summary>
        /// Releases the layer view model, detaches the toolbar and voice model event handlers,
        /// disposes InkModel and the shell hook form, then calls the base OnDispose.
        /// </summary>
        protected override void OnDispose()
        {
            if (AppShareNoteLayerViewModel != null)
            {
                AppShareNoteLayerViewModel.Dispose();
            }

            AppShareToolbar.ApplicationSelectedItemEvent -= AppShareToolbar_ApplicationSelectedItemEvent;
            AppShareToolbar.ScreenCaptureEvent -= AppShareToolbar_ScreenCaptureEvent;
            AppShareToolbar.StopSharingEvent -= AppShareToolbar_StopSharingEvent;
            App.logger.InfoFormat("AppShareStartViewModel[{0}] OnDispose is called ", GetHashCode());
            AppShareToolbar.ShowAppShareNoteEvent -= AppShareToolbar_ShowAppShareNoteEvent;
            AppShareToolbar.DesktopScreenCaptureEvent -= AppShareToolbar_DesktopScreenCaptureEvent;

            // Event
            voiceControlModel.AppShareOnOffChanged -= voiceControlModel_AppShareOnOffChanged;
            voiceControlModel.OnStateChanged -= voiceControlModel_OnStateChanged;
            voiceControlModel.IsLeavingVideoConferenceNotification -= voiceControlModel_IsLeavingVideoConferenceNotification;

            // Close
            if (this.InkModel != null)
            {
                this.InkModel.Dispose();
                this.InkModel = null;
            }

            if (shellHookForm != null) shellHookForm.Dispose();

            base.OnDispose();
        }

        /// <summary>
        /// Shared error path for layer creation and frame-size updates: it stops the UI share and
        /// tears down the tool window, layer and toolbar. All steps share one try, so a failure
        /// skips the remaining steps and is only logged.
        /// </summary>
        private void ResetObjectsWhenErrorOccured()
        {
            try {
                voiceControlModel.StopUIShare();
                CloseScreenShareToolWindow();
                CloseAppShareNoteLayer();
                if (toolbarViewModel != null)
                {
                    toolbarViewModel.Dispose();
                    toolbarViewModel = null; 
                }
            }
            catch (Exception e)
            {
                App.logger.ErrorFormat("Failed to reset objects. {0} \r\n\t\t\t {1}", e.Message, e.StackTrace);
            }
        }

        #region Show/Close Screen Share Tool Window
        // Show screen share tool window
        /// If desktop then only show when share board resize to main desktop
        /// If app share then set the screen share tool ownerhwnd as applicationhandle
        /// InvalidOperationException - when screen share tool is already set to another window owner
        public void ShowScreenShareToolWindow()
        {
            // Needs appHandle. The view model is created once and reused, and its ToolbarViewModel
            // is refreshed on every call; in this class only DesktopShareNoteLayerCreation assigns
            // toolbarViewModel.
            if (appHandle == null) { App.logger.InfoFormat("AppShareStartVM, failed to display screen share tool window. Application not found"); return; };
            if (screenShareToolbarWindowVM == null)
            {
                screenShareToolbarWindowVM = new ScreenShareToolWindowViewModel(AppShareToolbar);
                screenShareToolbarWindowVM.ToolbarViewModel = toolbarViewModel;
            }
            else
            {
                screenShareToolbarWindowVM.ToolbarViewModel = toolbarViewModel;
            }

            try
            {

                // Owner is the note layer window, which is null unless a desktop layer exists. An
                // application share's tool window is tied to the shared window through OwnerHwnd
                // instead.
                if (screenShareToolWindow == null)
                {
                    screenShareToolWindow = new ScreenShareToolWindow()
                    {
                        Owner = AppShareNoteLayerView,
                        DataContext = screenShareToolbarWindowVM
                    };
                }
                else
                {
                    screenShareToolWindow.Owner = AppShareNoteLayerView;
                    screenShareToolWindow.DataContext = screenShareToolbarWindowVM;
                }

                screenShareToolWindow.WindowStartupLocation = WindowStartupLocation.Manual;
                screenShareToolWindow.Topmost = true;

                double top = 0, left = 0;
                if (appHandle.IsDesktopScreen)
                {
                    // Desktop share: the window is centred on the shared desktop using a half
                    // width of 409 / 2 = 204 (integer division) scaled by ScreenDpiX. With
                    // Location.X 0, Size.Width 1920 and ScreenDpiX 1, left is 960 - 204 = 756, and
                    // top is the desktop's top edge.
                    left = appHandle.Location.X + ((appHandle.Size.Width / 2) - (screenShareToolWindowSizeForDesktop / 2) * appHandle.ScreenDpiX);
                    top = appHandle.Location.Y;
                    screenShareToolWindow.Width = screenShareToolWindowSizeForDesktop;
                }
                else
                {
                    
                    var DpiXRatio = MelviNor.Client.Utilities.GraphicsWrapper.DpiXRatio;
                    var perMonitorRatio = PerMonitorDPI.DpiPerMonitorRatio(WinApi.GetMonitorIntPtr(appHandle.ApplicationHandle));
                    // The monitor's own ratio replaces the system one when the lookup has it.
                    if (perMonitorRatio.TryGetValue(DPIKey.DpiX, out double monitorDpiX))
                    {
                        DpiXRatio = monitorDpiX;
                    }

                    RECT currentScreenRect = WinApi.GetMonitorLocation(appHandle.ApplicationHandle);
                    // Application share: the window is centred on the monitor holding the shared
                    // window, with a half width of 282 / 2 = 141 scaled by the DPI ratio. A
                    // monitor at left 1920, width 1920 and ratio 1.5 gives 1920 + (960 - 211.5) =
                    // 2668.5; top is the monitor's top edge.
                    left = currentScreenRect.left + ((currentScreenRect.Width / 2) - (screenShareToolWindowSizeForApp / 2 * DpiXRatio));
                    top = currentScreenRect.top;
                    App.logger.InfoFormat("Show Screen Share Tool, DpiXperMonitor: {0}, currentScreenRect: {1}", DpiXRatio, currentScreenRect);
                    screenShareToolWindow.OwnerHwnd = appHandle.ApplicationHandle;

                    screenShareToolWindow.Width = screenShareToolWindowSizeForApp;

                }
                App.logger.InfoFormat("Show Screen Share Tool, topComputed: {0}, leftComputed: {1}", top, left);
                // Position goes through the view model, while width and height are set on the
                // window directly; the height is the same for both kinds of share.
                screenShareToolbarWindowVM.Top = top;
                screenShareToolbarWindowVM.Left = left;
                screenShareToolWindow.Height = screenShareToolWindowHeight;
                screenShareToolWindow.Show();

            }
            catch (Exception e)
            {
                App.logger.ErrorFormat("Failed to compute for Screen Share Tool Window position");
                App.logger.ErrorFormat(e.Message);
                App.logger.ErrorFormat(e.StackTrace);
            }
        }
        #endregion
        #region laserMouse
        public void PlaceLaserPointer(Point position, Guid fileId, Guid pageId)
        {
            return; //protocol not implement
        }

        public void StopLaserPointer(Guid fileId, Guid pageId)
        {
            return; //protocol not implement
        }

        public event EventHandler<MeetingController.EventArguments.PlaceLaserPointerNotificationEventArgs> PlaceLaserPointerNotificationReceived
        {
            add { }
            remove { }
        }

        public event EventHandler<MeetingController.EventArguments.StopLaserPointerNotificationEventArgs> StopLaserPointerNotificationReceived
        {
            add { }
            remove { }
        }

        public string GetParticipantDisplayName(Guid participantId)
        {
            return string.Empty; //protocol not implement
        }

        public bool CanLaserPointer
        {
            get { return true; }
        }
        #endregion

        #region Debug
        public void DebugLogger(string msg)
        {
        }
        #endregion

        #region SendAppAudio
        /// <summary>
        /// Resets the checkbox to off and asks the voice model whether sending application audio is
        /// supported.
        /// </summary>
        public void InitSendAppAudioCheckBox()
        {
            IsSendAppAudio = false;
            IsSendAppAudioSupported = voiceControlModel.IsSendAppAudioSupported();
        }
        #endregion

        /// <summary>
        /// Queues a list refresh at ApplicationIdle from a pool task, then creates the
        /// ShellHookForm on the dispatcher and attaches four handlers. Each event carries a
        /// colon-separated string whose first field is the window handle, and a handle that fails
        /// to parse becomes 0.
        /// </summary>
        public async void CreateEventListener()
        {
            await Task.Factory.StartNew(async () =>
            {
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                {
                    RefreshAppList();
                }), DispatcherPriority.ApplicationIdle);
            });

            await System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
            {
                var delimiter = ':';
                shellHookForm = new ShellHookForm();
                shellHookForm.WindowCreatedEvent += (object sender, string data) =>
                {
                    // Windows already in Apps are ignored. New ones are added at the top only if
                    // IsOpenedApplication accepts them, and then the toolbar list is refreshed.
                    int.TryParse(data.Split(delimiter)[0], out int hwndInt);
                    var isExist = Apps.Any(app => app.AppIntPtr == hwndInt);
                    if (isExist) return;

                    IntPtr hwnd = (IntPtr)hwndInt;
                    try
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            string appName;
                            if (WinApi.IsOpenedApplication(hwnd, out appName))
                            {
                                byte[] icon = AppShareHelper.GetIcon(hwnd);
                                AppItemViewModel item = new AppItemViewModel
                                {
                                    AppIntPtr = (int)hwnd,
                                    AppName = appName
                                };
                                if (icon != null)
                                {
                                    item.AppIcon = BitmapImageFromBytes(icon);
                                }
                                Apps.Insert(0, item);
                                AppShareToolbar.RefreshApplicationList();
                            }
                        }), null);
                    }
                    catch
                    {
                        App.logger.Error("shellHookForm error in WindowCreatedEvent listener");
                    }
                };

                shellHookForm.WindowRudeAppActivated += (object sender, string data) =>
                {
                    int.TryParse(data.Split(delimiter)[0], out int hwndInt);
                    var isExistInApps = Apps.Any(app => app.AppIntPtr == hwndInt);
                    // An already listed window is moved to the top. An unknown one is added at the
                    // top if IsOpenedApplicationForShellHook accepts it, without refreshing the
                    // toolbar list.
                    if (isExistInApps)
                    {
                        var targetApp = Apps.Where(app => app.AppIntPtr == hwndInt).FirstOrDefault();
                        if (targetApp == null) return;
                        Apps.Remove(targetApp);
                        Apps.Insert(0, targetApp);
                        return;
                    }

                    IntPtr hwnd = (IntPtr)hwndInt;
                    try
                    {
                        System.Windows.Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
                        {
                            string appName;
                            if (WinApi.IsOpenedApplicationForShellHook(hwnd, out appName))
                            {
                                byte[] icon = AppShareHelper.GetIcon(hwnd);
                                AppItemViewModel item = new AppItemViewModel
                                {
                                    AppIntPtr = (int)hwnd,
                                    AppName = appName
                                };
                                if (icon != null)
                                {
                                    item.AppIcon = BitmapImageFromBytes(icon);
                                }

                                Apps.Insert(0, item);
                            }
                        }), null);
                    }
                    catch
                    {
                        App.logger.Error("shellHookForm error in WindowRudeAppActivated listener");
                    }
                };

                shellHookForm.WindowClosedEvent += (object sender, string data) =>
                {
                    int.TryParse(data.Split(delimiter)[0], out int hwndInt);
                    IntPtr hwnd = (IntPtr)hwndInt;
                    // Removes the closed window's entry; unknown handles are ignored.
                    var application = Apps.Where(app => app.AppIntPtr == (int)hwnd).FirstOrDefault();
                    if (application != null)
                    {
                        Apps.Remove(application);
                    }
                };

                shellHookForm.WindowTitleChanged += (object sender, string data) =>
                {
                    int.TryParse(data.Split(delimiter)[0], out int hwndInt);
                    var existApp = Apps.Any(app => app.AppIntPtr == hwndInt);
                    if (existApp)
                    {
                        var targetApp = Apps.Where(app => app.AppIntPtr == hwndInt).FirstOrDefault();
                        if (targetApp == null) return;
                        // The second colon-separated field is the new title, and the name is only
                        // written when it differs.
                        string title = data.Split(delimiter)[1];
                        if (!targetApp.AppName.Equals(title))
                        {
                            targetApp.AppName = title;
                        }
                    }
                };

            }), null);
        }

        /// <summary>
        /// Disposes the shell hook form so its window events stop updating Apps; the field keeps
        /// its reference.
        /// </summary>
        public void RemoveListener()
        {
            if (this.shellHookForm != null)
                this.shellHookForm.Dispose();
        }

        #region Monitor Application Windows Position

        /// <summary>
        /// Invoked by the native location-change hook. Only the shared window's own movement
        /// (SWEH_CHILDID_SELF) refreshes the border; child-object events and other windows of the
        /// hooked thread are ignored. Exceptions are logged so none escape into the native caller.
        /// </summary>
        protected void WinEventCallback(IntPtr hWinEventHook,
            MelviNor.Client.UIFramework.Utilities.WinApi.SWEH_Events eventType, IntPtr hWnd,
            MelviNor.Client.UIFramework.Utilities.WinApi.SWEH_ObjectId idObject, long idChild, uint dwEventThread, uint dwmsEventTime)
        {
            try
            {
                if (hWnd == appHandle.ApplicationHandle)
                {
                    if (eventType == MelviNor.Client.UIFramework.Utilities.WinApi.SWEH_Events.EVENT_OBJECT_LOCATIONCHANGE && (long)idObject == MelviNor.Client.UIFramework.Utilities.WinApi.SWEH_CHILDID_SELF)
                    {
                        GetAndUpdateAppBorderPosition();
                    }
                }
            }
            catch (Exception e)
            {
                App.logger.Error("Failed to update Application Border position");
                App.logger.Error(e.Message);
                App.logger.Error(e.StackTrace);
            }
        }


        /// <summary> ShowScreenShareBorderWindow</summary>
        private void ShowAppBorderWindow()
        {
            // The border is first positioned with values divided by the DPI ratio, then shown. A
            // queued action moves it again using the undivided rectangle that
            // GetAndUpdateAppBorderPosition returns. Finally the shared window is brought to the
            // foreground.
            if (appBorderWindow == null) appBorderWindow = new ApplicationBorderWindow(); 
            var appRECT = GetAndUpdateAppBorderPosition();
            
            appBorderWindow.Show();

            App.logger.InfoFormat("Application Border Position after displayed: top: {0}, left: {1}, width: {2}, height: {3}", appBorderWindow.Top, appBorderWindow.Left, appBorderWindow.Width, appBorderWindow.Height);
            App.logger.InfoFormat("Shared Application Position: top: {0}, left: {1}, width: {2}, height: {3}", appRECT.top, appRECT.left, appRECT.Width, appRECT.Height);
            System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                appBorderWindow.MoveThisWindow(new Drawing.Rectangle(appRECT.left, appRECT.top, appRECT.Width, appRECT.Height)); 
                App.logger.InfoFormat("Application Border Position After Move: Left: {0} Top: {1}, Width: {2}, Height: {3}", appBorderWindow.Left, appBorderWindow.Top, appBorderWindow.Width, appBorderWindow.Height);
            }), null);

            WinApi.CallForegroundWindow(appHandle.ApplicationHandle);
        }
        

        /// <summary>
        /// Returns an empty RECT when no border window exists. Otherwise it reads the window
        /// rectangle, divides it by the monitor's DPI ratio for the border window and widens it by
        /// border on every side. The returned RECT is the undivided rectangle, widened the same
        /// way.
        /// </summary>
        private RECT GetAndUpdateAppBorderPosition()
        {   

            if (appBorderWindow == null) return new RECT(); 
            RECT appRECT = new RECT();
            WinApi.GetWindowRectDWM(appHandle.ApplicationHandle, out appRECT);
            App.logger.InfoFormat("Application RECT: {0}", appRECT);
            var DpiXRatio  = MelviNor.Client.Utilities.GraphicsWrapper.DpiXRatio;
            // TryGetValue writes 0 when the monitor lookup has no DpiX entry, and the check below
            // replaces that 0 with the system ratio.
            PerMonitorDPI.DpiPerMonitorRatio(WinApi.GetMonitorIntPtr(appHandle.ApplicationHandle))
                .TryGetValue(DPIKey.DpiX, out DpiXRatio);

            // TAG: DPI
            if (DpiXRatio == 0.0f)
            {
                DpiXRatio  = MelviNor.Client.Utilities.GraphicsWrapper.DpiXRatio;
            }

            // Example with ratio 1.25 and a window at 300, 200 sized 800 x 600: the border window
            // gets Left 237, Top 157, Width 646 and Height 486. The returned RECT starts at 297,
            // 197 and is 806 x 606.
            var border = 3;
            var offset = border*2;
            appBorderWindow.Left = (appRECT.left / DpiXRatio) - border;
            appBorderWindow.Top = (appRECT.top / DpiXRatio) -  border;
            appBorderWindow.Width = (appRECT.Width / DpiXRatio) + offset;
            appBorderWindow.Height = (appRECT.Height / DpiXRatio) + offset;
            App.logger.InfoFormat("Application Border Position: top: {0}, left: {1}, DpiXperMonitor: {2}, width: {3}, height: {4}", appBorderWindow.Top, appBorderWindow.Left, DpiXRatio, appBorderWindow.Width, appBorderWindow.Height);
            appRECT.left -= border;
            appRECT.top -= border;
            appRECT.right +=  border;
            appRECT.bottom +=  border;
            App.logger.InfoFormat("Application updated RECT: {0}", appRECT);        

            return appRECT;
        }

        /// <summary> CloseScreenShareBorderWindow</summary>
        private void CloseAppBorderWindow()
        {
            if (appBorderWindow == null)
            {
                return;
            }

            DebugLogger("AppShareStartVM, CloseAppBorderWindow");
            appBorderWindow.Close();
            appBorderWindow = null;
        }
        
        /// <summary>
        /// Called on every share toggle. The GCHandle is freed only while allocated, so a second
        /// Free is skipped; then the hook is removed through WinEventUnhook.
        /// </summary>
        private void UnhookEventListenerForApplication()
        {
            DebugLogger("AppShareStartVM, UnhookEventListenerForApplication");
            // Needed as complement of GCHandle.Alloc for WinEventDelegate
            if (GCSafetyHandle.IsAllocated) GCSafetyHandle.Free();
            WinApi.WinEventUnhook(hWinEventHook);
        }
        #endregion
    }
}
