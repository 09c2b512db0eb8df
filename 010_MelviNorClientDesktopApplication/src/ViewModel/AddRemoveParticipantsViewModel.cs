/*
 * Runs a participant picker with several user sources: favorites, all users, my company, my
 * department and groups. The base class holds two participant sets: OriginalParticipants, the
 * meeting as loaded, and NewParticipants, the set being edited. Every source's selection and load
 * events go to shared handlers, which keep NewParticipants, AddedGuestList and each entry's
 * IsSelected/CanSelect state in step. LoadViewModel must run before each display; it resets both
 * sets and searches every source, and each search runs in Task.Run and feeds
 * SelectedViewModelUserCount. Guests come from an email typed in the search box (CheckGuest) or
 * from the guest panel (DoAddGuestAsParticipant), all capped by ConfigModel.GuestUserLimit.
 */
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.View;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.Desktop.Application.ViewModel.EventArg;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Utilities;
using MelviNor.Utilities.Linq;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Windows;
using System.Windows.Data;
using System.Windows.Threading;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class AddRemoveParticipantsViewModel : AbstractAddParticipantViewModel
    {
        #region Fields

        /// <summary>
        /// Cap used in two places: the select-all option is shown only when a user list has 1 to
        /// 800 results, and LoadRemainingUsersForSelectAll stops paging once 800 entries are
        /// loaded.
        /// </summary>
        private const int SelectableMaxUsers = 800;

        /// <summary>
        /// Shared by both progress dialogs, the select-all paging one and the add-guest one;
        /// animations are off so each dialog appears and closes at once.
        /// </summary>
        private static MetroDialogSettings progressDialogSettings = new MetroDialogSettings()
        {
            AnimateHide = false,
            AnimateShow = false
        };

        /// <summary>
        /// Optional callback passed to LoadViewModel; GetGuestCount adds its return value to the
        /// number of guest participants, so it counts toward GuestUserLimit.
        /// </summary>
        private Func<int> GetSelfBookingParticipantGuestCapacity;
        /// <summary>
        /// The source list now shown; select all, deselect, load more, HasSelected and the
        /// connection limit check act on this list only.
        /// </summary>
        private UserListSubViewModel selectedViewModel;
        /// <summary>
        /// Result count of the shown list; its setter decides whether the select-all option
        /// appears.
        /// </summary>
        private int selectedViewModelUserCount;
        /// <summary>
        /// Entry for a searched email that matches no user, built by CheckGuest; before each
        /// replacement the old entry's SelectionChanged handler is removed, as LoadFinished,
        /// RefreshResults and SearchUsers do.
        /// </summary>
        private UserSelectionViewModel addGuestViewModel;
        /// <summary>
        /// Disables the SelectAll command while paging or searching; written only through the
        /// dispatcher in the IsExecuting setter.
        /// </summary>
        private bool isExecuting;
        private string guestPanelEmailText;
        private string guestPanelNameText;
        private System.Windows.Visibility listVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility addGuestPanelVisibility = System.Windows.Visibility.Collapsed;
        private System.Windows.Visibility addedGuestListVisibility = System.Windows.Visibility.Collapsed;

        private ICommand selectAll;
        private ICommand deselect;
        private ICommand done;
        private ICommand selectedItemsChanged;
        private ICommand loadMoreUsers;
        private ICommand iconClickAddToFavorite;
        private ICommand addGuestPanelCommand;
        private ICommand doneAddGuestPanelCommand;
        private ICommand cancelAddGuestPanelCommand;
        private ICommand removeAddedGuestCommand;

        #endregion Fields

        #region Control View Model

        public FavoritesViewModel FaveViewModel { get; private set; }

        public UserListViewModel AllUserListViewModel { get; private set; }

        public UserListViewModel MyDepartmentListViewModel { get; private set; }

        public UserListViewModel MyCompanyListViewModel { get; private set; }

        public GroupListViewModel GroupListViewModel { get; private set; }

        public SearchUserControlViewModel SearchControlViewModel { get; private set; }

        public ObservableCollection<UserSelectionViewModel> AddedGuestList { get; private set; }

        #endregion Control View Model

        #region Initialization

        /// <summary>
        /// Builds every source and subscribes all of them to the same handlers, so a user picked in
        /// any list ends up in the one NewParticipants set.
        /// </summary>
        public AddRemoveParticipantsViewModel(IRepository repo) : base(repo)
        {
            Title = Strings.WindowTitle_AddParticipants;

            FaveViewModel = new FavoritesViewModel(repo);
            // The three user lists differ only in their filters: none for all users, CompanyId for
            // my company, and CompanyId plus DepartmentId for my department. Their titles are
            // later matched in SearchUsers.
            AllUserListViewModel = new UserListViewModel(repo, 20, Strings.PeopleView_Menu_All, null, null);
            MyCompanyListViewModel = new UserListViewModel(repo, 20, Strings.PeopleView_Menu_MyCompany, repo.ProfileModel.UserProfile.CompanyId, null);
            MyDepartmentListViewModel = new UserListViewModel(repo, 20, Strings.PeopleView_Menu_MyDepartment, repo.ProfileModel.UserProfile.CompanyId, repo.ProfileModel.UserProfile.DepartmentId);
            GroupListViewModel = new GroupListViewModel(repo, false, false);
            repository = repo;
            SearchControlViewModel = new SearchUserControlViewModel(false, new DateTime?(new DateTime(2000, 1, 1)), new DateTime?(DateTime.Today.AddYears(10)), new int?(3))
            {
                InputMemo = Strings.PeopleView_SearchUsers
            };
            // Typed searches call SearchUsers with searchAllList false, so only the list on screen
            // is searched again.
            SearchControlViewModel.SearchExecuted += SearchControlViewModel_SearchExecuted;

            FaveViewModel.SelectionChanged += SelectionChanged;
            FaveViewModel.LoadFinished += LoadFinished;
            FaveViewModel.UserSelectionChanged += UserSelectionChanged;
            AllUserListViewModel.SelectionChanged += SelectionChanged;
            AllUserListViewModel.LoadFinished += LoadFinished;
            AllUserListViewModel.UserSelectionChanged += UserSelectionChanged;
            MyCompanyListViewModel.SelectionChanged += SelectionChanged;
            MyCompanyListViewModel.LoadFinished += LoadFinished;
            MyCompanyListViewModel.UserSelectionChanged += UserSelectionChanged;
            MyDepartmentListViewModel.SelectionChanged += SelectionChanged;
            MyDepartmentListViewModel.LoadFinished += LoadFinished;
            MyDepartmentListViewModel.UserSelectionChanged += UserSelectionChanged;
            GroupListViewModel.GroupSelectionChanged += GroupSelectionChanged;
            GroupListViewModel.GroupLoadFinished += GroupLoadFinished;
            GroupListViewModel.ExpandChanged += GroupListExpanded;
            GroupListViewModel.UserSelectionChanged += GroupListViewModel_UserSelectionChanged;

            // The guest collection is created on the dispatcher thread and registered for WPF
            // collection synchronization with its own lock object, so bound views accept changes
            // made away from the UI thread.
            this.GetDispatcher().Invoke(() =>
            {
                AddedGuestList = new ObservableCollection<UserSelectionViewModel>();
                BindingOperations.EnableCollectionSynchronization(AddedGuestList, new object());
            }, DispatcherPriority.DataBind);

            AllUserListViewModel.IsSelected = true;
        }
        /// <summary>
        /// Must run each time the dialog opens. It clears both participant sets and the guest list
        /// from the previous session, then seeds both sets with the organizer and the given
        /// participants. strictMeetingParticipantsCheck and maximumConcurrentConnection (-1 means
        /// no limit) control CheckMaximumConcurrentConnectionAfterSelect.
        /// allowUnSelectOnOriginalParticipants decides whether existing participants may be
        /// unchecked or removed. A null participants list leaves only the organizer.
        /// </summary>
        public void LoadViewModel(Participant organizer, IEnumerable<ParticipantBase> participants,
            bool strictMeetingParticipantsCheck, int maximumConcurrentConnection, bool allowUnSelectOnOriginalParticipants,
            Func<int> getSelfBookingParticipantGuestCapacity = null)
        {
            this.organizer = organizer;
            OriginalParticipants.Clear();
            NewParticipants.Clear();
            AddedGuestList.Clear();
            GetSelfBookingParticipantGuestCapacity = getSelfBookingParticipantGuestCapacity;

            this.strictMeetingParticipantsCheck = strictMeetingParticipantsCheck;
            this.maximumConcurrentConnection = maximumConcurrentConnection;
            this.allowUnSelectOnOriginalParticipants = allowUnSelectOnOriginalParticipants;
            // The organizer is added to both sets, so it counts as an existing participant. Only
            // the loop below checks user type, so the organizer never enters AddedGuestList.
            OriginalParticipants.Add(organizer);
            NewParticipants.Add(organizer);
            if (participants != null)
            {
                foreach (var p in participants)
                {
                    OriginalParticipants.Add(p);
                    NewParticipants.Add(p);

                    // Existing guests are copied into AddedGuestList. Their CanSelect matches
                    // allowUnSelectOnOriginalParticipants, so they can be removed only when that
                    // flag is set. AddGuestInList skips duplicates and stops at MaxGuestCount.
                    if (p.User.UserType == UserType.Guest)
                    {
                        var guestItem = new UserSelectionViewModel(p.User);
                        guestItem.CanSelect = allowUnSelectOnOriginalParticipants;
                        AddGuestInList(guestItem);
                    }
                }
            }

            GroupListViewModel.IsExpanded = false;
            AllUserListViewModel.IsSelected = true;
            IsVisible = true;
            // Search an empty criteria so that have the focus
            SearchControlViewModel.SetSearchCriteriaWithoutTriggeringSearch(string.Empty);
            // searchAllList true refreshes all five sources with an empty term, so each list is
            // filled for the new session and not just the one on screen.
            SearchUsers("", true);
        }

        #endregion Initialization

        #region Commands

        /// <summary>
        /// First pages in the rest of the shown list's results, up to SelectableMaxUsers, so select
        /// all covers more than the loaded page; then selects. CanExecute is false while
        /// IsExecuting is set.
        /// </summary>
        public ICommand SelectAll => selectAll ?? (selectAll = new RelayCommand(async p =>
        {
            await LoadRemainingUsersForSelectAll();
            SelectAllCurrentCollection();
        }, p => !IsExecuting));

        public ICommand Deselect => deselect ?? (deselect = new RelayCommand(p => DeSelectCurrentCollection()));

        /// <summary>
        /// Turns the guest edit controls back on for guests in every group; GroupLoadFinished
        /// turned them off on the same user objects.
        /// </summary>
        public ICommand Done => done ?? (done = new RelayCommand(p =>
        {
            ShowHideGuestEditControls(true);
            IsVisible = false;
            Close();

            // For the last we empty the guest list. We don't want the next time the window is open that the guests will be already there
            AddedGuestList.Clear();
        }));

        public ICommand SelectedItemsChanged => selectedItemsChanged ?? (selectedItemsChanged = new RelayCommand(p =>
        {
        }));

        /// <summary>
        /// User lists fetch the next page with the filtered search text only when CanGetMoreUsers
        /// allows it; IsExecuting is set around the await so SelectAll stays disabled meanwhile.
        /// Group lists page with LoadMoreUser, which takes no search text.
        /// </summary>
        public ICommand LoadMoreUsers => loadMoreUsers ?? (loadMoreUsers = new RelayCommand(async p =>
        {
            if (SelectedViewModel is UserListViewModel userVM && userVM.CanGetMoreUsers())
            {
                IsExecuting = true;
                await (userVM).LoadMoreUsers(SearchControlViewModel.SearchUserTextFiltered);
                IsExecuting = false;
            }
            if (SelectedViewModel is GroupViewModel groupVM)
            {
                groupVM.LoadMoreUser();
            }
        }));

        /// <summary>
        /// The command parameter must be the UserBase whose star was clicked; its IsFavorite state
        /// decides whether it is removed from or added to favorites.
        /// </summary>
        public ICommand IconClickAddToFavorite => iconClickAddToFavorite ?? (iconClickAddToFavorite = new RelayCommand(async p =>
        {
            UserBase user = p as UserBase;
            if (user.IsFavorite)
            {
                await FaveViewModel.RemoveFavorite(user);
            }
            else
            {
                await FaveViewModel.AddFavorite(user);
            }
        }));

        /// <summary>
        /// CanExecute uses the base class participant check. Execution also checks the guest limit
        /// and shows the limit message instead of opening the panel once GetGuestCount has reached
        /// MaxGuestCount.
        /// </summary>
        public ICommand AddGuestPanelCommand => addGuestPanelCommand ?? (addGuestPanelCommand = new RelayCommand(p =>
        {
            // show an error message in the email guest edit line
            if (!CanAddMoreGuest())
            {
                AddGuestErrorMessageDisplay();
                return;
            }
            AddGuestPanelVisibility = System.Windows.Visibility.Visible;
        }, p => CanAddMoreParticipants()));


        /// <summary>
        /// Shows a progress dialog while DoAddGuestAsParticipant validates and adds the guest. If
        /// it returns false (guests disabled, invalid email, lookup error, email already known or
        /// guest already in the list), the typed email is copied into the search box. Hiding the
        /// panel at the end also clears both text fields.
        /// </summary>
        public ICommand DoneAddGuestPanelCommand => doneAddGuestPanelCommand ?? (doneAddGuestPanelCommand = new RelayCommand(async p =>
        {
            ProgressDialogController progress =
                await DialogManager.ShowProgressAsync(Strings.Content_WaitMigrate, string.Empty, false, null, progressDialogSettings);

            if(!await DoAddGuestAsParticipant())
            {
                SearchControlViewModel.SearchText = GuestPanelEmailText;
            }

            await progress.CloseAsync();

            AddGuestPanelVisibility = Visibility.Collapsed;
        }, p =>
        {
            return repository.ConfigModel.GuestInvitationWithoutEmail != GuestInvitationWithoutEmail.NotAllowed
                ? string.IsNullOrEmpty(GuestPanelEmailText) && string.IsNullOrWhiteSpace(GuestPanelEmailText) ||
                  RegexValidation.IsValidEmailNoASCII(GuestPanelEmailText)
                : RegexValidation.IsValidEmailNoASCII(GuestPanelEmailText);
        }));

        public ICommand CancelAddGuestPanelCommand => cancelAddGuestPanelCommand ?? (cancelAddGuestPanelCommand = new RelayCommand(p =>
        {
            AddGuestPanelVisibility = Visibility.Collapsed;
        }));

        /// <summary>
        /// Guests who were on the meeting when it was loaded cannot be removed unless
        /// allowUnSelectOnOriginalParticipants is set.
        /// </summary>
        public ICommand RemoveAddedGuestCommand => removeAddedGuestCommand ?? (removeAddedGuestCommand = new RelayCommand(p =>
        {
            UserSelectionViewModel userVM = (UserSelectionViewModel)p;
            if (!allowUnSelectOnOriginalParticipants && IsUserInTheList(userVM, OriginalParticipants))
            {
                return;
            }
            RemoveItemInAddedGuestList((UserSelectionViewModel)p);
        }));

        #endregion Commands

        #region Properties

        public UserListSubViewModel SelectedViewModel
        {
            get => selectedViewModel;

            set
            {
                selectedViewModel = value;
                OnPropertyChanged("SelectedViewModel");
            }
        }

        /// <summary>
        /// Often set from background search tasks, so the UI work runs synchronously on the
        /// application dispatcher. For user lists, the select-all option is shown when the count is
        /// 1 to 800 and hidden otherwise: 0 hides it, 801 hides it. Group and favorites lists keep
        /// their current setting. Commands are then asked to re-check CanExecute.
        /// </summary>
        public int SelectedViewModelUserCount
        {
            get => selectedViewModelUserCount;

            set
            {
                selectedViewModelUserCount = value;
                OnPropertyChanged("SelectedViewModelUserCount");
                System.Windows.Application.Current.Dispatcher.Invoke(() =>
                {
                    if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
                    {
                        return;
                    }
                    if (selectedViewModelUserCount > 0 && selectedViewModelUserCount <= SelectableMaxUsers && !(SelectedViewModel is GroupViewModel) && !(SelectedViewModel is FavoritesViewModel))
                    {
                        SelectedViewModel.ShowOptionForSelectAll = true;
                    }
                    else if (!(SelectedViewModel is GroupViewModel) && !(SelectedViewModel is FavoritesViewModel))
                    {
                        SelectedViewModel.ShowOptionForSelectAll = false;
                    }
                    CommandManager.InvalidateRequerySuggested();
                });
            }
        }

        public UserSelectionViewModel AddGuestViewModel
        {
            get => addGuestViewModel;

            set
            {
                addGuestViewModel = value;
                OnPropertyChanged("AddGuestViewModel");
            }
        }

        /// <summary>
        /// The setter queues the change with BeginInvoke, so the field changes when the dispatcher
        /// runs the action, not when the setter returns. A real change raises PropertyChanged and
        /// requeries commands, which refreshes SelectAll's CanExecute.
        /// </summary>
        public bool IsExecuting
        {
            get => isExecuting;

            private set
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (isExecuting == value)
                    {
                        return;
                    }
                    isExecuting = value;
                    OnPropertyChanged("IsExecuting");
                    CommandManager.InvalidateRequerySuggested();
                }));
            }
        }

        /// <summary>
        /// Same deferred dispatcher pattern as IsExecuting; the list is hidden while its entries
        /// are re-marked and shown again afterwards.
        /// </summary>
        public System.Windows.Visibility ListVisibility
        {
            get => listVisibility;

            private set
            {
                System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    if (listVisibility == value)
                    {
                        return;
                    }
                    listVisibility = value;
                    OnPropertyChanged("ListVisibility");
                }));
            }
        }

        /// <summary>
        /// Acts only on a real change, since SetProperty returns false for an equal value. Any hide
        /// clears both input fields, so the panel opens blank next time.
        /// </summary>
        public System.Windows.Visibility AddGuestPanelVisibility
        {
            get => addGuestPanelVisibility;

            set
            {
                if (!SetProperty(ref this.addGuestPanelVisibility, value))
                {
                    return;
                }

                if (value != System.Windows.Visibility.Visible)
                {
                    GuestPanelEmailText = string.Empty;
                    GuestPanelNameText = string.Empty;
                }
            }
        }

        public string GuestPanelEmailText
        {
            get => guestPanelEmailText;

            set
            {
                SetProperty(ref this.guestPanelEmailText, value);
            }
        }

        public string GuestPanelNameText
        {
            get => guestPanelNameText;

            set
            {
                SetProperty(ref this.guestPanelNameText, value);
            }
        }

        public Visibility AddedGuestListVisibility
        {
            get => addedGuestListVisibility;
            set
            {
                SetProperty(ref addedGuestListVisibility, value);
            }
        }

        /// <summary>
        /// The add guest button shows only when guests are enabled (GuestUserLimit above zero);
        /// CheckGuest and DoAddGuestAsParticipant stop on the same zero value.
        /// </summary>
        public Visibility AddGuestButtonVisibility
        {
            get
            {
                if (repository != null && repository.ConfigModel.GuestUserLimit > 0)
                {
                    return Visibility.Visible;
                }
                return Visibility.Collapsed;
            }
        }

        #endregion Properties

        #region GUI Interaction

        /// <summary>
        /// Shared handler for checkbox toggles in every list; it keeps NewParticipants matching the
        /// checkbox. Selected and absent means add, and guests also go into AddedGuestList.
        /// Unselected and present means remove, and guests also leave that list. Any other
        /// combination changes nothing, and HasSelected is recomputed either way.
        /// </summary>
        private void UserSelectionChanged(object sender, UserSelectionViewModel e)
        {
            if (e == null)
            {
                return;
            }

            bool exist = IsUserInTheList(e, NewParticipants);
            if (e.IsSelected && !exist)
            {
                AddUserInAppointment(e);
                if (e.User.UserType == UserType.Guest)
                {
                    AddGuestInList(e);
                }
            }
            else if (!e.IsSelected & exist)
            {
                DeleteUserInAppointment(e);
                if (e.User.UserType == UserType.Guest)
                {
                    RemoveItemInAddedGuestList(e);
                }
            }
            UpdateHasSelectedProperty();
        }

        /// <summary>
        /// Errors from starting a search are logged, not rethrown, so a failed search does not
        /// break the search control's event.
        /// </summary>
        private void SearchControlViewModel_SearchExecuted(object sender, SearchInfo e)
        {
            try
            {
                SearchUsers(e.Term, false);
            }
            catch (Exception ex)
            {
                logger.Error(ex);
            }
        }

        /// <summary>
        /// Reacts only when the source that finished loading is the one selected. It re-marks
        /// entries from both participant sets, drops the previous searched-guest entry, checks the
        /// search text again for a guest email, and clears IsExecuting. When e is true
        /// (GroupLoadFinished passes FirstLoad), the list is hidden during this and shown
        /// afterwards.
        /// </summary>
        private void LoadFinished(object sender, bool e)
        {
            UserListSubViewModel senderViewModel = (UserListSubViewModel)sender;
            if (senderViewModel.IsSelected)
            {
                if (e)
                {
                    ListVisibility = System.Windows.Visibility.Collapsed;
                }
                IEnumerable<UserSelectionViewModel> localItemList = (senderViewModel is GroupViewModel) ?
                    ((GroupViewModel)senderViewModel).GroupUserLists() : senderViewModel.GetLockedUserVMList();
                UpdateUsersIsSelectedProperty(localItemList, OriginalParticipants, NewParticipants);
                UpdateHasSelectedProperty();
                if (AddGuestViewModel != null)
                {
                    AddGuestViewModel.SelectionChanged -= AddGuestViewModel_SelectionChanged;
                }
                AddGuestViewModel = null;
                CheckGuest();
                IsExecuting = false;
                if (e)
                {
                    ListVisibility = System.Windows.Visibility.Visible;
                }
            }
        }

        /// <summary>
        /// e true means a source became selected, and RefreshResults switches to it; e false means
        /// a source was left, and the search text is cleared.
        /// </summary>
        private void SelectionChanged(object sender, bool e)
        {
            if (e)
            {
                RefreshResults(sender as UserListSubViewModel);
            }
            else
            {
                resetPreviousSelection(sender as UserListSubViewModel);
            }
            IsExecuting = false;
        }

        /// <summary>
        /// Groups load through their own event; after the usual load handling, edit controls for
        /// guests in groups are hidden until Done turns them back on.
        /// </summary>
        private void GroupLoadFinished(object sender, GroupLoadFinishedEventArgs e)
        {
            LoadFinished(e.GroupViewModel, e.FirstLoad);
            ShowHideGuestEditControls(false);
        }

        private void ShowHideGuestEditControls(bool val)
        {
            foreach (var group in GroupListViewModel.Groups)
            {
                foreach(var userVM in group.UserVMList)
                {
                    if (userVM.User.UserType == UserType.Guest)
                    {
                        userVM.User.ShowGuestEditControls = val;
                    }
                }
            }
        }

        private void GroupSelectionChanged(object sender, GroupSelectionEventArgs e)
        {
            SelectionChanged(e.GroupViewModel, e.IsSelected);
        }

        private void GroupListViewModel_UserSelectionChanged(object sender, UserSelectionViewModel e)
        {
            UserSelectionChanged(sender, e);
        }

        /// <summary>
        /// If a group is shown, that group is marked selected again in GroupListViewModel.Groups.
        /// Otherwise the assignment inside Any evaluates to false, so Any visits every group and
        /// each one ends up unselected.
        /// </summary>
        private void GroupListExpanded(object sender, bool e)
        {
            // refresh selected view model if it's a group

            if (SelectedViewModel is GroupViewModel)
            {
                GroupListViewModel.Groups.First(g => g.GroupId == (SelectedViewModel as GroupViewModel).GroupId).IsSelected = true;
            }
            else
            {
                GroupListViewModel.Groups.Any(g => g.IsSelected = false);
            }
        }

        #endregion GUI Interaction

        #region Algorithm

        /// <summary>
        /// Selecting the source already shown does nothing, and a null source only restores the
        /// list. A group's user list is reset and its members searched with an empty term.
        /// SelectedViewModel must be set before SelectedViewModelUserCount, because the count
        /// setter reads SelectedViewModel to decide on the select-all option. The remaining steps
        /// mirror LoadFinished.
        /// </summary>
        private void RefreshResults(UserListSubViewModel sourceViewModel)
        {
            if (sourceViewModel == SelectedViewModel)
            {
                return;
            }
            
            IsExecuting = true;
            ListVisibility = System.Windows.Visibility.Collapsed;
            if (sourceViewModel == null)
            {
                IsExecuting = false;
                ListVisibility = System.Windows.Visibility.Visible;
                return;
            }
            if (sourceViewModel is GroupViewModel)
            {
                sourceViewModel.ResetUserList();
            }
            SelectedViewModel = sourceViewModel;
            SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
            if (sourceViewModel is GroupViewModel)
            {
                SearchUsers(string.Empty, false);
            }
            if (AddGuestViewModel != null)
            {
                AddGuestViewModel.SelectionChanged -= AddGuestViewModel_SelectionChanged;
            }
            AddGuestViewModel = null;
            CheckGuest();
            IEnumerable<UserSelectionViewModel> localItemList = (SelectedViewModel is GroupViewModel) ?
                ((GroupViewModel)SelectedViewModel).GroupUserLists() : SelectedViewModel.GetLockedUserVMList();

            UpdateUsersIsSelectedProperty(localItemList, OriginalParticipants, NewParticipants);
            UpdateHasSelectedProperty();
            IsExecuting = false;
            ListVisibility = System.Windows.Visibility.Visible;
        }

        /// <summary>
        /// Every search runs in Task.Run. On completion each one writes the result count of the
        /// list selected at that moment, not of the list it searched. searchAllList true searches
        /// every source. Otherwise only the source whose Title matches is searched, or the shown
        /// group or favorites. Company and department searches need the matching profile id;
        /// without it, a shown company or department list gets NoResults.
        /// </summary>
        private void SearchUsers(string keyWord = "", bool searchAllList = true)
        {
            IsExecuting = true;
            // empty selected view model controll which can be group so that we don't select a group item from addguesviewmodel
            if (AddGuestViewModel != null)
            {
                AddGuestViewModel.SelectionChanged -= AddGuestViewModel_SelectionChanged;
            }
            AddGuestViewModel = null;

            // Sources are matched by Title against the same localized menu strings passed to their
            // constructors, so those two must stay identical.
            if (searchAllList || (selectedViewModel != null && SelectedViewModel.Title.Equals(Strings.PeopleView_Menu_All)) )
            {
                Task.Run(async () =>
                {
                    await AllUserListViewModel.SearchUsers(keyWord);
                    SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
                });
            }
            if (!string.IsNullOrEmpty(repository.ProfileModel.UserProfile.CompanyId) && (searchAllList || ( selectedViewModel != null && SelectedViewModel.Title.Equals(Strings.PeopleView_Menu_MyCompany))) )
            {
                Task.Run(async () =>
                {
                    await MyCompanyListViewModel.SearchUsers(keyWord);
                    SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
                });
            }
            else if (string.IsNullOrEmpty(repository.ProfileModel.UserProfile.CompanyId) && SelectedViewModel.Title.Equals(Strings.PeopleView_Menu_MyCompany))
            {
                NoResults();
            }
            if (!string.IsNullOrEmpty(repository.ProfileModel.UserProfile.DepartmentId) && (searchAllList || (selectedViewModel != null && SelectedViewModel.Title.Equals(Strings.PeopleView_Menu_MyDepartment))) )
            {
                Task.Run(async () =>
                {
                    await MyDepartmentListViewModel.SearchUsers(keyWord);
                    SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
                });
            }
            else if (string.IsNullOrEmpty(repository.ProfileModel.UserProfile.DepartmentId) && selectedViewModel != null && SelectedViewModel.Title.Equals(Strings.PeopleView_Menu_MyDepartment))
            {
                NoResults();
            }
            if (searchAllList || SelectedViewModel is FavoritesViewModel)
            {
                Task.Run(async () =>
                {
                    await FaveViewModel.SearchFavorites(keyWord);
                    SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
                });
            }
            // A full search reloads the group list itself; a search inside a shown group expands
            // the group list if needed and then searches only that group's members.
            if (searchAllList)
            {
                Task.Run(async () =>
                {
                    await GroupListViewModel.GetGroups(keyWord, true);
                });
            }
            else if (SelectedViewModel is GroupViewModel)
            {
                if (!GroupListViewModel.IsExpanded)
                {
                    GroupListViewModel.IsExpanded = true;
                }
                Task.Run(async () =>
                {
                    await (SelectedViewModel as GroupViewModel).SearchGroupMembers(keyWord);
                    SelectedViewModelUserCount = SelectedViewModel.UsersSearchResultCount;
                });
            }
        }

        /// <summary>
        /// Leaving a source only clears the search text, and only when it is not already empty; the
        /// source argument is not read.
        /// </summary>
        private void resetPreviousSelection(UserListSubViewModel sourceViewModel)
        {
            if (!string.IsNullOrEmpty(SearchControlViewModel.SearchText))
            {
                SearchControlViewModel.SearchText = string.Empty;
            }
        }

        /// <summary>
        /// With allowUnSelectOnOriginalParticipants, every selected entry is cleared except
        /// original participants for which IsOrganizerOrSelf is true. Without it, groups use
        /// DeselectAllGroupUsers, and user lists clear only entries not in OriginalParticipants, so
        /// existing participants stay checked.
        /// </summary>
        private void DeSelectCurrentCollection()
        {
            if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
            {
                return;
            }

            if (SelectedViewModel is GroupViewModel)
            {
                if (allowUnSelectOnOriginalParticipants)
                {
                    foreach (var item in ((GroupViewModel)SelectedViewModel).SelectedInList)
                    {
                        if ( !OriginalParticipants.Any(x => IsOrganizerOrSelf(x) && x.User.IsIdentical(item.User)))
                        {
                            item.IsSelected = false;
                        }
                    }
                }
                else
                {
                    ((GroupViewModel)SelectedViewModel).DeselectAllGroupUsers();
                }
            }
            else
            {
                if (allowUnSelectOnOriginalParticipants)
                {
                    foreach (var item in selectedViewModel.GetLockedUserVMList().Where(u => u.IsSelected))
                    {
                        if (!OriginalParticipants.Any(x => IsOrganizerOrSelf(x) && x.User.IsIdentical(item.User)))
                        {
                            item.IsSelected = false;
                        }
                    }
                }
                else
                {
                    // ToList forces the lazy Select, whose lambda does the assignment; without it
                    // no entry would change.
                    selectedViewModel.GetLockedUserVMList().Where(u => u.IsSelected && !IsUserInTheList(u, OriginalParticipants)).Select(x => x.IsSelected = false).ToList();
                }
            }
        }

        /// <summary>
        /// Before selecting, counts the unselected guests in the list and rejects the whole
        /// selection if adding them would pass the limit. Example: limit 5 and 3 guests counted; 3
        /// pending gives 6 &gt; 5, so the message shows and nothing is selected; 2 pending gives 5
        /// &lt;= 5, so selection goes ahead.
        /// </summary>
        private void SelectAllCurrentCollection()
        {
            if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
            {
                return;
            }
            // if the select all would introduce more guests than the limit allows show a message
            if (!CanAddGuest(selectedViewModel.GetLockedUserVMList().Count(
                    u => !u.IsSelected && u.User is Guest)))
            {
                AddGuestErrorMessageDisplay();
                return;
            }
            if (SelectedViewModel is GroupViewModel)
            {
                ((GroupViewModel)SelectedViewModel).SelectAllGroupUsers();
            }
            else
            {
                SelectedViewModel.GetLockedUserVMList().Select(x => x.IsSelected = true).ToList();
            }
        }

        /// <summary>
        /// The progress dialog appears only if some results are not loaded yet. The loop pages
        /// until the loaded count equals the result count, reaches 800 or more, LoadMoreUsers
        /// returns false, or an exception is logged. Example: 1000 results and 20 loaded keeps
        /// paging until at least 800 are loaded.
        /// </summary>
        private async Task LoadRemainingUsersForSelectAll()
        {
            if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
            {
                return;
            }
            ProgressDialogController progress = null;
            if (SelectedViewModel.UsersSearchResultCount != SelectedViewModel.GetLockedUserVMList().Count())
            {
                progress =
                        await DialogManager.ShowProgressAsync(Strings.Content_WaitMigrate, string.Empty, false, null, progressDialogSettings);
            }

            await Task.Run(async () =>
            {
                IsExecuting = true;
                while (SelectedViewModel.UsersSearchResultCount !=
                   SelectedViewModel.GetLockedUserVMList().Count() && SelectedViewModel.GetLockedUserVMList().Count() < SelectableMaxUsers)
                {
                    try
                    {
                        if (!await ((UserListViewModel)SelectedViewModel).LoadMoreUsers(SearchControlViewModel.SearchUserTextFiltered))
                        {
                            break;
                        }
                    }
                    catch(Exception e)
                    {
                        logger.Error(e.Message);
                        logger.Error(e.InnerException);
                        logger.Error(e.StackTrace);
                        break;
                    }
                }
                IsExecuting = false;
            });

            if (progress != null)
            {
                await progress.CloseAsync();
            }
        }

        /// <summary>
        /// HasSelected becomes true when the shown list has a selected entry that counts as a new
        /// pick. With allowUnSelectOnOriginalParticipants, only original participants for which
        /// IsOrganizerOrSelf is true are left out; without it, every original participant is left
        /// out. With an empty UserID the value is left unchanged.
        /// </summary>
        private void UpdateHasSelectedProperty()
        {
            if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
            {
                HasSelected = false;
                return;
            }

            if (string.IsNullOrEmpty(repository.ApiService.UserID))
            {
                return;
            }

            if (allowUnSelectOnOriginalParticipants)
            {
                if (SelectedViewModel.GetLockedUserVMList().Any(u => u.IsSelected && !OriginalParticipants.Any(y => IsOrganizerOrSelf(y) && y.User.IsIdentical(u.User))))
                {
                    HasSelected = true;
                }
                else
                {
                    HasSelected = false;
                }
            }
            else
            {
                if (SelectedViewModel.GetLockedUserVMList().Any(u => u.IsSelected && !IsUserInTheList(u, OriginalParticipants)))
                {
                    HasSelected = true;
                }
                else
                {
                    HasSelected = false;
                }
            }
        }

        /// <summary>
        /// async void: callers carry on before the server lookup ends. It runs only when guests are
        /// enabled and the search text is a valid email. If the server reports zero users with that
        /// email, more participants may be added, and the shown list has no guest with that email
        /// (case-insensitive), it builds a guest entry, subscribes to it and marks its selection.
        /// </summary>
        private async void CheckGuest()
        {
            String keyWord = SearchControlViewModel.SearchText;

            // if the guest user facility was not switched on exit the process at this point
            if (repository.ConfigModel.GuestUserLimit == 0)
            {
                return;
            }

            if (!RegexValidation.IsValidEmailNoASCII(keyWord))
            {
                return;
            }

            var result = await repository.ApiService.GetUserCount(null, null, null, keyWord);
            if (result.HasError)
            {
                await DialogManager.ShowMessageAsync(Strings.ParticipantsList_ErrorOnLoadingUsers);
                return;
            }

            if (result.Result == 0 && CanAddMoreParticipants() &&
                SelectedViewModel.GetLockedUserVMList().FirstOrDefault(u =>
                    u.User is Guest && u.User.Email.ToLower().Equals(keyWord.ToLower())) == null)
            {
                AddGuestViewModel = new UserSelectionViewModel(new Guest(keyWord));
                AddGuestViewModel.SelectionChanged += AddGuestViewModel_SelectionChanged;

                UpdateUsersIsSelectedProperty(new ObservableCollection<UserSelectionViewModel>() { AddGuestViewModel },
                    OriginalParticipants, NewParticipants);
            }
        }

        /// <summary>
        /// When email is required or one was typed, it must be valid and unknown to the server
        /// (count 0). An empty email where invitations without email are allowed skips the lookup,
        /// leaving count 0. The guest is then added, marked IsAdded with the typed name, unless the
        /// shown list already has a guest with that email. Returns true only when a guest was
        /// added.
        /// </summary>
        private async Task<bool> DoAddGuestAsParticipant()
        {
            // if the guest user facility was not switched on exit the process at this point
            if (repository.ConfigModel.GuestUserLimit == 0)
            {
                return false;
            }

            String keyWord = GuestPanelEmailText;

            int count = 0;

            if (repository.ConfigModel.GuestInvitationWithoutEmail == GuestInvitationWithoutEmail.NotAllowed || !string.IsNullOrEmpty(keyWord))
            {
                if (!RegexValidation.IsValidEmailNoASCII(keyWord))
                {
                    return false;
                }

                var result = await repository.ApiService.GetUserCount(null, null, null, keyWord);
                if (result.HasError)
                {
                    await DialogManager.ShowMessageAsync(Strings.ParticipantsList_ErrorOnLoadingUsers);
                    return false;
                }

                count = result.Result;
            }

            if (count == 0)
            {
                UserSelectionViewModel guest = null;
                if (!string.IsNullOrEmpty(keyWord))
                {
                    guest = SelectedViewModel.GetLockedUserVMList().FirstOrDefault(u =>
                        u.User is Guest && u.User.Email.ToLower().Equals(keyWord.ToLower()));
                }
                
                if (guest == null)
                {
                    var guestItem = new UserSelectionViewModel(new Guest(keyWord, GuestPanelNameText) { IsAdded = true });
                    AddUserInAppointment(guestItem);
                    AddGuestInList(guestItem);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// The searched-guest entry belongs to no source list, so its toggles come here instead of
        /// UserSelectionChanged and update the participants and the guest list directly.
        /// </summary>
        private void AddGuestViewModel_SelectionChanged(object sender, bool e)
        {
            if (!(sender is UserSelectionViewModel))
            {
                return;
            }
            UserSelectionViewModel userVM = sender as UserSelectionViewModel;
            if (e)
            {
                AddUserInAppointment(userVM);
                AddGuestInList(userVM);
            }
            else
            {
                DeleteUserInAppointment(userVM);
                RemoveItemInAddedGuestList(userVM);
            }
        }

        /// <summary>
        /// Same sync as UserSelectionChanged, applied to every entry of the shown list, but
        /// AddedGuestList is not touched.
        /// </summary>
        private void UpdateParticipants()
        {
            if (SelectedViewModel == null || SelectedViewModel.GetLockedUserVMList() == null)
            {
                return;
            }

            foreach (UserSelectionViewModel userVM in SelectedViewModel.GetLockedUserVMList())
            {
                bool exist = IsUserInTheList(userVM, NewParticipants);
                if (userVM.IsSelected && !exist)
                {
                    AddUserInAppointment(userVM);
                }
                else if (!userVM.IsSelected & exist)
                {
                    DeleteUserInAppointment(userVM);
                }
            }
        }

        /// <summary>
        /// async void override. A user already in NewParticipants is ignored. A guest past the
        /// limit gets the limit message and has its checkbox cleared instead of being added. The
        /// connection limit is checked again only when the count actually grew.
        /// </summary>
        public override async void AddUserInAppointment(UserSelectionViewModel userVM)
        {
            if (IsUserInTheList(userVM, NewParticipants))
            {
                return;
            }
            int oldParticipantCount = NewParticipants.Count();
            // Guest user check
            if (userVM.User is Guest && !CanAddMoreGuest())
            {
                await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuestUserLimitGeneralError,
                    MaxGuestCount.ToString()));
                userVM.IsSelected = false;
                return;
            }
            NewParticipants.Add(ParticipantBase.Create(userVM.User));

            if (oldParticipantCount < NewParticipants.Count())
            {
                CheckMaximumConcurrentConnectionAfterSelect();
            }
        }

        /// <summary>
        /// Removes every participant identical to the user; the connection limit is checked again
        /// only if at least one was removed.
        /// </summary>
        public override void DeleteUserInAppointment(UserSelectionViewModel userVM)
        {
            int oldParticipantCount = NewParticipants.Count();

            NewParticipants.Remove(x => x.User != null && x.User.IsIdentical(userVM.User));
            if (oldParticipantCount > NewParticipants.Count())
            {
                CheckMaximumConcurrentConnectionAfterSelect();
            }
        }

        /// <summary>
        /// Works only in strict mode. With a limit (not -1) and NewParticipants at or above it,
        /// unselected entries in the shown list are disabled and selected ones re-enabled. Below
        /// the limit, all entries are re-enabled. Either way, locked original participants and
        /// originals for which IsOrganizerOrSelf is true are left as they are. Example: limit 10
        /// with 10 participants disables every unchecked entry; removing one gives 9 and enables
        /// them again.
        /// </summary>
        public override void CheckMaximumConcurrentConnectionAfterSelect()
        {
            if (strictMeetingParticipantsCheck)
            {
                if (SelectedViewModel != null && SelectedViewModel.GetLockedUserVMList() != null)
                {
                    if (maximumConcurrentConnection != -1 &&
                        NewParticipants.Count >= maximumConcurrentConnection)
                    {
                        foreach (UserSelectionViewModel userVM in SelectedViewModel.GetLockedUserVMList())
                        {
                            if (!userVM.IsSelected)
                            {
                                userVM.CanSelect = false;
                            }
                            else
                            {
                                if (allowUnSelectOnOriginalParticipants || !IsUserInTheList(userVM, OriginalParticipants))
                                {
                                    var originalParti = OriginalParticipants.FirstOrDefault(x => x.User != null && x.User.IsIdentical(userVM.User));
                                    if (originalParti == null || !IsOrganizerOrSelf(originalParti))
                                    {
                                        userVM.CanSelect = true;
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (UserSelectionViewModel userVM in SelectedViewModel.GetLockedUserVMList())
                        {
                            if (allowUnSelectOnOriginalParticipants || !IsUserInTheList(userVM, OriginalParticipants))
                            {
                                var originalParti = OriginalParticipants.FirstOrDefault(x => x.User != null && x.User.IsIdentical(userVM.User));
                                if (originalParti == null || !IsOrganizerOrSelf(originalParti))
                                {
                                    userVM.CanSelect = true;
                                }
                            }
                        }
                    }
                }
                // The searched-guest entry and listed guests that were original participants stay
                // disabled when originals may not be unchecked, whatever the counts above decided.
                if (AddGuestViewModel != null && !allowUnSelectOnOriginalParticipants && IsUserInTheList(AddGuestViewModel, OriginalParticipants))
                {
                    AddGuestViewModel.CanSelect = false;
                }
                if (AddedGuestList.Count > 0)
                {
                    foreach (UserSelectionViewModel mGuest in AddedGuestList)
                    {
                        if (!allowUnSelectOnOriginalParticipants && IsUserInTheList(mGuest, OriginalParticipants))
                        {
                            mGuest.CanSelect = false;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// True while the current guest count is below the limit, so one more guest fits.
        /// </summary>
        private bool CanAddMoreGuest()
        {
            if (GetGuestCount() >= MaxGuestCount)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Allows reaching the limit exactly: 3 counted plus 2 pending with a limit of 5 passes.
        /// </summary>
        private bool CanAddGuest(int pendingGuest)
        {
            return GetGuestCount() + pendingGuest <= MaxGuestCount;
        }

        /// <summary>
        /// Counts GuestParticipant entries in NewParticipants and adds the optional capacity
        /// callback's value.
        /// </summary>
        private int GetGuestCount()
        {
            int count = 0;
            foreach (ParticipantBase participant in NewParticipants)
            {
                if (participant is GuestParticipant)
                {
                    count++;
                }
            }

            if (GetSelfBookingParticipantGuestCapacity != null)
            {
                count += GetSelfBookingParticipantGuestCapacity.Invoke();
            }

            return count;
        }

        private int MaxGuestCount
        {
            get
            {
                return repository.ConfigModel.GuestUserLimit;
            }
        }

        /// <summary>
        /// async void, so the caller returns before the message closes; both callers use the
        /// select-all wording with the limit filled in.
        /// </summary>
        private async void AddGuestErrorMessageDisplay()
        {
            await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuestUserSelectAllLimitGeneralError,
                MaxGuestCount.ToString()));
        }

        /// <summary>
        /// Waits 500 ms on a worker thread, then clears IsExecuting; the list has no search to
        /// finish, so nothing else would clear it.
        /// </summary>
        private void NoResults()
        {
            Task.Run(async () =>
            {
                Task timerTask = Task.Delay(500);
                Task completedTask = await Task.WhenAny(timerTask);
                if (completedTask == timerTask)
                {
                    IsExecuting = false;
                }
            });
        }

        /// <summary>
        /// Adds a guest only if no identical user is listed and fewer than MaxGuestCount guests are
        /// shown, then updates the list's visibility.
        /// </summary>
        private void AddGuestInList(UserSelectionViewModel guestItem)
        {
            if (GuestAlreadyInAddedGuestList(guestItem))
            {
                return;
            }
            if(AddedGuestList.Count >= MaxGuestCount)
            {
                return;
            }

            AddedGuestList.Add(guestItem);
            DisplayAddedGuestList();
        }

        /// <summary>
        /// Removes the guest from the list and from NewParticipants. It then unchecks the matching
        /// guest in the shown list, matched by the same User instance, and the searched-guest entry
        /// when its email matches exactly, case included. Finally it updates the list's visibility.
        /// </summary>
        private void RemoveItemInAddedGuestList(UserSelectionViewModel guestItem)
        {
            if (!GuestAlreadyInAddedGuestList(guestItem))
            {
                return;
            }

            AddedGuestList.Remove(g => g.User.IsIdentical(guestItem.User));
            DeleteUserInAppointment(guestItem);
            UserSelectionViewModel guestUser = SelectedViewModel.UserVMList.Where(g=>g.User.UserType == UserType.Guest).FirstOrDefault(g=>g.User == guestItem.User);
            if (guestUser != null)
            {
                guestUser.IsSelected = false;
            }
            if (AddGuestViewModel != null && AddGuestViewModel.User.Email.Equals(guestItem.User.Email))
            {
                AddGuestViewModel.IsSelected = false;
            }
            DisplayAddedGuestList();
        }

        private bool GuestAlreadyInAddedGuestList(UserSelectionViewModel guestItem)
        {
            return AddedGuestList.Any(g => g.User != null && g.User.IsIdentical(guestItem.User));
        }

        /// <summary>
        /// The added-guest list is visible only while it holds at least one guest.
        /// </summary>
        private void DisplayAddedGuestList()
        {
            if (AddedGuestList.Count > 0)
            {
                AddedGuestListVisibility = Visibility.Visible;
            }
            else
            {
                AddedGuestListVisibility = Visibility.Collapsed;
            }
        }

        #endregion Algorithm
    }
}
