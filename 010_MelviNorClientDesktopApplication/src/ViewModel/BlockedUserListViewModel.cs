/*
 * Shows the signed-in user's blocked directory members as a paged, selectable list, and lets the
 * user add entries, delete them or move them to acquaintances through repository.ApiService. On
 * activation it clears everything, fetches the total count and then the first server page. Later
 * pages come from LoadMoreUsers, which works out the page number from how many rows are already
 * shown. Every shown row is also kept in userListBeforeSearch, and a search filters that local
 * copy into searchedUserList and pages through it instead of the server. Add, delete and move show
 * a progress dialog and report failures in message dialogs. Delete and move also adjust the rows
 * and UsersSearchResultCount so that canGetMoreUsers stays consistent.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.Desktop.Application.ViewModel.Control;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class BlockedUserListViewModel : UserDirectoryListSubViewModel
    {
        protected IRepository repository;
        /// <summary>
        /// Set by AddUsersInList when the total exceeds the rows shown, and forced to false while
        /// GetBlockedMembers reloads the count.
        /// </summary>
        protected bool canGetMoreUsers;
        /// <summary>
        /// String form of the signed-in profile's ID, sent with every directory API call.
        /// </summary>
        protected string userID;
        private AddEditUserDirectoryMemberViewModel addEditAcquaintanceUser;
        private bool isExecuting = false;
        private RelayCommand addCommand;
        /// <summary>
        /// This flag and isMovingUsers are checked by both commands' CanExecute, so a delete and a
        /// move never run at the same time.
        /// </summary>
        private bool isDeleting;
        private RelayCommand deleteCommand;
        private ICommand loadMoreUsers;
        private bool isMovingUsers;
        private RelayCommand moveToAcquaintanceCommand;

        public BlockedUserListViewModel(IRepository repo, int defaultPageSize)
        {
            this.repository = repo;
            this.defaultPageSize = defaultPageSize;
            this.Title = Strings.UserDirectory_BlockedUserListLabel;
            // Read once here, so every later request in this instance uses the profile that was
            // current at construction.
            userID = repo.ProfileModel.UserProfile.ID.ToString();

            SearchControlViewModel = new SearchUserControlViewModel(false,
                                                                   new DateTime(2000, 1, 1),
                                                                   DateTime.Today.AddYears(10),
																   3)
            {
                InputMemo = Strings.PeopleView_SearchUsers
            };

			// The collection is created on the dispatcher thread and registered for
			// synchronization with its own lock object, which lets the loads started from Task.Run
			// in OnActive change it off the UI thread.
			this.GetDispatcher().Invoke(() =>
            {
				UserVMList = new ObservableCollection<UserSelectionViewModel>();
                BindingOperations.EnableCollectionSynchronization(UserVMList, new object());
            }, DispatcherPriority.DataBind);
            
            SearchControlViewModel.SearchExecuted += SearchControlViewModel_SearchExecuted;
        }

        /// <summary>
        /// The value 20 applies only until the constructor overwrites it with the value passed in.
        /// </summary>
        protected int defaultPageSize = 20;

        public SearchUserControlViewModel SearchControlViewModel { get; private set; }

        /// <summary>
        /// Holds the matches of the current search, in the order of userListBeforeSearch; search
        /// paging slices this list.
        /// </summary>
        private ObservableCollection<UserSelectionViewModel> searchedUserList = new ObservableCollection<UserSelectionViewModel>();

        /// <summary>
        /// Holds every row shown since the last full reload, because searches filter only these
        /// already-loaded rows and do not query the server.
        /// </summary>
        private ObservableCollection<UserSelectionViewModel> userListBeforeSearch = new ObservableCollection<UserSelectionViewModel>();

        public AddEditUserDirectoryMemberViewModel AddEditAcquaintanceUser
        {
            get
            {
                return this.addEditAcquaintanceUser;
            }
            set
            {
                this.addEditAcquaintanceUser = value;
                this.OnPropertyChanged("AddEditAcquaintanceUser");
            }
        }

        public bool IsExecuting
        {
            get
            {
                return this.isExecuting;
            }
            set
            {
                isExecuting = value;
                OnPropertyChanged("IsExecuting");
            }
        }

        public ICommand AddCommand
        {
            get
            {
                // Created once and cached. Each run builds a fresh empty member and panel and
                // subscribes to the new panel's completion event.
                return addCommand ?? (addCommand = new RelayCommand(p =>
                {
                    UserDirectoryMember acquaintanceUser = new UserDirectoryMember();
                    this.AddEditAcquaintanceUser = new AddEditUserDirectoryMemberViewModel(acquaintanceUser, false);
                    this.AddEditAcquaintanceUser.PanelTitle = Strings.UserDirectory_AddBlockedUserLabel;
                    this.AddEditAcquaintanceUser.IsVisible = true;
                    this.AddEditAcquaintanceUser.AddEditUserInfoEventDone += AddEditAcquaintanceUser_AddEditUserInfoEventDone;
                }));
            }
        }

        public ICommand DeleteCommand
        {
            get
            {
                return deleteCommand ?? (deleteCommand = new RelayCommand(async p =>
                {
                    isDeleting = true;
                    await RemoveMemberInList();
                    isDeleting = false;
                },
                (p) =>
                {
                    if (isDeleting) return false;
                    if (isMovingUsers) return false;
                    // Enabled only while neither a delete nor a move is running and at least one
                    // row is selected.
                    return (UserVMList.Any(u => u.IsSelected));
                }));
            }
        }

        public ICommand LoadMoreUsers
        {
            get
            {
                return loadMoreUsers ?? (loadMoreUsers = new RelayCommand(async p =>
                {
                    // The check prevents a request when the total is already shown; with 45
                    // blocked users and a page size of 20, the third call fills the list and later
                    // calls do nothing.
                    if (CanGetMoreUsers())
                    {
                        this.IsExecuting = true;
                        await ToLoadMoreUsers(this.SearchControlViewModel.SearchText);
                        this.IsExecuting = false;
                    }
                }));
            }
        }


        public ICommand MoveToAcquaintanceCommand
        {
            get
            {
                return moveToAcquaintanceCommand ?? (moveToAcquaintanceCommand = new RelayCommand(async p =>
                {
                    isMovingUsers = true;
                    await MoveToAcquaintanceList();
                    isMovingUsers = false;
                },
                (p) =>
                {
                    if (isMovingUsers) return false;
                    if (isDeleting) return false;
                    return (UserVMList.Any(u => u.IsSelected));
                }));
            }
        }


        private async void AddEditAcquaintanceUser_AddEditUserInfoEventDone(object sender, UserDirectoryMemberArgs args)
        {
            bool hasError = false;

            // The progress dialog stays open until both error checks have run, then closes whether
            // or not the add succeeded.
            var progressController = await DialogManager.ShowProgressAsync(Title, Strings.PeopleView_AddingUsers, false);

            var res = await repository.ApiService.AddBlockedUserDirectoryMember(args.User.ToAddMeta(), userID);
            
            // A conflict picks its message from the cause: the default cause means the address is
            // already an acquaintance, any other cause means it is already blocked.
            if (res.Exception is AddUserDirectoryConflictException) 
            {
				AddUserDirectoryConflictException e = res.Exception as AddUserDirectoryConflictException;
				if (e != null)
				{
					await DialogManager.ShowMessageAsync(e.ExceptionData.cause.ToLower() == AddUserDirectoryConflictCause.@default.ToString().ToLower() ? Strings.UserDirectory_Err_EmailAlreadyInAcquaintance : Strings.UserDirectory_Err_EmailAlreadyInBlock);
				}

				hasError = true;
            }
            // Conflicts are excluded here, so a conflict shows only its own message and other
            // failures show the generic add error.
            if (res.HasError && !(res.Exception is AddUserDirectoryConflictException))
            {
                await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_AddingBlockedUser);
                hasError = true;
            }
           
            await progressController.CloseAsync();
            // On failure the panel stays visible, so the entered data remains there for
            // correction.
            if (hasError) return;


            this.AddEditAcquaintanceUser.IsVisible = false;

            // After a successful add, the whole list reloads from page one rather than inserting
            // the single new row.
            await LoadBlockedMembers();
        }

        private async void SearchControlViewModel_SearchExecuted(object sender, SearchInfo searchTerm)
        {
            Exception exceptionThrown = null;

            try
            {
                // The call is not awaited, so the catch sees only exceptions thrown before the
                // method's first await.
                SearchBlockedUsers(searchTerm.Term);
            }
            catch (Exception exception)
            {
                exceptionThrown = exception;
            }
            if (exceptionThrown != null)
            {
                await DialogManager.ShowMessageAsync(string.Format("{0} {1}", Strings.SearchResultLabelText, Strings.UNKNOWN_ERROR));
            }
        }

        public override void OnActive()
        {

            // The reset and reload run on a pool thread, and base.OnActive runs without waiting
            // for them.
            Task.Run(async () =>
            {
                SearchControlViewModel.SearchText = String.Empty;
                await LoadBlockedMembers();
            });
            base.OnActive();
        }

        private async Task LoadBlockedMembers()
        {
            IsExecuting = true;
            // The displayed rows, the search source and the repository list are all emptied first,
            // so GetBlockedUserList computes page 1 from a row count of zero.
            this.ClearUserList();
            this.userListBeforeSearch.Clear();
            repository.UserListModel.UserList.Clear();
            var userList = await GetBlockedMembers();

            // A null result means the count or page request failed; the list stays empty and only
            // the busy flag is reset.
            if (userList == null)
            {
                IsExecuting = false;
                return;
            }

            AddUsersInList(userList);

        }

        public async void SearchBlockedUsers(string searchText)
        {
            IsExecuting = true;

            // The token taken here is checked after filtering; if searchState.Check rejects it,
            // this run stops without replacing the displayed rows.
            var searchObject = searchState.Create();

            // Empty text ends the search: the full list reloads from the server and the old
            // matches are dropped.
            if (string.IsNullOrEmpty(searchText))
            {
                await LoadBlockedMembers();
                searchedUserList.Clear();
                return;
            }

            // Filtering runs on a pool thread, but WaitAll blocks this method until it finishes,
            // so searchedUserList is complete before it is read below.
            Task.WaitAll(Task.Factory.StartNew(() =>
            {
                searchedUserList.Clear();
                foreach (var user in userListBeforeSearch)
                {
                    if (user.User.Match(searchText))
                    {
                        searchedUserList.Add(user);
                    }
                }
            }));

            if (searchedUserList == null)
            {
                IsExecuting = false;
                return;
            }

            if (!searchState.Check(searchObject))
            {
                return;
            }

            this.ClearUserList();

            // Only the first page of matches is shown. Because UsersSearchResultCount becomes the
            // match count, AddUsersInList sets canGetMoreUsers only when more matches remain; for
            // example, 7 matches with a page size of 20 show all seven and disable load-more.
            var userList = searchedUserList.Take(defaultPageSize);
            this.UsersSearchResultCount = searchedUserList.Count();
            AddUsersInList(userList);
            this.IsExecuting = false;
        }

        private async Task<IEnumerable<UserSelectionViewModel>> GetBlockedMembers()
        {
            // While loading, -1 marks the total as unknown and load-more stays off until
            // AddUsersInList recomputes it.
            UsersSearchResultCount = -1;
            canGetMoreUsers = false;
            var blockCount = await repository.ApiService.GetUserDirectoryBlockedMembersCount(userID);

            if (blockCount.HasError)
            {
                return null;
            }

            // With no blocked members the page request is skipped, and an empty list is returned
            // so the caller still goes through AddUsersInList.
            if (blockCount.Result == 0)
            {
                UsersSearchResultCount = 0;
                return new List<UserSelectionViewModel>();
            }

            // This server total is what AddUsersInList compares against the rows shown to decide
            // whether more pages exist.
            UsersSearchResultCount = blockCount.Result;

            return await GetBlockedUserList();

        }

        public bool CanGetMoreUsers()
        {
            return canGetMoreUsers;
        }

        public async Task ToLoadMoreUsers(string searchText)
        {

            IEnumerable<UserSelectionViewModel> users = new ObservableCollection<UserSelectionViewModel>();
            // An empty search text pages the server; otherwise it takes the next slice of the
            // local matches.
            if (string.IsNullOrEmpty(searchText))
            {
                users = await GetBlockedUserList();
            }
            else
            {
                users = GetSearchedBlockedUserList(searchText);
            }

            // When the page request fails, nothing is added and canGetMoreUsers keeps its old
            // value.
            if (users == null) return;

            AddUsersInList(users);
        }

        private IEnumerable<UserSelectionViewModel> GetSearchedBlockedUserList(string searchText)
        {
            // The slice index is zero-based: with 20 rows shown and a page size of 20, page is 1,
            // so matches 21 to 40 are returned.
            var page = GetLockedUserVMList().Count() / defaultPageSize;
            return searchedUserList.Skip(page * defaultPageSize).Take(defaultPageSize).ToList();
        }

        private void AddUsersInList(IEnumerable<UserSelectionViewModel> users)
        {
            AddToUserList(users);
            // Recomputed after appending; with a total of 45 and 40 rows shown it stays true, and
            // at 45 shown it turns false.
            canGetMoreUsers = UsersSearchResultCount > GetLockedUserVMList().Count();
            IsExecuting = false;

            // Every row now shown is appended to the search source unless it is already there.
            foreach (var user in GetLockedUserVMList())
            {
                if (!userListBeforeSearch.Contains(user))
                    userListBeforeSearch.Add(user);
            }
        }

        private async Task<IEnumerable<UserSelectionViewModel>> GetBlockedUserList()
        {
            // Server pages are one-based: with 20 rows shown and a page size of 20 this requests
            // page 2, and with no rows it requests page 1.
            var page = GetLockedUserVMList().Count() / defaultPageSize + 1;
            var blockedMemberMetaData = await repository.ApiService.GetUserDirectoryBlockedMember(userID, page, defaultPageSize);
            if (blockedMemberMetaData.HasError)
            {
                await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_GetBlockedUserList);
                return null;
            }

            // A successful response with no result is treated like an error, without a message.
            if (blockedMemberMetaData.Result == null) return null;

            // The members pass through the repository's list model first, and the rows are built
            // from what AddOrUpdateList returns.
            var blockedMembers = repository.UserListModel.AddOrUpdateList(blockedMemberMetaData.Result.Select(u => UserDirectoryMember.FromMeta(u)));

            List<UserSelectionViewModel> userList = new List<UserSelectionViewModel>();
            foreach (var u in blockedMembers)
            {
                var userVM = new UserSelectionViewModel(u);
                
                userList.Add(userVM);
            }

            return userList;
        }

        private async Task RemoveMemberInList()
        {
            var result = await AskDeleteUserAsync();

			// Only an explicit negative answer cancels; any other dialog result goes ahead with
			// the deletion.
			if (result == MessageDialogResult.Negative) return;

            var progressController = await DialogManager.ShowProgressAsync(Title, Strings.PeopleView_Group_RemovingUsers, false);


            List<UserSelectionViewModel> removedUsers = new List<UserSelectionViewModel>();
            foreach (var userVM in GetLockedUserVMList().Where(u => u.IsSelected))
            {
                var userDir = userVM.User as UserDirectoryMember;

                // Rows that are not directory members, or that have an empty MemberGuid, are
                // skipped silently and stay in the list.
                if (userDir == null) continue;

                var userDirID = userDir.MemberGuid;

                if (userDirID == Guid.Empty) continue;

                var ret = await repository.ApiService.DeleteUserDirectoryMember(userDirID.ToString(), userID);
                if (ret.HasError || !ret.Result)
                {
                    // The progress dialog is closed before the error message and reopened
                    // afterwards, so the message is visible; the loop then continues with the next
                    // selected row.
                    await progressController.CloseAsync();

                    await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_UnableToDeleteBlockUser);
                    progressController = await DialogManager.ShowProgressAsync(Title, Strings.PeopleView_Group_RemovingUsers, false);
                    continue;
                }
                removedUsers.Add(userVM);

            }


            // Only rows the server confirmed are removed, and only after the loop, so the
            // enumeration above is not changed while it runs.
            foreach (var userVM in removedUsers)
            {
                RemoveFromUserList(userVM);
            }

            // After removal the count drops by the removed rows, so load-more still reaches the
            // remaining pages.
            UsersSearchResultCount -= removedUsers.Count;

            await progressController.CloseAsync();
        }


        private async Task MoveToAcquaintanceList()
        {
            // Unlike deletion, moving asks for no confirmation before it starts.
            var progressController = await DialogManager.ShowProgressAsync(Title, Strings.UserDirectory_MoveToAcquaintanceList, false);

            List<UserSelectionViewModel> movedUsers = new List<UserSelectionViewModel>();
            foreach (var userVM in GetLockedUserVMList().Where(u => u.IsSelected))
            {
                var director = (userVM.User as UserDirectoryMember);

                if (director == null || director.MemberGuid == Guid.Empty) continue;

                // The member is changed in place to request friendship and drop the block, and
                // that object is what ToUpdateMeta sends.
                director.RequestFriendship = true;
                director.RequestBlock = false;

                var ret = await repository.ApiService.EditUserDirectoryMember(director.ToUpdateMeta(), userID);
                // Conflict, invalid-ID and other failures each show their own message and skip the
                // row, which stays in the blocked list.
                if (ret.Exception is ConflictException)
                {
                    await progressController.CloseAsync();
                    await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_EmailAlreadyRegistered);
                    progressController = await DialogManager.ShowProgressAsync(Title, Strings.UserDirectory_MoveToAcquaintanceList, false);
                    continue;
                }
                if (ret.Exception is InvalidIDException)
                {
                    await progressController.CloseAsync();
                    await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_NotAllowedToEdit);
                    progressController = await DialogManager.ShowProgressAsync(Title, Strings.UserDirectory_MoveToAcquaintanceList, false);
                    continue;
                }
                
                if (ret.HasError || !ret.Result)
                {
                    await progressController.CloseAsync();

                    await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_FailedToMoveUserToBlock);
                    progressController = await DialogManager.ShowProgressAsync(Title, Strings.UserDirectory_MoveToAcquaintanceList, false);
                    continue;
                }
                movedUsers.Add(userVM);

            }


            foreach (var userVM in movedUsers)
            {
                RemoveFromUserList(userVM);
            }

            // Moved rows leave this list, so the total drops by the same number, as it does after
            // deletion.
            UsersSearchResultCount -= movedUsers.Count;

            await progressController.CloseAsync();
        }

        private async Task<MessageDialogResult> AskDeleteUserAsync()
        {
            // Animations are turned off and the buttons relabelled as delete and cancel for this
            // confirmation.
            var mySettings = new MetroDialogSettings()
            {
                AnimateHide = false,
                AnimateShow = false,
                AffirmativeButtonText = Strings.DeleteButtonText,
                NegativeButtonText = Strings.CancelButtonText
            };
            var result = await DialogManager.ShowMessageAsync(Strings.UserDirectory_AskDeleteUserInBlockList, MessageDialogStyle.AffirmativeAndNegative, mySettings);

            return result;
        }
    }

}
