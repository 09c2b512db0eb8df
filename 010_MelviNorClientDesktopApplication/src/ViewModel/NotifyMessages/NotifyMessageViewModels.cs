/*
 * Notification popup view models, each built on NotifyMessageViewModel with its message text and
 * most setting AutoClose and exposing commands that raise an event for the owner to handle and
 * then call Close. The export notification is the stateful one. It keeps a local DownloadEntries
 * list, mirrored one-to-one into ExportEntryVMs for display. It subscribes to each entry's
 * completion notification as the entry is added, and closes its ExportNotificationWindow once
 * every listed entry is done. The window's Closed handler clears the list and resets the window
 * reference, so the next ShowExportNotification call builds a fresh window.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;

namespace MelviNor.Client.Desktop.Application.ViewModel.NotifyMessages
{
    using Utilities = MelviNor.Client.Utilities;
    /// <summary>
    /// Popup for an incoming chat message; opening it hands the chat ID and the clicked control's
    /// screen rectangle to the owner and dismisses the popup.
    /// </summary>
    class ChatMessageReceiveNotifyMessageViewModel : NotifyMessageViewModel
    {

        public Model.Data.ParticipantBase Participant { get; private set; }
        public event EventHandler<object[]> OpenMessageEvent;

        public ChatMessageReceiveNotifyMessageViewModel(Model.Data.ParticipantBase participant, string message, Guid chatID, bool autoClose = true)
            : base(message)
        {
            AutoClose = autoClose;
            Participant = participant;
            ChatID = chatID;
        }

        public Guid ChatID { get; private set; }

        UIFramework.RelayCommand openMessageCommand;
        public System.Windows.Input.ICommand OpenMessageCommand
        {
            get
            {
                // The command is created on first access and reused after that. The parameter p is
                // the control the user clicked; its rect is read before Close so the owner can
                // place the chat view there. Handlers receive an object[] and must cast by
                // position: index 0 is the Guid chat ID, index 1 is the Rect.
                return openMessageCommand ?? (openMessageCommand = new UIFramework.RelayCommand(
                    (p) =>
                    {
                        Rect position = UIFramework.Helper.ViewHelper.GetControlRect(p);
                        Utilities.EventHandlerHelper.RaiseEvent(this.OpenMessageEvent, this, new object[] { ChatID, position });
                        Close();
                        return;
                    }));
            }
        }

    }

    /// <summary>
    /// Export progress popup. Entries reach DownloadEntries through ShowExportNotification,
    /// AddItemForNotification or GetCurrentlyDownloadingItems, and the window closes itself once
    /// all of them report IsDone.
    /// </summary>
    class ExportNotifyMessageViewModel : NotifyMessageViewModel
    {
        /// <summary>
        /// Shared download list; deleting an entry in the popup removes it here as well as from the
        /// local DownloadEntries.
        /// </summary>
        private readonly Model.Repository.Repository repository;

        /// <summary>
        /// Null while no export window is open; set in ShowExportNotification and reset to null by
        /// the window's Closed handler and by OnDispose.
        /// </summary>
        private View.Controls.ExportNotificationWindow ExportNotificationWindow;

        public ExportNotifyMessageViewModel(Model.Repository.Repository _repository) : base(Resources.Strings.Content_Export)
        {
            repository = _repository;
            this.IsClosable = true;
            this.AutoClose = false;
            // Field initializers run before this constructor body, so downloadEntries already
            // exists when it is wrapped here. The converter builds one ExportEntryViewModel per
            // DownloadEntry. The last lambda pairs a target with its source by comparing
            // DownloadEntry references.
            this.ExportEntryVMs = new Utilities.ConvertedObservableCollection<Model.Data.DownloadEntry, ExportEntryViewModel>(DownloadEntries,
                (Model.Data.DownloadEntry downloadEntry) => 
                {
                    ExportEntryViewModel evm = new ExportEntryViewModel(downloadEntry);
                    evm.Deleted += (t, a) => 
                    {
                        // Removing the entry from the local list raises a Remove change, which
                        // detaches the completion handler through RemoveItems.
                        repository.DownloadEntries.Remove(downloadEntry);
                        downloadEntries.Remove(downloadEntry);
                    };
                    return evm;
                },
                (Model.Data.DownloadEntry source, ExportEntryViewModel target) => { return target.DownloadEntry == source; });
            // From here on, every Add, Replace or Remove on the local list attaches or detaches
            // completion handlers; Reset, raised by Clear, changes no subscriptions.
            downloadEntries.CollectionChanged += DownloadEntries_CollectionChanged;
        }

        private bool isClosable;
        private ObservableCollection<Model.Data.DownloadEntry> downloadEntries = new ObservableCollection<Model.Data.DownloadEntry>();
        public event EventHandler OpenExportListNotificationEvent;

        public bool IsClosable
        {
            get { return isClosable; }
            set
            {
                SetProperty(ref this.isClosable, value);
            }
        }

        public ObservableCollection<Model.Data.DownloadEntry> DownloadEntries
        {
            get { return downloadEntries; }
        }

        private Utilities.ConvertedObservableCollection<Model.Data.DownloadEntry, ExportEntryViewModel> exportEntryVMs;
        public Utilities.ConvertedObservableCollection<Model.Data.DownloadEntry, ExportEntryViewModel> ExportEntryVMs
        {
            get { return exportEntryVMs; }
            set { SetProperty(ref this.exportEntryVMs, value); }
        }


        /// <summary>
        /// Default upper bound on the popup height, exposed for binding.
        /// </summary>
        private double maxHeight = 470;
        public double MaxHeight
        {
            get { return maxHeight; }
            set { SetProperty(ref this.maxHeight, value); }
        }

        private UIFramework.RelayCommand openExportListCommand;
        public System.Windows.Input.ICommand OpenExportListCommand 
        {
            get {
                if (this.openExportListCommand == null)
                {
                    this.openExportListCommand = new UIFramework.RelayCommand(
                        p =>
                        {
                            if(OpenExportListNotificationEvent != null)
                            {
                                Utilities.EventHandlerHelper.RaiseEvent(this.OpenExportListNotificationEvent, this);
                            }
                        });
                }
                return this.openExportListCommand;
            }
        }

        /// <summary>
        /// Keeps one completion subscription per listed entry; Move and Reset are ignored.
        /// </summary>
        private void DownloadEntries_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case System.Collections.Specialized.NotifyCollectionChangedAction.Add:
                    AddItems(e.NewItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Replace:
                    AddItems(e.NewItems);
                    RemoveItems(e.OldItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Remove:
                    RemoveItems(e.OldItems);
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Move:
                    break;
                case System.Collections.Specialized.NotifyCollectionChangedAction.Reset:
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// The handler is removed before it is added, so an entry that is added twice, or added
        /// again after a replace, still gets one subscription and triggers the completion check
        /// only once per notification.
        /// </summary>
        private void AddItems(System.Collections.IList items)
        {
            foreach (object item in items)
            {
                ((Model.Data.DownloadEntry)item).DownloadCompletedNotification -= ExportNotifyMessageViewModel_DownloadCompletedNotification;
                ((Model.Data.DownloadEntry)item).DownloadCompletedNotification += ExportNotifyMessageViewModel_DownloadCompletedNotification;
            }
        }

        private void RemoveItems(System.Collections.IList items)
        {
            foreach (object item in items)
            {
                ((Model.Data.DownloadEntry)item).DownloadCompletedNotification -= ExportNotifyMessageViewModel_DownloadCompletedNotification;
            }
        }

        /// <summary>
        /// The check is queued on the application Dispatcher, so the list and the window are read
        /// on the UI thread. All returns true on an empty list. Example: with entries A done, B
        /// done and C running, nothing happens; when C completes, all three are done and the window
        /// is asked to close. Exceptions are logged rather than rethrown.
        /// </summary>
        private void ExportNotifyMessageViewModel_DownloadCompletedNotification(object sender, EventArgs e)
        {
            App.Current.Dispatcher.BeginInvoke((Action)(() => {
                try
                {
                    if (downloadEntries.All((d) => { return d.IsDone; }))
                    {
                        if (ExportNotificationWindow == null) return;
                        ExportNotificationWindow.CloseAfterAllDownloads();
                    }
                }
                catch (Exception ex)
                {
                    App.logger.ErrorFormat("Failed to update Taskbar progress bar: {0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
                }
            }), new object[] { });
        }

        /// <summary>
        /// Queues window creation on the Dispatcher and does nothing more if the current window is
        /// still registered with the app's notification host. The Completed handler runs after the
        /// queued lambda has finished, including the early-return case, so the completed entry is
        /// always added to an existing or a new window. It then pulls in the repository's
        /// unfinished downloads. The catch covers only the scheduling call; the lambda and the
        /// Completed handler run later, outside it.
        /// </summary>
        public void ShowExportNotification(Model.Data.DownloadEntry completedDownloadEntry = null)
        {
            try {
                App.Current.Dispatcher.BeginInvoke((Action)(() =>
                {
                    if ((App.Current as App).notificationWindow.IsNotificationExist(ExportNotificationWindow))
                        return;

                    ExportNotificationWindow = new View.Controls.ExportNotificationWindow(this);
                    // Remove-then-add keeps exactly one Closed subscription on the new window.
                    ExportNotificationWindow.Closed -= ExportNotificationWindow_Closed;
                    ExportNotificationWindow.Closed += ExportNotificationWindow_Closed;

                    (App.Current as App).notificationWindow.AddNotification(ExportNotificationWindow);
                }), new object[] { }).Completed += (s, e) => {
                    
                    if (completedDownloadEntry != null)
                    {
                        this.DownloadEntries.Add(completedDownloadEntry);
                        this.GetCurrentlyDownloadingItems();
                    }
                };
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to Show Export Notification:{0} \r\n\t\t\t {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// Clearing the list first empties the popup. Resetting the reference lets the next
        /// ShowExportNotification create a new window instead of reusing a closed one.
        /// </summary>
        private void ExportNotificationWindow_Closed(object sender, RoutedEventArgs e)
        {
            DownloadEntries.Clear();
            Close();
            ExportNotificationWindow = null;
        }


        /// <summary>
        /// Contains uses the entry's equality, so an entry already listed is not added or shown
        /// again.
        /// </summary>
        internal void ShowComplededNotification(Model.Data.DownloadEntry downloadEntry)
        {
            if (DownloadEntries.Contains(downloadEntry)) // Don't show the same completed entry multiple times
                return;
            ShowExportNotification(downloadEntry);
        }

        /// <summary>
        /// Keeps an open window from closing on its own once a tracked download is added; with no
        /// window, the entry is only listed.
        /// </summary>
        internal void AddItemForNotification(Model.Data.DownloadEntry downloadEntry)
        {
            this.DownloadEntries.Add(downloadEntry);
            if (ExportNotificationWindow != null)
            {
                this.ExportNotificationWindow.CancelAutoClose();
            }
        }

        /// <summary>
        /// Example: with repository entries A done, B running and C running, B and C are appended
        /// and auto-close is cancelled. There is no Contains check here, so entries already listed
        /// are appended again; AddItems still keeps one handler each. The Where query is lazy and
        /// runs twice, once for the loop and once for Count.
        /// </summary>
        internal void GetCurrentlyDownloadingItems()
        {
            try
            {
                IEnumerable<Model.Data.DownloadEntry> currentExports = this.repository.DownloadEntries.Where((items) => { return !items.IsDone; });
                foreach(Model.Data.DownloadEntry item in currentExports)
                {
                    this.DownloadEntries.Add(item);
                }
                if(ExportNotificationWindow != null && currentExports.Count() > 0)
                {
                    this.ExportNotificationWindow.CancelAutoClose();
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to get currently ongoing download in ExportNotificationViewModel: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
        }

        /// <summary>
        /// The CollectionChanged handler is detached first, so Clear raises no handler work. The
        /// Closed handler is detached before Close, so closing the window does not run
        /// ExportNotificationWindow_Closed and call Close on this disposing view model.
        /// base.OnDispose is outside the try, so it runs even when cleanup throws.
        /// </summary>
        protected override void OnDispose()
        {
            try
            {
                downloadEntries.CollectionChanged -= DownloadEntries_CollectionChanged;
                downloadEntries.Clear();
                App.logger.InfoFormat("ExportNotificationVM: {0} OnDispose", this.GetHashCode());
                if (ExportNotificationWindow != null)
                {
                    ExportNotificationWindow.Closed -= ExportNotificationWindow_Closed;
                    ExportNotificationWindow.CancelAutoClose();
                    ExportNotificationWindow.Close();
                    ExportNotificationWindow = null;
                }
            }
            catch (Exception ex)
            {
                App.logger.ErrorFormat("Failed to Dispose Objects in ExportNotificationViewModel: {0} \r\n {1}", ex.Message, ex.StackTrace);
            }
            base.OnDispose();
        }
    }


    /// <summary>
    /// Link or unlink confirmation popup that stays open until the user picks link, unlink or
    /// cancel; each choice raises its own event and closes.
    /// </summary>
    class LinkSettingNotifyMessageViewModel : NotifyMessageViewModel
    {

        private bool linkExist;
        private Visibility unlinkButtonVisibility = Visibility.Collapsed;

        public event EventHandler UnlinkInvokeEvent;
        public event EventHandler LinkInvokeEvent;
        public event EventHandler CancelInvokeEvent;

        public string Icon { get; private set; }

        /// <summary>
        /// Only UnlinkButtonVisibility raises a change notification; LinkExist itself notifies
        /// nothing. true shows the unlink button and false collapses it, and setting the same value
        /// does nothing.
        /// </summary>
        public bool LinkExist
        {
            get
            {
                return linkExist;
            }
            set
            {
                if (this.linkExist != value)
                {
                    this.linkExist = value;
                    if (this.linkExist)
                    {
                        this.UnlinkButtonVisibility = Visibility.Visible;
                    }
                    else
                    {
                        this.UnlinkButtonVisibility = Visibility.Collapsed;
                    }
                }
            }
        }

        /// <summary>
        /// The backing fields start as false and Collapsed, so passing false changes nothing and
        /// passing true makes the unlink button visible.
        /// </summary>
        public LinkSettingNotifyMessageViewModel(string message, bool linkExist, string icon) : base (message)
        {
            this.AutoClose = false;
            this.LinkExist = linkExist;
            this.Icon = icon;
        }

        public Visibility UnlinkButtonVisibility
        {
            get
            {
                return this.unlinkButtonVisibility;
            }
            set
            {
                if (this.unlinkButtonVisibility != value)
                {
                    this.unlinkButtonVisibility = value;
                    OnPropertyChanged("UnlinkButtonVisibility");
                }
            }
        }
        
        private System.Windows.Input.ICommand unlinkCommand;
        public System.Windows.Input.ICommand UnlinkCommand
        {
            get
            {

                return this.unlinkCommand ?? (this.unlinkCommand = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.UnlinkInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand linkCommand;
        public System.Windows.Input.ICommand LinkCommand
        {
            get
            {

                return this.linkCommand ?? (this.linkCommand = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.LinkInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand cancelCommand;
        public System.Windows.Input.ICommand CancelCommand
        {
            get
            {

                return this.cancelCommand ?? (this.cancelCommand = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.CancelInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }
    }

    /// <summary>
    /// Popup for denied device access with a fixed height; Open raises its event but, unlike most
    /// commands here, leaves the popup open.
    /// </summary>
    class DeviceAccessDenyNotifyMessageViewModel : NotifyMessageViewModel {

        public event EventHandler OpenInvokeEvent;
        public DeviceAccessDenyNotifyMessageViewModel(string message)
            : base(message)
        {
            this.Height = 174.0;
        }

        private System.Windows.Input.ICommand open;
        public System.Windows.Input.ICommand Open
        {
            get
            {

                return this.open ?? (this.open = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.OpenInvokeEvent, this);
                        return;
                    }
                    ));
            }
        }
    }

    /// <summary>
    /// Yes/no popup that stays until answered; Yes passes the stored file Guid to its handlers, No
    /// closes without raising any event.
    /// </summary>
    class PhotoshootSuccessNotifyMessageViewModel : NotifyMessageViewModel
    {
        private Guid fileGuid;

        public PhotoshootSuccessNotifyMessageViewModel(string message, string background, Guid fileGuid)
            : base(message)
        {
            this.AutoClose = false;
            this.BackgroundColor = background;
            this.fileGuid = fileGuid;
        }

        public string BackgroundColor { get; private set; }

        public event EventHandler<Guid> YesInvokeEvent;

        private System.Windows.Input.ICommand yes;
        public System.Windows.Input.ICommand Yes
        {
            get
            {

                return this.yes ?? (this.yes = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.YesInvokeEvent, this, fileGuid);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand no;
        public System.Windows.Input.ICommand No
        {
            get
            {

                return this.no ?? (this.no = new UIFramework.RelayCommand(
                    p =>
                    {
                        Close();
                        return;
                    }
                    ));
            }
        }
    }

    /// <summary>
    /// Yes/no confirmation that stays until answered; only Yes raises an event, and both answers
    /// close the popup.
    /// </summary>
    class MuteAllConfirmNotifyMessageViewModel : NotifyMessageViewModel
    {
        public MuteAllConfirmNotifyMessageViewModel(string message, string iconPath, string background)
            : base(message)
        {
            this.AutoClose = false;
            this.Icon = iconPath;
            this.BackgroundColor = background;
        }

        public string Icon { get; private set; }

        public string BackgroundColor { get; private set; }

        public event EventHandler YesInvokeEvent;

        private System.Windows.Input.ICommand yes;
        public System.Windows.Input.ICommand Yes
        {
            get
            {

                return this.yes ?? (this.yes = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.YesInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand no;
        public System.Windows.Input.ICommand No
        {
            get
            {

                return this.no ?? (this.no = new UIFramework.RelayCommand(
                    p =>
                    {
                        Close();
                        return;
                    }
                    ));
            }
        }
    }
    /// <summary>
    /// Yes/no prompt naming a device; only Yes raises an event, and both answers close the popup.
    /// </summary>
    class RecommendationDeviceNotifyMessageViewModel : NotifyMessageViewModel
    {
        public RecommendationDeviceNotifyMessageViewModel(string message, string iconPath, string background, string deviceName)
            : base(message)
        {
            this.AutoClose = false;
            this.Icon = iconPath;
            this.BackgroundColor = background;
            this.DeviceName = deviceName;
        }
        public string DeviceName;
        public string Icon { get; private set; }

        public string BackgroundColor { get; private set; }

        public event EventHandler YesInvokeEvent;

        private System.Windows.Input.ICommand yes;
        public System.Windows.Input.ICommand Yes
        {
            get
            {

                return this.yes ?? (this.yes = new UIFramework.RelayCommand(
                    p =>
                    {

                        Utilities.EventHandlerHelper.RaiseEvent(this.YesInvokeEvent, this);

                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand no;
        public System.Windows.Input.ICommand No
        {
            get
            {

                return this.no ?? (this.no = new UIFramework.RelayCommand(
                    p =>
                    {

                        Close();
                        return;
                    }
                    ));
            }
        }
    }

    class NotifyInfoMessageViewModel : NotifyMessageViewModel {
        public NotifyInfoMessageViewModel(string message) : base (message) { }
    }

    class NotifyAlertMessageViewModel : NotifyMessageViewModel
    {
        public NotifyAlertMessageViewModel(string message) : base (message) { }
    }

    /// <summary>
    /// Alert that closes on its own unless false is passed.
    /// </summary>
    class JoinErrorNotifyAlertViewModel : NotifyAlertMessageViewModel
    {
        public JoinErrorNotifyAlertViewModel(string message, bool autoClose = true) : base(message) {
            this.AutoClose = autoClose;
        }
    }

    /// <summary>
    /// Crash log prompt with send and don't-send choices and a checkbox that persists the
    /// automatic-send preference.
    /// </summary>
    class SendCrashLogNotificationViewModel : NotifyAlertMessageViewModel
    {
        public SendCrashLogNotificationViewModel(string message) : base (message)
        {
            this.Height = 100;
        }

        public event EventHandler SendInvokeEvent;
        public event EventHandler DontSendInvokeEvent;

        private bool _AutoSendCheckBox;
        public bool AutoSendCheckBox
        {
            get { return _AutoSendCheckBox; }
            set
            {
                // The setting is written and saved only when SetProperty reports a changed value,
                // so binding the same value again does not save.
                if (SetProperty(ref _AutoSendCheckBox, value))
                {
                    Properties.Settings.Default.AutomaticSendCrashLog = _AutoSendCheckBox;
                    App.SaveSettings();
                }
            }
        }

        private UIFramework.RelayCommand sendCommand;
        public System.Windows.Input.ICommand SendCommand
        {
            get
            {
                return this.sendCommand ??
                    (this.sendCommand = new UIFramework.RelayCommand(
                        p =>
                        {
                            Utilities.EventHandlerHelper.RaiseEvent(this.SendInvokeEvent, this);
                            Close();
                            return;
                        }
                        ));
            }
        }

        private System.Windows.Input.ICommand dontSendCommand;
        public System.Windows.Input.ICommand DontSendCommand
        {
            get
            {
                return this.dontSendCommand ??
                    (this.dontSendCommand = new UIFramework.RelayCommand(
                        p =>
                        {
                            Utilities.EventHandlerHelper.RaiseEvent(this.DontSendInvokeEvent, this);
                            Close();
                            return;
                        }
                        ));
            }
        }
    }
    /// <summary>
    /// System popup about a participant; ClientID is null unless the caller supplies one.
    /// </summary>
    class ParticipantBaseSystemNotifyMessageViewModel : NotifyMessageViewModel
    {
        public Model.Data.ParticipantBase Participant { get; private set; }

        public Guid? ClientID { get; private set; }

        public ParticipantBaseSystemNotifyMessageViewModel(Model.Data.ParticipantBase participant, string message, bool autoClose = true, Guid? clientID = null)
            : base(message)
        {
            AutoClose = autoClose;
            Participant = participant;
            ClientID = clientID;
        }
    }
    /// <summary>
    /// Device state popup that always closes on its own.
    /// </summary>
    class DeviceStateNotifyMessageViewModel : NotifyMessageViewModel
    {
        public string Icon { get; private set; }

        public string BackgroundColor { get; private set; }

        public DeviceStateNotifyMessageViewModel(string message, string iconPath, string background)
            : base(message)
        {
            this.AutoClose = true;
            this.Icon = iconPath;
            this.BackgroundColor = background;
        }
    }

    /// <summary>
    /// Carries a message and icon; it does not derive from EventArgs.
    /// </summary>
    public class SettingFailedNotificationEventArgs {
        public string message { get; set; }
        public string icon { get; set; }
    }
    /// <summary>
    /// Update popup with Ok, Update and Later choices, each raising its event and closing;
    /// CloseNotif closes without raising any event.
    /// </summary>
    class UpdateNotificationViewModel : NotifyMessageViewModel
    {
        private bool existUpdate;

        public UpdateNotificationViewModel(string message, bool existUpdate) : base(message)
        {
            this.ExistUpdate = existUpdate;
        }

        public event EventHandler OkInvokeEvent;
        public event EventHandler UpdateInvokeEvent;
        public event EventHandler LaterInvokeEvent;

        public bool ExistUpdate
        {
            get
            {
                return existUpdate;
            }
            // Raises a change notification on every set, even when the value is unchanged.
            set
            {
                existUpdate = value;
                this.OnPropertyChanged("ExistUpdate");
            }
        }

        private System.Windows.Input.ICommand ok;
        public System.Windows.Input.ICommand Ok
        {
            get
            {

                return this.ok ?? (this.ok = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.OkInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand update;
        public System.Windows.Input.ICommand Update
        {
            get
            {

                return this.update ?? (this.update = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.UpdateInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private System.Windows.Input.ICommand later;
        public System.Windows.Input.ICommand Later
        {
            get
            {

                return this.later ?? (this.later = new UIFramework.RelayCommand(
                    p =>
                    {
                        Utilities.EventHandlerHelper.RaiseEvent(this.LaterInvokeEvent, this);
                        Close();
                        return;
                    }
                    ));
            }
        }

        private UIFramework.RelayCommand closeNotif;
        public System.Windows.Input.ICommand CloseNotif
        {
            get
            {
                return this.closeNotif ?? (this.closeNotif = new UIFramework.RelayCommand(
                    (param)=> {
                        Close();
                        return;
                    }
                    ));
            }
        }
    }
    /// <summary>
    /// Auto-closing popup that shows which participant is speaking. The message is formatted from
    /// participant.User.DisplayName before the base constructor runs, so a null participant or User
    /// throws NullReferenceException here.
    /// </summary>
    class VoiceTalkingNotificationViewModel : ParticipantBaseSystemNotifyMessageViewModel
    {
        public VoiceTalkingNotificationViewModel(Model.Data.ParticipantBase participant) : base(
            participant,
            string.Format(global::MelviNor.Client.Desktop.Application.Resources.Strings.Notification_SpeakingMessage, participant.User.DisplayName),
            true)
        {
            
        }
    }
}
