/*
 * Lets the user confirm which dropped email entries become meeting participants, while keeping the
 * selection within a guest limit and a total participant limit. DisplayUserList must run first: it
 * stores the limits, fills UserList, pre-selects entries in order until a limit is hit, and then
 * subscribes each entry's SelectionChanged so later manual ticks get the same check.
 * CanAddMoreParticipant is the one limit test used by the pre-selection, SelectAllCommand and the
 * selection handler. It runs after an entry is already marked selected, so its counts include that
 * entry. OkCommand turns the selected entries into participant objects in SelectedUsers for the
 * caller to read, while CancelCommand empties both collections instead.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class AddDroppedEmailListViewModel : SubViewModel
    {
        private Repository Repository;
        /// <summary>
        /// Guest cap for this dialog, compared against guests already in the meeting plus the
        /// guests selected here.
        /// </summary>
        private int MaxGuestCount;
        private int CurrentGuestParticipantCount;
        private int CurrentParticipantCount;
        /// <summary>
        /// Upper bound on total participants; a value of -1 switches the total check off.
        /// </summary>
        private int MaximumConcurrentConnection;
        /// <summary>
        /// When false, CanAddMoreParticipant returns true at once and no limit is enforced.
        /// </summary>
        private bool StrictMeetingParticipantsCheck;
        private ObservableCollection<UserSelectionViewModel> userList;
        private bool isVisible;
        private RelayCommand okCommand;
        private RelayCommand cancelCommand;
        private RelayCommand selectAllCommand;

        public AddDroppedEmailListViewModel(Repository repository)
        {
            Repository = repository;

            UserList = new ObservableCollection<UserSelectionViewModel>();
            SelectedUsers = new ObservableCollection<ParticipantBase>();
        }

        /// <summary>
        /// Filled only by OkCommand and cleared by CancelCommand and DisplayUserList, so after a
        /// cancel the caller finds it empty.
        /// </summary>
        public ObservableCollection<ParticipantBase> SelectedUsers { get; set; }

        public ObservableCollection<UserSelectionViewModel> UserList
        {
            get
            {
                return userList;
            }
            set
            {
                SetProperty(ref userList, value, "UserList");
            }
        }

        public bool IsVisible
        {
            get
            {
                return isVisible;
            }
            set
            {
                SetProperty(ref isVisible, value, "IsVisible");
            }
        }

        #region Commands
        public ICommand OkCommand
        {
            get
            {
                // Each selected entry is mapped by type: a Guest becomes a GuestParticipant, and
                // any other entry is cast to UserDirectoryMember in directory mode or to User
                // otherwise. The second lambda is CanExecute, which keeps OK disabled until at
                // least one entry is selected.
                return okCommand ?? (okCommand = new RelayCommand(p =>
                {
                    foreach (var user in UserList.Where((u) => { return u.IsSelected; }))
                    {
                        if (user.User is Guest)
                        {
                            SelectedUsers.Add(new GuestParticipant((Guest)user.User));
                        }
                        else if (Repository.ConfigModel.IsTenantUserDirectoryEnabled)
                        {
                            SelectedUsers.Add(new UserDirectoryParticipant((UserDirectoryMember)user.User));
                        }
                        else
                        {
                            SelectedUsers.Add(new Participant((User)user.User));
                        }
                    }

                    IsVisible = false;
                    Close();
                }, p => { if (!UserList.Any((e) => { return e.IsSelected; })) { return false; } return true; }));
            }
        }

        public ICommand CancelCommand
        {
            get
            {
                return cancelCommand ?? (cancelCommand = new RelayCommand(p =>
                {
                    UserList.Clear();
                    SelectedUsers.Clear();
                    IsVisible = false;
                    Close();
                }));
            }
        }

        public ICommand SelectAllCommand
        {
            get
            {
                // Re-selects entries in list order under the same rules as the pre-selection in
                // DisplayUserList. Each entry is ticked first and then unticked again if
                // CanAddMoreParticipant fails. After the first failure only guests are still
                // tried, and once a guest fails nothing further is selected.
                return selectAllCommand ?? (selectAllCommand = new RelayCommand(p =>
                {
                    bool limitReachedOnGuest = false;
                    bool limitReached = false;
                    foreach (var item in UserList)
                    {
                        var isItemGuest = item.User is Guest;
                        if (!limitReached || (isItemGuest && !limitReachedOnGuest))
                        {
                            item.IsSelected = true;
                            if (!CanAddMoreParticipant(isItemGuest))
                            {
                                if (isItemGuest)
                                {
                                    limitReachedOnGuest = true;
                                }

                                limitReached = true;
                                item.IsSelected = false;
                            }
                        }
                    }
                }));
            }
        }
        #endregion

        #region Public Methods
        /// <summary>
        /// Example with strict checking, MaxGuestCount 2 and one guest already in the meeting: the
        /// first dropped guest gives 1 + 1 = 2, which passes. The second gives 2 + 1 = 3 &gt; 2, so
        /// it is unticked, both flags are set, and no later entry is pre-selected.
        /// </summary>
        public void DisplayUserList(int maximumConcurrentConnection, bool strictMeetingParticipantsCheck, int currentParticipantCount, int currentGuestParticipantCount, int maxGuest, ObservableCollection<UserSelectionViewModel> userList)
        {
            MaxGuestCount = maxGuest;
            CurrentGuestParticipantCount = currentGuestParticipantCount;
            CurrentParticipantCount = currentParticipantCount;
            MaximumConcurrentConnection = maximumConcurrentConnection;
            StrictMeetingParticipantsCheck = strictMeetingParticipantsCheck;
            
            IsVisible = true;

            // The existing collections are cleared rather than replaced, so anything left from an
            // earlier call is dropped while the same instances stay in place.
            UserList.Clear();
            SelectedUsers.Clear();

            bool limitReachedOnGuest = false;
            bool limitReached = false;

            // With nothing selected yet, this fails only when the meeting is already over the
            // guest cap or the total cap; in that case no guest is pre-selected.
            if (!CanAddMoreParticipant(true))
            {
                limitReachedOnGuest = true;
            }

            foreach (var user in userList)
            {
                UserList.Add(user);
                var isUserGuest = user.User is Guest;
                // Once any entry has failed, only guests are still tried, and only while the guest
                // cap has not been hit.
                if (!limitReached || (isUserGuest && !limitReachedOnGuest))
                {
                    user.IsSelected = true;
                    // The entry is ticked before the check because CanAddMoreParticipant counts
                    // selected entries; if the check fails, the entry is unticked again.
                    if (!CanAddMoreParticipant(isUserGuest))
                    {
                        if (isUserGuest)
                        {
                            limitReachedOnGuest = true;
                        }

                        limitReached = true;
                        user.IsSelected = false;
                    }
                }
                // The handler is attached after this entry's pre-selection, so the automatic
                // selection above is not routed through it; only later changes are.
                user.SelectionChanged += User_SelectionChanged;
            }

            // Makes WPF re-query CanExecute so the OK button reflects the pre-selection straight
            // away.
            CommandManager.InvalidateRequerySuggested();
        }
        #endregion

        #region Helper Methods
        /// <summary>
        /// Only ticking is checked, because unticking cannot break a limit and returns early. A
        /// guest over the limit triggers a message that shows MaxGuestCount, while any other entry
        /// over the limit is only logged.
        /// </summary>
        private async void User_SelectionChanged(object sender, bool e)
        {
            if (!e) { return; }

            var user = sender as UserSelectionViewModel;

            var isUserGuest = user.User is Guest;
            if (!CanAddMoreParticipant(isUserGuest))
            {
                user.IsSelected = false;

                if (isUserGuest)
                {
                    await DialogManager.ShowMessageAsync(string.Format(Strings.AddGuestUserLimitGeneralError, MaxGuestCount.ToString()));
                }
                else
                {
                    App.logger.ErrorFormat("Max participants: {0}", MaximumConcurrentConnection);
                }
            }
        }
        
        /// <summary>
        /// The total is the existing participants plus the selected entries: guests and directory
        /// members in directory mode, guests and User entries otherwise. A guest must pass both the
        /// guest cap (selected guests + CurrentGuestParticipantCount ≤ MaxGuestCount) and the total
        /// cap, while a non-guest needs only the total cap. Example: with
        /// MaximumConcurrentConnection 5, CurrentParticipantCount 3 and three users selected, the
        /// total is 6 &gt; 5, so the result is false.
        /// </summary>
        private bool CanAddMoreParticipant(bool isGuest = false)
        {
            if (!StrictMeetingParticipantsCheck)
            {
                return true;
            }

            int numberOfGuestAdded = 0;
            int totalNumberOfParticipants = 0;

            // In directory mode selected guests are counted alongside selected directory members.
            if (Repository.ConfigModel.IsTenantUserDirectoryEnabled)
            {
                // Max participants should include the existing participants joined in the meeting
                numberOfGuestAdded = UserList.Count(u => u.User is Guest && u.IsSelected);
                totalNumberOfParticipants = CurrentParticipantCount + numberOfGuestAdded + UserList.Count(u => u.User is UserDirectoryMember && u.IsSelected);
            }
            else
            {
                // Max participants should include the existing participants joined in the meeting
                numberOfGuestAdded = UserList.Count(u => u.User is Guest && u.IsSelected);
                int numberOfUserAdded = UserList.Count(u => u.User is User && u.IsSelected);

                totalNumberOfParticipants = numberOfGuestAdded + numberOfUserAdded + CurrentParticipantCount;
            }

            if (isGuest)
            {
                if ((numberOfGuestAdded + CurrentGuestParticipantCount) > MaxGuestCount || ((totalNumberOfParticipants > MaximumConcurrentConnection) && MaximumConcurrentConnection != -1))
                {
                    return false;
                }
            }
            else if ((totalNumberOfParticipants > MaximumConcurrentConnection) && MaximumConcurrentConnection != -1)
            {
                return false;
            }

            return true;
        }
        #endregion
    }
}
