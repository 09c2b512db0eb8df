using System;
using System.ComponentModel;
using System.Threading.Tasks;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Properties;
using MelviNor.Client.Desktop.Application.View.Controls;
using MelviNor.Client.Desktop.Application.ViewModel.Button;
using MelviNor.Client.Desktop.Application.ViewModels;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Helper;
using MelviNor.Client.UIFramework.View.Controls;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    /// <summary>
    /// The meeting's side menu: shown or hidden (it stays while pinned), the panel it opens
    /// (contents, participants, chat, survey, desktop sharing; one at a time), the chat badge of
    /// unread messages, and leaving the meeting, where a facilitator may also end it.
    /// </summary>
    internal class MenuViewModel : ModelBase
    {
        private readonly MeetingModel meetingModel;
        private readonly AppShareStartViewModel appShareStart;
        private readonly ParticipantListViewModel participantList;
        private readonly MeetingContentViewModel meetingContentViewModel;

        private MenuStateViewModel menuStateViewModel;
        private MenuType currentMenu = MenuType.None;
        private bool isContentChecked;
        private bool isParticipantChecked;
        private bool isSurveyChecked;
        private bool isDesktopShareChecked;
        private RelayCommand toggleMenuCommand;
        private RelayCommand pinMenuCommand;
        private RelayCommand leaveCommand;
        private RelayCommand chatBadgeCountCommand;
        private RelayCommand hideDesktopSharePanelCommand;

        public event EventHandler<bool> IsLeaveClicked;
        public event EventHandler<bool> IsLeavingMeeting;
        public event EventHandler<object[]> ChatBadgeCountClicked;

        public MenuViewModel(IRepository repository, MeetingModel meetingModel, InkModel inkModel, AppShareStartViewModel appShareStart,
            MeetingContentViewModel meetingContentViewModel, ToolbarButtonViewModel toolbarButtonViewModel, ParticipantListViewModel participantList)
        {
            this.meetingModel = meetingModel;
            this.appShareStart = appShareStart;
            this.ToolbarButtonViewModel = toolbarButtonViewModel;
            this.participantList = participantList;
            // The chat badge follows the chat panel's unread count. This handler is removed in
            // OnDispose.
            this.participantList.chatPanelViewModel.PropertyChanged += ChatPanelViewModel_PropertyChanged;

            // The menu starts shown; it hides by itself only when not pinned.
            MenuStateViewModel = new ShowMenuState(ChangeMenuState);

            // The contents panel (the page guide) starts open. It goes while the contents panel
            // window shows the same list, and comes back with the menu when asked for (the page
            // guide button, the window closed).
            IsContentChecked = true;
            this.meetingContentViewModel = meetingContentViewModel;
            meetingContentViewModel.ShowPageGuidePanelNotification += MeetingContentViewModel_ShowPageGuidePanelNotification;
            meetingContentViewModel.ContentPanelWindowNotification += MeetingContentViewModel_ContentPanelWindowNotification;
        }

        public ToolbarButtonViewModel ToolbarButtonViewModel { get; private set; }

        public MenuStateViewModel MenuStateViewModel
        {
            get { return menuStateViewModel; }
            private set { SetProperty(ref menuStateViewModel, value); }
        }

        public bool IsMenuPinned
        {
            get { return Settings.Default.InMeetingIsMenuPinned; }
            set
            {
                // An unchanged value neither saves the settings nor raises a change.
                if (Settings.Default.InMeetingIsMenuPinned == value)
                {
                    return;
                }

                Settings.Default.InMeetingIsMenuPinned = value;
                // The pin is saved in the user settings at once, so it survives into later
                // meetings.
                App.SaveSettings();
                OnPropertyChanged();
            }
        }

        public MenuType CurrentMenu
        {
            get { return currentMenu; }
            set { SetProperty(ref currentMenu, value); }
        }

        public bool IsContentChecked
        {
            get { return isContentChecked; }
            set
            {
                if (SetProperty(ref isContentChecked, value))
                {
                    // CurrentMenu follows only the contents panel here. Checking participants or
                    // survey unchecks contents and so leaves CurrentMenu at None.
                    CurrentMenu = value ? MenuType.Content : MenuType.None;
                    if (value)
                    {
                        // Checking one panel unchecks the others. Setting false does not cascade,
                        // so the mutual updates stop after one step.
                        IsParticipantChecked = false;
                        IsSurveyChecked = false;
                    }
                }
            }
        }

        public bool IsParticipantChecked
        {
            get { return isParticipantChecked; }
            set
            {
                if (SetProperty(ref isParticipantChecked, value) && value)
                {
                    IsContentChecked = false;
                    IsSurveyChecked = false;
                }
            }
        }

        public bool IsSurveyChecked
        {
            get { return isSurveyChecked; }
            set
            {
                if (SetProperty(ref isSurveyChecked, value) && value)
                {
                    IsContentChecked = false;
                    IsParticipantChecked = false;
                    // Unlike participants, the survey also closes the desktop share panel.
                    HideDesktopSharePanel();
                }
            }
        }

        /// <summary>
        /// Shows the panel where a desktop or an application is chosen for sharing.
        /// </summary>
        public bool IsDesktopShareChecked
        {
            get { return isDesktopShareChecked; }
            set
            {
                if (SetProperty(ref isDesktopShareChecked, value) && value)
                {
                    // Opening desktop sharing closes the chat and lists the applications afresh
                    // each time.
                    participantList.IsChatChecked = false;
                    appShareStart.RefreshAppList();
                }
            }
        }

        public int ChatBadgeCount
        {
            get { return participantList.chatPanelViewModel.TotalUnreadCount; }
        }

        public ICommand ToggleMenuCommand
        {
            get { return toggleMenuCommand ?? (toggleMenuCommand = new RelayCommand(p => ToggleMenuStatus())); }
        }

        public ICommand PinMenuCommand
        {
            get { return pinMenuCommand ?? (pinMenuCommand = new RelayCommand(p => IsMenuPinned = !IsMenuPinned)); }
        }

        /// <summary>
        /// Opens the chat with unread messages; the parameter is the badge, next to which the
        /// chat opens.
        /// </summary>
        public ICommand ChatBadgeCountCommand
        {
            get
            {
                return chatBadgeCountCommand ?? (chatBadgeCountCommand = new RelayCommand(p =>
                {
                    var chatPanel = participantList.chatPanelViewModel;
                    // The first tab with unread messages is chosen, otherwise the selected tab.
                    // With neither, nothing is raised.
                    var tab = System.Linq.Enumerable.FirstOrDefault(chatPanel.ChatTabsList, t => t.UnreadCount > 0) ?? chatPanel.ChatTabSelected;
                    if (tab == null)
                    {
                        return;
                    }

                    // The payload is the chat id, then the badge control's rect.
                    EventHandlerHelper.RaiseEvent(ChatBadgeCountClicked, this, new object[] { tab.Chat.ChatId, ViewHelper.GetControlRect(p) });
                }));
            }
        }

        public ICommand LeaveCommand
        {
            // The result of OnClosing is discarded here.
            get { return leaveCommand ?? (leaveCommand = new RelayCommand(async p => await OnClosing())); }
        }

        /// <summary>
        /// Closes the desktop share panel (its close button, and a click outside it).
        /// </summary>
        public ICommand HideDesktopSharePanelCommand
        {
            get { return hideDesktopSharePanelCommand ?? (hideDesktopSharePanelCommand = new RelayCommand(p => HideDesktopSharePanel())); }
        }

        public void ToggleMenuStatus()
        {
            if (MenuStateViewModel.IsShow)
            {
                MenuStateViewModel.Hide();
            }
            else
            {
                MenuStateViewModel.Show();
            }
        }

        public void HideDesktopSharePanel()
        {
            IsDesktopShareChecked = false;
        }

        public void HideChatPanel()
        {
            participantList.IsChatChecked = false;
        }

        /// <summary>
        /// Asks whether to leave (or, for a facilitator, to end) the meeting and does it. Returns
        /// false when the user stays, true once the meeting is left, and null when no meeting is
        /// running.
        /// </summary>
        public async Task<bool?> OnClosing()
        {
            // No dialog is shown when no meeting is running or it is already ending or being left.
            if (meetingModel.MeetingStatus == MeetingStatusType.None || meetingModel.MeetingStatus == MeetingStatusType.Ended ||
                meetingModel.MeetingStatus == MeetingStatusType.Leaving)
            {
                return null;
            }

            // CurrentMenu is Leave while the dialog is open and None after any answer.
            CurrentMenu = MenuType.Leave;
            EventHandlerHelper.RaiseEvent(IsLeaveClicked, this, true);
            var window = System.Windows.Application.Current.MainWindow as TOWindow;
            // With no Self the user counts as a non-facilitator and is offered only leaving.
            bool isFacilitator = meetingModel.Self != null && meetingModel.Self.IsFacilitator;
            var dialog = new LeaveDialog(window)
            {
                ShowEnd = isFacilitator,
                ShowEndAndDelete = isFacilitator,
                ShowEndAndObsoleteButton = isFacilitator
            };
            var result = await DialogManager.ShowMessageAsync(window, dialog);
            CurrentMenu = MenuType.None;
            if (result == LeaveDialogResult.Cancel)
            {
                // This pairs with the true raised before the dialog.
                EventHandlerHelper.RaiseEvent(IsLeaveClicked, this, false);
                return false;
            }

            // Listeners learn of the leave before the end or leave call is awaited.
            EventHandlerHelper.RaiseEvent(IsLeavingMeeting, this, true);
            switch (result)
            {
                case LeaveDialogResult.End:
                    await meetingModel.EndMeeting();
                    break;
                case LeaveDialogResult.EndAndDelete:
                    await meetingModel.EndMeeting(isDeleteData: true);
                    break;
                case LeaveDialogResult.EndAndObsolete:
                    await meetingModel.EndMeeting(isObsoleteData: true);
                    break;
                // Any answer other than cancel or an end variant leaves the meeting without ending
                // it.
                default:
                    await meetingModel.LeaveMeeting();
                    break;
            }

            return true;
        }

        private void ChangeMenuState(MenuStateViewModel state)
        {
            MenuStateViewModel = state;
        }

        private void ChatPanelViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The badge is refreshed only when the total unread count changes.
            if (e.PropertyName == nameof(ChatPanelViewModel.TotalUnreadCount))
            {
                OnPropertyChanged(nameof(ChatBadgeCount));
            }
        }

        private void MeetingContentViewModel_ShowPageGuidePanelNotification(object sender, EventArgs e)
        {
            // The page guide request shows the menu as well, even when it was hidden.
            MenuStateViewModel.Show();
            IsContentChecked = true;
        }

        private void MeetingContentViewModel_ContentPanelWindowNotification(object sender, EventArgs e)
        {
            // Only the window opening closes the panel; the window closing does nothing here.
            if (meetingContentViewModel.ContentPanelWindowIsOpened)
            {
                IsContentChecked = false;
            }
        }

        protected override void OnDispose()
        {
            // All handlers attached in the constructor are removed, so this menu is no longer
            // called after disposal.
            participantList.chatPanelViewModel.PropertyChanged -= ChatPanelViewModel_PropertyChanged;
            meetingContentViewModel.ShowPageGuidePanelNotification -= MeetingContentViewModel_ShowPageGuidePanelNotification;
            meetingContentViewModel.ContentPanelWindowNotification -= MeetingContentViewModel_ContentPanelWindowNotification;
            base.OnDispose();
        }
    }
}
