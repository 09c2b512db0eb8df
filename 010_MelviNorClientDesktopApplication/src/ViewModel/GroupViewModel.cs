/*
 * A view model for one user group that loads its members from the group-detail API, filters them
 * by keyword, pages them into the bound `UserVMList`, and handles renaming, deleting, adding and
 * removing members and editing guests. `SearchGroupMembers` fills `groupUserList` with the full
 * filtered set and shows the first page; `LoadMoreUser` then grows the shown page from that same
 * set. `groupUserList` and `UserVMList` are the shared state: the first holds every match and the
 * second only what is shown, and removals update both. When adding users is enabled and the
 * keyword is an email with no matching user, `CheckGuest` puts a placeholder guest row at the top,
 * and selecting it adds that guest to the group.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Text;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.ViewModel;
using System.Windows.Input;
using MelviNor.Client.Desktop.Application.Resources;
using System.Windows.Threading;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.Utilities;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Model.Repository;
using System.Collections.ObjectModel;
using System.Windows.Data;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Utilities;
using System.Security.Cryptography;
using EventHandlerHelper = MelviNor.Client.Utilities.EventHandlerHelper;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class GroupViewModel : UserListSubViewModel, ISelectable
    {
        /// <summary>
        /// `groupUserList` holds every member that matched the last search, while `UserVMList`
        /// holds only the page shown so far; it stays null until a search returns a result.
        /// </summary>
        private IRepository repository;
        private string groupName;
        /// <summary>
        /// Edit buffer for the rename box, kept apart from `groupName` so a rename only takes
        /// effect after the API accepts it.
        /// </summary>
        private string tempName;
        private bool editMode;
        private bool addGroupFunction;
        private ICommand updateGroupName;
        private ICommand exitEditMode;
        private ICommand deleteList;
        private bool addUsersEnabled = false;
        private IEnumerable<UserSelectionViewModel> groupUserList;
        /// <summary>
        /// Placeholder row for an email keyword that matches no existing user; there is at most one
        /// at a time.
        /// </summary>
        private UserSelectionViewModel addGuestViewModel;

        public Guid GroupId { get; set; }
        /// <summary>
        /// Setting the name also updates `Title` and resets `TempName`, so the edit box shows the
        /// saved name afterwards.
        /// </summary>
        public string GroupName 
        { 
            get { return groupName; }
            set 
            { 
                SetProperty(ref groupName, value);
                Title = value;
                TempName = value;
                OnPropertyChanged("Title");
            } 
        }
        public string TempName 
        { 
            get { return tempName; }
            set
            {
                tempName = value;
                OnPropertyChanged("TempName");
            }
        }
        /// <summary>
        /// Mirrors into `GroupEditMode` and, on entering edit mode, reloads `TempName` from
        /// `GroupName`, which throws away any unsaved text from an earlier edit.
        /// </summary>
        public bool EditMode 
        { 
            get { return editMode; }
            set
            {
                editMode = value;
                GroupEditMode = editMode;
                OnPropertyChanged("EditMode");
                if (editMode)
                {
                    TempName = GroupName;
                }
            }
        }
        public bool AddGroupFunction 
        { 
            get { return addGroupFunction; }
            set { addGroupFunction = value; OnPropertyChanged("AddGroupFunction"); } 
        }

        /// <summary>
        /// Created lazily on first access; it submits whatever is in `TempName` at execution time.
        /// </summary>
        public ICommand UpdateGroupName
        {
            get
            {
                if (updateGroupName == null)
                    updateGroupName = new RelayCommand(p => UpdateGroup(TempName));
                return updateGroupName;
            }
        }

        /// <summary>
        /// Leaves edit mode without saving; the typed text stays in `TempName` until the next entry
        /// into edit mode resets it.
        /// </summary>
        public ICommand ExitEditMode
        {
            get
            {
                if (exitEditMode == null)
                {
                    exitEditMode = new RelayCommand(p => { EditMode = false; });
                }
                return exitEditMode;
            }
        }

        public event EventHandler RequestDelete;
        /// <summary>
        /// Only raises `RequestDelete`; it does not call `RemoveGroup` itself.
        /// </summary>
        public ICommand DeleteList
        {
            get
            {
                if (deleteList == null)
                {
                    deleteList = new RelayCommand(p =>
                    {
                        EventHandlerHelper.RaiseEvent(RequestDelete, this);
                    });
                }
                return deleteList;
            }
        }

        /// <summary>
        /// Raised only after the server accepted a rename and `GroupName` was updated.
        /// </summary>
        public event EventHandler UpdatedGroupName;

        /// <summary>
        /// Read live from the repository config on each access; a value of zero or less hides the
        /// add-guest option in the constructor.
        /// </summary>
        private int MaxGuestCount {get{return repository.ConfigModel.GuestUserLimit;}}

        /// <summary>
        /// Guards inserts and adds on `UserVMList` made by this class.
        /// </summary>
        private object tLock = new object();
        /// <summary>
        /// Page size used by `SearchGroupMembers` and `LoadMoreUser`.
        /// </summary>
        private int defaultPageSize = 50;
        public GroupViewModel(IRepository repo, Guid groupId, bool addUsersEnabled = false)
        {
            repository = repo;
            this.addUsersEnabled = addUsersEnabled;
            ShowDeleteOption = true;
            ShowOptionForSelectAll = true;
            ShowAddGuestOption = MaxGuestCount > 0;
            RemoveFromListTextOption = Resources.Strings.PeopleView_Option_RemoveFromThisGroup;
            GroupId = groupId;
            UpdateGuestDetailDone += groupViewModel_UpdateGuestDetailDone;
            // `Invoke` runs synchronously, so `UserVMList` exists on the dispatcher thread before
            // the constructor returns. `EnableCollectionSynchronization` lets WPF bindings accept
            // changes to it from other threads.
            this.GetDispatcher().Invoke(()=> 
            { 
                UserVMList = new ObservableCollection<UserSelectionViewModel>();
                BindingOperations.EnableCollectionSynchronization(UserVMList, new object());
            }, DispatcherPriority.DataBind);
        }
        /// <summary>
        /// Reads `groupUserList`, so it also returns selected members that are not yet paged into
        /// view. A search must have run first, because the field is null before then.
        /// </summary>
        public IEnumerable<UserSelectionViewModel> SelectedInList
        {
            get
            {
                return groupUserList.Where(u => u.IsSelected);
            }
        }
        /// <summary>
        /// Order matters: old rows are unhooked and cleared before the fetch, the count is set from
        /// the full match set, and handlers are hooked on every match, not just the first page.
        /// Only the first page is shown. For example, 120 matches set `UsersSearchResultCount` to
        /// 120 and show 50. A null result, from an API error or a superseded search, still runs
        /// `CheckGuest` and raises the load-finished event.
        /// </summary>
        public async Task SearchGroupMembers(string searchText)
        {
            UsersSearchResultCount = 0;
            ClearUserListInUI();
            groupUserList = await GetGroupMembers(searchText);
            UsersSearchResultCount = groupUserList == null ? 0 : groupUserList.Count();
            if (groupUserList == null)
            {
                CheckGuest(searchText);
                RaiseLoadFinishedEvent(true);
                return;
            }
            foreach (var userVM in groupUserList)
            {
                userVM.SelectionChanged += UserListSubViewModel_SelectionChanged;
                userVM.UpdateGuestDetailDone += UserListSubViewModel_UpdateGuestDetailDone;
            }
            AddToUserListInUI(groupUserList.Take(defaultPageSize));
            CheckGuest(searchText);
            RaiseLoadFinishedEvent(true);
        }

        /// <summary>
        /// Shows one more page each call by taking a longer prefix of `groupUserList`. For example,
        /// with 50 shown, page 2 gives `Take(100)`, and `AddToUserListInUI` skips the 50 already
        /// present. It stops once the shown count equals the result count.
        /// </summary>
        public void LoadMoreUser()
        {
            if (groupUserList == null)
            {
                return;
            }
            if (GetLockedUserVMList().Count() == UsersSearchResultCount)
            {
                return;
            }
            int pageNumber = (GetLockedUserVMList().Count() / defaultPageSize) + 1;
            AddToUserListInUI(groupUserList.Take(defaultPageSize * pageNumber));
        }

        /// <summary>
        /// Returns null when the API reports an error or a newer search has started in the
        /// meantime. The state token is taken before the await and checked after it, so stale
        /// results are dropped. An exception is logged, and the list built so far, which may be
        /// empty, is returned instead of null.
        /// </summary>
        private async Task<IEnumerable<UserSelectionViewModel>> GetGroupMembers(string keyWord)
        {
            List<UserSelectionViewModel> returnVMList = new List<UserSelectionViewModel>();
            try
            {
                UsersSearchResultCount = 0;
                SearchState.StateObject searchState = this.searchState.Create();
                AsyncResult<GroupMeta> result = await repository.ApiService.GetGroupDetail(GroupId.ToString());
                if (result.HasError)
                {
                    await TOErrorDialog.ShowError(this.Title, result.Exception);
                    return null;
                }
                if (!this.searchState.Check(searchState))
                {
                    return null;
                }
                // Members are merged into the repository's user list first, and matching runs over
                // what `AddOrUpdateList` returns, so the keyword filter is applied on the client
                // side.
                foreach (UserBase user in this.repository.UserListModel.AddOrUpdateList(result.Result.Members.Select(u => UserBase.FromMeta(u)).AsEnumerable()))
                {
                    if (user.Match(keyWord))
                    {
                        UserSelectionViewModel userVM = new UserSelectionViewModel(user);
                        if (userVM.User.UserType == UserType.Guest)
                        {
                            // Guests get inline edit controls, whose edits arrive later in
                            // `groupViewModel_UpdateGuestDetailDone`.
                            userVM.User.ShowGuestEditControls = true;
                        }
                        returnVMList.Add(userVM);
                    }
                }
            }
            catch (Exception e)
            {
                App.logger.ErrorFormat("Failed to get Group Members: {0} \r\n\t\t\t {1}", e.Message, e.StackTrace);
            }
            return returnVMList;
        }

        /// <summary>
        /// An empty name is ignored, and an unchanged name just leaves edit mode without any API
        /// call. On failure the view stays in edit mode with `TempName` kept, and a duplicate name
        /// gets its own message. Because the method is `async void`, callers cannot await it.
        /// </summary>
        public async void UpdateGroup(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                return;
            }
            if (groupName.Equals(this.groupName))
            {
                EditMode = false;
                return;
            }
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Title, Strings.UPDATING, false);

            AsyncResult<bool> result = await repository.ApiService.UpdateGroup(GroupId.ToString(), groupName);
            

            if (result.HasError || !result.Result)
            {
                await progressController.CloseAsync();
                if (result.Exception!=null && result.Exception is DuplicatedNameException)
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_DuplicateErrorOnUpdatingGroup, MessageDialogStyle.Affirmative);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_ErrorOnUpdatingGroup, MessageDialogStyle.Affirmative);
                }
                return;
            }
            // The name is committed only after server success; the setter also refreshes `Title`
            // and `TempName`.
            GroupName = groupName;
            await progressController.CloseAsync();
            EditMode = false;
            EventHandlerHelper.RaiseEvent(UpdatedGroupName, this);
        }

        /// <summary>
        /// Returns true only when the call succeeded and the server returned true. It does not
        /// change the member lists.
        /// </summary>
        public async Task<bool> RemoveGroup()
        {
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Title, Resources.Strings.Deleting, false);
            AsyncResult<bool> result = await repository.ApiService.RemoveGroup(GroupId.ToString());
            if (result.HasError || !result.Result)
            {
                await progressController.CloseAsync();
                await DialogManager.ShowMessageAsync(Resources.Strings.ParticipantsList_ErrorOnDeletingGroup, MessageDialogStyle.Affirmative);
                return false;
            }
            await progressController.CloseAsync();
            return true;
        }

        /// <summary>
        /// Members are added one API call at a time. Entries already in `groupUserList` with
        /// `IsAdded` set are skipped, and failures do not stop the loop. For example, if A is added
        /// and B fails, `addedUserToGroup` is true and the message lists "\r\n - B".
        /// </summary>
        public async Task AddUsersToGroup(List<UserSelectionViewModel> userVMs, string keyWord)
        {
            if (userVMs == null || !userVMs.Any()) { return; }
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Title, Resources.Strings.PeopleView_AddingUsers, false);
            bool addedUserToGroup = false;
            List<string> addMemberFailed = new List<string>();
            StringBuilder errorMessage = new StringBuilder();
            foreach (var userVM in userVMs)
            {
                if (groupUserList != null && groupUserList.Any(u => u.User.IsIdentical(userVM.User) && u.IsAdded)) { continue; }
                AsyncResult<UserMeta> result = await repository.ApiService.AddGroupMember(this.GroupId.ToString(), userVM.User.ToMeta());
                if (result.HasError)
                {
                    string failedName = userVM.User.DisplayName;
                    addMemberFailed.Add(failedName);
                    errorMessage.Append("\r\n - ").Append(failedName);
                    continue;
                }
                UserBase user = UserBase.FromMeta(result.Result);
                // Prefers the instance already in the repository, so every view shares one object
                // for the user. A new regular user is re-fetched for full detail and only cached
                // if that fetch succeeds; a new guest is cached as returned.
                UserBase existing = repository.UserListModel.UserList.FirstOrDefault(x => x.Equals(user));
                if (existing != null)
                {
                    user = existing;
                }
                else if (user is User)
                {
                    AsyncResult<UserMeta> detail = await repository.ApiService.GetUser(user.ID.ToString(), true);
                    if (!detail.HasError)
                    {
                        user = UserBase.FromMeta(detail.Result);
                        repository.UserListModel.AddOrUpdateList(new List<UserBase>() { user });
                    }
                }
                else if (user is Guest)
                {
                    repository.UserListModel.AddOrUpdateList(new List<UserBase>() { user});
                }
                addedUserToGroup = true;
            }
            // Runs after every add attempt, whether it succeeded or not, so the placeholder is
            // either removed or deselected.
            CleanUpAddGuestOption();
            // Raised only if at least one member was actually added.
            if (addedUserToGroup) { RaiseLoadFinishedEvent(false); }

            await progressController.CloseAsync();
            
            if (addMemberFailed.Any())
            {
                // The guest wording is used only when every requested entry is a guest; any mix
                // uses the user wording.
                if (userVMs.All(uvm=> { return uvm.User.UserType == UserType.Guest;}))
                {
                    await DialogManager.ShowMessageAsync(string.Format(Resources.Strings.PeopleView_Group_ErrorinAddingGuest, errorMessage), MessageDialogStyle.Affirmative);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(string.Format(Resources.Strings.PeopleView_Group_ErrorinAddingUser, errorMessage), MessageDialogStyle.Affirmative);
                }
            }
        }

        /// <summary>
        /// Works on every selected entry in `groupUserList`, including rows not yet paged in, and
        /// skips entries whose ID is empty. On a failure, the progress dialog is closed so the
        /// error can show and is then reopened for the remaining members. Rows are taken out of the
        /// lists only after all API calls finish, and the count is then recomputed from entries
        /// with `IsAdded` set.
        /// </summary>
        public async Task RemoveSelectedMembers()
        {
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(Title, Resources.Strings.PeopleView_Group_RemovingUsers, false);
            List<UserSelectionViewModel> removedUsers = new List<UserSelectionViewModel>();
            foreach (UserSelectionViewModel userVM in groupUserList.Where(u=>u.IsSelected))
            {
                Guid id = userVM.User.ID;
                string userName = userVM.User.DisplayName;
                if (id == Guid.Empty) { continue; }
                AsyncResult<bool> result = await repository.ApiService.RemoveGroupMember(GroupId.ToString(), id.ToString());
                if (result.HasError || !result.Result)
                {
                    await progressController.CloseAsync();
                    await DialogManager.ShowMessageAsync(string.Format(Resources.Strings.PeopleView_Group_ErrorinRemovingUser, userName), MessageDialogStyle.Affirmative);
                    progressController = await DialogManager.ShowProgressAsync(Title, Resources.Strings.PeopleView_Group_RemovingUsers, false);
                    continue;
                }
                removedUsers.Add(userVM);
            }
            foreach (UserSelectionViewModel userVM in removedUsers)
            {
                RemoveFromUserListInUI(userVM);
            }
            UsersSearchResultCount = groupUserList.Count(u => u.IsAdded);
            await progressController.CloseAsync();
        }

        /// <summary>
        /// Offers a guest placeholder only when adding users is enabled, the keyword is a valid
        /// email, the user count for it is zero and no guest in the group has that email (compared
        /// case-insensitively). It does nothing when `groupUserList` is null. An earlier
        /// placeholder is removed before the new one is inserted at index 0.
        /// </summary>
        public async void CheckGuest(string keyWord)
        {
            if(!addUsersEnabled) { return; }
            if (!RegexValidation.IsValidEmailNoASCII(keyWord)) { return; }
            AsyncResult<int> result = await repository.ApiService.GetUserCount(null, null, null, keyWord);
            if(result.HasError || result.Result > 0) { return; }
            if(groupUserList != null && !groupUserList.Any(u=>u.User is Guest && u.User.Email.ToLower().Equals(keyWord.ToLower())))
            {
                if(addGuestViewModel!=null)
                {
                    RemoveFromUserListInUI(addGuestViewModel);
                    addGuestViewModel.SelectionChanged -= addGuestViewModel_SelectionChanged;
                    addGuestViewModel = null;
                }
                addGuestViewModel = new UserSelectionViewModel(new Guest(keyWord));
                // `IsAdded` is false so this row is not treated as an existing member by the
                // duplicate checks.
                addGuestViewModel.IsAdded = false;
                addGuestViewModel.SelectionChanged += addGuestViewModel_SelectionChanged;
                addGuestViewModel.SelectionChanged += UserListSubViewModel_SelectionChanged;
                addGuestViewModel.UpdateGuestDetailDone += UserListSubViewModel_UpdateGuestDetailDone;
                InsertToUserListInUI(addGuestViewModel, 0);
            }
        }
        /// <summary>
        /// Selecting the placeholder adds that guest at once; deselecting it does nothing.
        /// </summary>
        private async void addGuestViewModel_SelectionChanged(object sender, bool e)
        {
            if(e)
            {
                await AddUsersToGroup(new List<UserSelectionViewModel>() {addGuestViewModel },addGuestViewModel.User.Email);
            }
        }
        /// <summary>
        /// Null temp values count as empty strings. If neither name nor email changed, nothing
        /// happens. An invalid email, or a failed update, puts the temp fields back to the guest's
        /// stored values. The sender is cast to `Guest`, so only guest rows are expected here.
        /// </summary>
        private async void groupViewModel_UpdateGuestDetailDone(object sender, UserSelectionViewModel e)
        {
            string name = string.IsNullOrEmpty(e.User.TempName) ? "" : e.User.TempName;
            string email = string.IsNullOrEmpty(e.User.TempEmail) ? "" : e.User.TempEmail;
            string contactID = e.User.ID.ToString();
            Guest user = e.User as Guest;
            if(name.Equals(e.User.DisplayName) && email.Equals(e.User.Email)) { return; }
            if (!RegexValidation.IsValidEmailNoASCII(email))
            {
                await DialogManager.ShowMessageAsync(Resources.Strings.InvalidEmailAddressLabelText, MessageDialogStyle.Affirmative);
                e.User.TempEmail = user.Email;
                e.User.TempName = user.Name;
                return;
            }
            ProgressDialogController progressController = await DialogManager.ShowProgressAsync(e.User.DisplayName, Strings.UPDATING, false);
            AsyncResult<bool> result = await repository.ApiService.UpdateGuest(name, email, contactID);
            if (result.HasError || !result.Result)
            {
                await progressController.CloseAsync();
                if (result.Exception != null && result.Exception is DuplicatedNameException)
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_DuplicateErrorOnUpdatingGuest, MessageDialogStyle.Affirmative);
                }
                else
                {
                    await DialogManager.ShowMessageAsync(Strings.PeopleView_ErrorOnUpdatingGuest, MessageDialogStyle.Affirmative);
                }
                e.User.TempEmail = user.Email;
                e.User.TempName = user.Name;
                return;
            }
            // Stored values change only after the server confirms the update.
            user.Name = name;
            user.Email = email;
            await progressController.CloseAsync();
        }
        /// <summary>
        /// If the placeholder's guest is now a member, the row is removed and its add handler
        /// detached. Otherwise it is only deselected so it can be chosen again; if that raises
        /// `SelectionChanged`, the add handler ignores the false value.
        /// </summary>
        private void CleanUpAddGuestOption()
        {
            if (!addUsersEnabled) { return; }
            if (addGuestViewModel == null) { return; }
            if (groupUserList.Any(u=>u.User.IsIdentical(addGuestViewModel.User) && u.IsAdded))
            {
                RemoveFromUserListInUI(addGuestViewModel);
                addGuestViewModel.SelectionChanged -= addGuestViewModel_SelectionChanged;
                addGuestViewModel = null;
                return;
            }
            addGuestViewModel.IsSelected = false;
        }

        /// <summary>
        /// `ToList` forces the lazy `Select` to run its assignments. Both the shown page and the
        /// full match set are selected, so unpaged members are included.
        /// </summary>
        public void SelectAllGroupUsers()
        {
            if(groupUserList == null) { return; }
            if(groupUserList.Count() == 0) { return; }
            GetLockedUserVMList().Select(u => u.IsSelected = true).ToList();
            groupUserList.Select(gu => gu.IsSelected = true).ToList();
        }
        public void DeselectAllGroupUsers()
        {
            if (groupUserList == null) { return; }
            if (groupUserList.Count() == 0) { return; }
            GetLockedUserVMList().Select(u => u.IsSelected = false).ToList();
            groupUserList.Select(gu => gu.IsSelected = false).ToList();
        }
        /// <summary>
        /// Returns an empty list instead of null before the first search.
        /// </summary>
        public IEnumerable<UserSelectionViewModel> GroupUserLists()
        {
            if(groupUserList == null) { return new List<UserSelectionViewModel>(); }
            return groupUserList;
        }
        /// <summary>
        /// Handlers are detached before clearing so discarded rows stop calling into this view
        /// model. When no search has returned yet, it returns early without calling
        /// `ClearUserList`.
        /// </summary>
        protected void ClearUserListInUI()
        {
            if (groupUserList == null) { return; }
            foreach (var userVM in groupUserList)
            {
                userVM.SelectionChanged -= UserListSubViewModel_SelectionChanged;
                userVM.UpdateGuestDetailDone -= UserListSubViewModel_UpdateGuestDetailDone;
            }
            ClearUserList();
        }
        /// <summary>
        /// Skips users already shown with `IsAdded` set, which lets `LoadMoreUser` pass an
        /// ever-longer prefix and only append the new rows.
        /// </summary>
        protected void AddToUserListInUI(IEnumerable<UserSelectionViewModel> userVMs)
        {
            if (userVMs == null) { return; }
            foreach(var userVM in userVMs)
            {
                if (GetLockedUserVMList().Any(u=>u.User.IsIdentical(userVM.User) && u.IsAdded)) { continue; }
                lock (tLock)
                {
                    UserVMList.Add(userVM);
                }
            }
        }
        /// <summary>
        /// `groupUserList` is rebuilt as a new list without the entry and assigned back, and the
        /// base class then removes the row from the shown list. A search must have returned first,
        /// since `ToList` needs a non-null source.
        /// </summary>
        protected void RemoveFromUserListInUI(UserSelectionViewModel userVM)
        {
            List<UserSelectionViewModel> groupUserList = this.groupUserList.ToList();
            groupUserList.Remove(userVM);
            this.groupUserList = groupUserList;
            RemoveFromUserList(userVM);
        }
        /// <summary>
        /// `CheckGuest` uses position 0 to put the placeholder at the top.
        /// </summary>
        protected void InsertToUserListInUI(UserSelectionViewModel userVM, int position)
        {
            if(userVM == null) { return; }
            lock(tLock)
            {
                UserVMList.Insert(position, userVM);
            }
        }
    }
}
