/*
 * Shows the acquaintance list for the profile user's ID, fetched from the server page by page, and
 * lets the user add, edit, delete or block members from it. A full load first asks the server for
 * the total count, then fetches pages of defaultPageSize rows; the page number comes from how many
 * rows are already shown. UsersSearchResultCount and canGetMoreUsers together decide whether the
 * load-more command fetches anything. A search reloads the list, pulls every remaining server
 * page, filters the rows locally with Match, and then pages through that filtered list instead of
 * the server. Add, delete and block call the API once per member, show progress and error dialogs,
 * and then adjust the shown rows and the total.
 */
#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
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
using MelviNor.Client.Utilities;

#endregion

namespace MelviNor.Client.Desktop.Application.ViewModel
{
	/// <summary>
	/// In add-participant mode the delete option is hidden, a newly added member is inserted at the
	/// top instead of reloading the list, and each completed load raises the load-finished event.
	/// </summary>
	internal class AcquaintanceUserListViewModel : UserDirectoryListSubViewModel
	{
		#region Events

		/// <summary>
		/// Raised only in add-participant mode, after a new member was created on the server, with
		/// that member carrying the GUID the server returned.
		/// </summary>
		public event EventHandler<UserDirectoryMember> AddedUsersInList;

		#endregion

		private bool IsAddParticipantMode { get; set; }

		protected IRepository repository;
		protected bool canGetMoreUsers;
		/// <summary>
		/// Profile user's ID as text, passed to each directory API call made here.
		/// </summary>
		protected string userID;
		/// <summary>
		/// Rows per server page and per slice of search results; the constructor replaces the 20.
		/// It must be non-zero, because page numbers are computed by dividing by it.
		/// </summary>
		protected int defaultPageSize = 20;

		public AcquaintanceUserListViewModel(IRepository repo, int defaultPageSize, bool isAddParticipantMode = false)
		{
			repository = repo;
			this.defaultPageSize = defaultPageSize;
			IsAddParticipantMode = isAddParticipantMode;
			ShowDeleteOption = !isAddParticipantMode;
			Title = Strings.UserDirectory_AcquaintanceListLabel;
			// The ID is read once, so this view model keeps using the profile that was loaded when
			// it was built.
			userID = repo.ProfileModel.UserProfile.ID.ToString();
			SearchControlViewModel = new SearchUserControlViewModel(false,
						new DateTime(2000,1,1),
						DateTime.Today.AddYears(10),
						3) { InputMemo = Strings.PeopleView_SearchUsers };
			//  so that collection be synchronizated properly
			this.GetDispatcher().Invoke(() =>
			{
				UserVMList = new ObservableCollection<UserSelectionViewModel>();
				// A fresh lock object is registered so WPF bindings see changes made to UserVMList
				// from non-UI threads; both steps run through the dispatcher's Invoke at DataBind
				// priority.
				BindingOperations.EnableCollectionSynchronization(UserVMList, new object());
			}, DispatcherPriority.DataBind);
			SearchControlViewModel.SearchExecuted += SearchControlViewModel_SearchExecuted;

		}

		public SearchUserControlViewModel SearchControlViewModel { get; private set; }


		#region AddEditAcquaintanceUser
		private AddEditUserDirectoryMemberViewModel addEditAcquaintanceUser;
		public AddEditUserDirectoryMemberViewModel AddEditAcquaintanceUser
		{
			get { return addEditAcquaintanceUser; }
			set
			{
				addEditAcquaintanceUser = value;
				OnPropertyChanged("AddEditAcquaintanceUser");
			}
		}
		#endregion

		#region IsExecuting
		private bool isExecuting;
		public bool IsExecuting
		{
			get
			{
				return isExecuting;
			}
			set
			{
				isExecuting = value;
				OnPropertyChanged("IsExecuting");
			}
		}
		#endregion

		#region AddCommand
		private RelayCommand addCommand;
		public System.Windows.Input.ICommand AddCommand
		{
			get
			{
				// Each add starts from a blank member that requests friendship, and the completion
				// handler is attached to every new panel view model.
				if (null == addCommand)
					addCommand = new RelayCommand(p =>
					{
						var user = new UserDirectoryMember
						{
							RequestFriendship = true
						};

						AddEditAcquaintanceUser = new AddEditUserDirectoryMemberViewModel(user, false, true)
						{
							PanelTitle = Strings.UserDirectory_AddAcquiantanceLabel,
							IsVisible = true
						};

						AddEditAcquaintanceUser.AddEditUserInfoEventDone += AddEditAcquaintanceUser_AddEditUserInfoEventDone;
					});
				return addCommand;
			}
		}
		#endregion

		#region EditCommand
		private RelayCommand editCommand;
		public System.Windows.Input.ICommand EditCommand
		{
			get
			{
				if (null == editCommand)
					editCommand = new RelayCommand(p =>
					{
						var user = (p as UserSelectionViewModel).User as UserDirectoryMember;
						if (null == user) return;

						// The panel works on the object returned by Clone rather than on the
						// listed instance.
						user = (UserDirectoryMember)user.Clone();

						AddEditAcquaintanceUser = new AddEditUserDirectoryMemberViewModel(user, true, true);
						AddEditAcquaintanceUser.PanelTitle = Strings.UserDirectory_EditAcquintanceLabel;
						AddEditAcquaintanceUser.IsVisible = true;
						AddEditAcquaintanceUser.AddEditUserInfoEventDone += AddEditAcquaintanceUser_AddEditUserInfoEventDone;
					});
				return editCommand;
			}
		}
		#endregion

		#region DeleteCommand
		private bool isDeleting;
		private RelayCommand deleteCommand;
		public System.Windows.Input.ICommand DeleteCommand
		{
			get
			{
				if (null == deleteCommand)
					deleteCommand = new RelayCommand(
						async p =>
						{
							isDeleting = true;
							await RemoveMemberInList();
							isDeleting = false;
						},
						p =>
						{
							// Delete and move-to-block each refuse to run while either one is in
							// progress, and both need at least one selected row.
							if (isDeleting) return false;
							if (isMovingUsers) return false;
							return UserVMList.Any(u => u.IsSelected);
						});
				return deleteCommand;
			}

		}
		#endregion

		#region LoadMoreUsers
		private System.Windows.Input.ICommand loadMoreUsers;
		public System.Windows.Input.ICommand LoadMoreUsers
		{
			get { return null != loadMoreUsers ? loadMoreUsers : loadMoreUsers = new RelayCommand(async p =>
			{
				// canGetMoreUsers is false until a load finds more rows on the server, or in the
				// search results, than are shown. The current search text decides which of the two
				// is paged.
				if (CanGetMoreUsers())
				{
					IsExecuting = true;
					await ToLoadMoreUsers(SearchControlViewModel.SearchText);
					IsExecuting = false;
				}
			}); }
		}
		#endregion

		#region MoveToBlockCommand
		private bool isMovingUsers;
		private RelayCommand moveToBlockCommand;
		public System.Windows.Input.ICommand MoveToBlockCommand
		{
			get
			{
				if (null == moveToBlockCommand)
					moveToBlockCommand = new RelayCommand(
						async p =>
						{
							isMovingUsers = true;
							await MoveToBlockList();
							isMovingUsers = false;
						},
						p =>
						{
							if (isMovingUsers) return false;
							if (isDeleting) return false;
							return UserVMList.Any(u => u.IsSelected);
						});
				return moveToBlockCommand;
			}

		}
		#endregion

		/// <summary>
		/// The exception is caught here because the handler is async void, so no caller awaits it.
		/// </summary>
		private async void SearchControlViewModel_SearchExecuted(object sender, SearchInfo searchTerm)
		{
			// The failure is recorded here and the message is shown after the catch block.
			Exception ex = null;
			try
			{
				await SearchAcquaintanceUsers(searchTerm.Term);
			}
			catch(Exception exc)
			{
				ex = exc;
			}

			if (ex != null)
			{
				await DialogManager.ShowMessageAsync(string.Format("{0} {1}", Strings.SearchResultLabelText, Strings.UNKNOWN_ERROR));
			}
		}

		/// <summary>
		/// Runs when the add/edit panel finishes. It saves the member through the API, shows a
		/// progress dialog while the call runs, and refreshes the list when the call succeeds.
		/// </summary>
		private async void AddEditAcquaintanceUser_AddEditUserInfoEventDone(object sender, UserDirectoryMemberArgs args)
		{
			var hasError = false;
			ProgressDialogController progressController;
			if(args.IsEditing)
			{
				progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.UPDATING, false);
				AsyncResult<bool> res = await repository.ApiService.EditUserDirectoryMember(args.User.ToUpdateMeta(), userID);
				// On error the progress dialog is closed before the message is shown; on success
				// it is closed once further down.
				if (res.HasError)
				{
					await progressController.CloseAsync();
					hasError = res.HasError;
					await DisplayEditErrorMessage(res);
				}
				if (!hasError) await progressController.CloseAsync();
			}
			else
			{
				progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.PeopleView_AddingUsers, false);
				AsyncResult<string> res = await DoCallAddUserDirectory(args.User);
				if (res.HasError)
				{
					await progressController.CloseAsync();

					hasError = res.HasError;
		
					await DisplayAddErrorMessage(res);
				} 
				else 
				{
					args.User.IsForParticipant = true;
					// The string returned by the add call is parsed as the member's GUID and also
					// becomes its ID; the Guid constructor throws if the text is not a GUID.
					args.User.MemberGuid = new Guid(res.Result.ToUpperInvariant());
					args.User.ID = args.User.MemberGuid;
				}
				if (!hasError) await progressController.CloseAsync();
			}

			// On error the method returns before hiding the panel, so the panel stays open.
			if (hasError) return;

			AddEditAcquaintanceUser.IsVisible = false;

			// In add-participant mode a new member goes to the top of the list and is announced.
			// Edits, and adds outside that mode, reload the list from page one.
			if (IsAddParticipantMode && !args.IsEditing)
			{
				var item = new UserSelectionViewModel(args.User);
				InsertToUserList(item, 0);

				EventHandlerHelper.RaiseEvent(AddedUsersInList, this, args.User);
			}
			else
			{
				await LoadAcquaintanceMembers();
			}
		}

		/// <summary>
		/// Adds each listed member as an acquaintance and keeps going after failures. Only the last
		/// error is shown, once all calls are done. It returns false if any call failed; items that
		/// are not UserDirectoryMember are skipped, and an empty list returns true.
		/// </summary>
		internal async Task<bool> DoAddUserInAcquaintance(List<UserSelectionViewModel> user)
		{
			var progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.PeopleView_AddingUsers, false);
			var hasError = false;
			AsyncResult<string> errMsg = null;

			foreach (var u in user)
			{
				var usr = u.User as UserDirectoryMember;
				if (null == usr) continue;

				usr.RequestFriendship = true;
				AsyncResult<string> res = await DoCallAddUserDirectory(usr);
				if (res.HasError)
				{
				    hasError = true;
				    errMsg = res;
				}
			}

			await progressController.CloseAsync();
			if (hasError)
			{
				await this.DisplayAddErrorMessage(errMsg);
				return false;
			} 
			return true;
		}

		/// <summary>
		/// Clears the search text first so the reload and later load-more calls page the server
		/// rather than stale search results.
		/// </summary>
		public override async void OnActive()
		{
			SearchControlViewModel.SearchText = string.Empty;
			await LoadAcquaintanceMembers();
			base.OnActive();
		}

		/// <summary>
		/// Empties the shown rows, the snapshot and the repository's user list, then fetches the
		/// count and page one.
		/// </summary>
		private async Task LoadAcquaintanceMembers()
		{
			IsExecuting = true;
			ClearUserList();
			userListBeforeSearch.Clear();

			repository.UserListModel.UserList.Clear();
			var users = await GetAcquaintanceMembers();

			// Null means the count or the page request failed. IsExecuting is cleared here because
			// AddUsersInList, which normally clears it, is skipped.
			if (null == users)
			{
				IsExecuting = false;
				return;
			}

			AddUsersInList(users);
		}
		/// <summary>
		/// Every row that matched the last search; load-more slices it while search text is
		/// present.
		/// </summary>
		private ObservableCollection<UserSelectionViewModel> searchedUserList = new ObservableCollection<UserSelectionViewModel>();
		/// <summary>
		/// Copy of the rows shown after the last AddUsersInList call.
		/// </summary>
		private ObservableCollection<UserSelectionViewModel> userListBeforeSearch = new ObservableCollection<UserSelectionViewModel>();
		#region Search Users
		public async Task SearchAcquaintanceUsers(string searchText)
		{
			IsExecuting = true;

			// The Check further down compares this state with the current one before any results
			// are shown.
			var searchState = this.searchState.Create();

			if (string.IsNullOrEmpty(searchText))
			{
				await LoadAcquaintanceMembers();
				searchedUserList.Clear();
				return;
			}

			await LoadAcquaintanceMembers();
			// Here the value is still the server total: -1 after a failed count request, 0 for an
			// empty list; both end the search.
			if (UsersSearchResultCount <= 0)
			{
				IsExecuting = false;
				return;
			}
            tmpListCount = GetLockedUserVMList().Count();
            // Pulls pages until every server row is loaded, and stops early if a page adds
            // nothing. Example: total 45 with page size 20 loads 20 rows, then pages 2 and 3 bring
            // 40 and then 45.
            while (GetLockedUserVMList().Count() != UsersSearchResultCount)
            {
                var users = await GetAcquaintanceUserList();
                AddUsersInList(users);
                if (tmpListCount == GetLockedUserVMList().Count())
                {
                    break;
                }
                tmpListCount = GetLockedUserVMList().Count();
            }


            // Filtering runs on a pool thread, but Task.WaitAll blocks the calling thread until it
            // finishes.
            Task.WaitAll(Task.Factory.StartNew(() =>
			{
				searchedUserList.Clear();

				var list = GetLockedUserVMList();
				foreach (var r in list.Where(u => u.User.Match(searchText)))
				{
					searchedUserList.Add(r);
				}
			}));

			if (null == searchedUserList)
			{
				IsExecuting = false;
				return;
			}
				

			// A newer search has replaced this one, so its results are dropped.
			if (!this.searchState.Check(searchState)) { return; }

			ClearUserList();
			// From here the total is the match count, so paging runs over searchedUserList.
			// Example: 25 matches with page size 20 show 20 rows and leave load-more enabled for
			// the last 5.
			UsersSearchResultCount = searchedUserList.Count;
		    var viewUsers = searchedUserList.Take(defaultPageSize)?.ToList();
            AddUsersInList(viewUsers);
			IsExecuting = false;
		}
		#endregion

		/// <summary>
		/// Resets the total to -1 and turns paging off before asking for the count. It returns null
		/// on a failed count, an empty list for zero members, and otherwise page one, since the
		/// list was cleared before.
		/// </summary>
		private async Task<IEnumerable<UserSelectionViewModel>> GetAcquaintanceMembers()
		{
			UsersSearchResultCount = -1;
			this.canGetMoreUsers = false;

			AsyncResult<int> result = await repository.ApiService.GetUserDirectoryAcquaintanceMembersCount(userID);

			if (result.HasError) return null;

			if (0 == result.Result)
			{
                UsersSearchResultCount = 0;
                return new List<UserSelectionViewModel>();
			}
			else
			{
				UsersSearchResultCount = result.Result;
				return await GetAcquaintanceUserList();
			}
		}

		public bool CanGetMoreUsers()
		{
			return this.canGetMoreUsers;
		}

		/// <summary>
		/// Without search text the next server page is fetched; with it, the next slice of the
		/// search results is taken. A null page, from a failed request, adds nothing.
		/// </summary>
		public async Task ToLoadMoreUsers(string searchText)
		{
			IEnumerable<UserSelectionViewModel> users = new ObservableCollection<UserSelectionViewModel>();

			if (string.IsNullOrEmpty(searchText))
			{
				users = await this.GetAcquaintanceUserList();
			}
			else
			{
				users = GetSearchedAcquaintanceUserList(searchText);
			}

			if (users == null) return;
		    
			AddUsersInList(users);
		}

		private IEnumerable<UserSelectionViewModel> GetSearchedAcquaintanceUserList(string searchText)
		{
			// Example: 20 rows shown with page size 20 gives page 1, so the slice holds matches 20
			// to 39.
			var page = (GetLockedUserVMList().Count()) / defaultPageSize;
			return searchedUserList.Skip(page * defaultPageSize).Take(defaultPageSize).ToList();
		}

		/// <summary>
		/// Appends the rows, then recomputes canGetMoreUsers as total greater than rows shown; a
		/// total of -1 or 0 turns paging off.
		/// </summary>
		private void AddUsersInList(IEnumerable<UserSelectionViewModel> users)
		{
            AddToUserList(users);
            canGetMoreUsers = UsersSearchResultCount > GetLockedUserVMList().Count();
			IsExecuting = false;

			this.userListBeforeSearch.Clear();
			foreach (var user in GetLockedUserVMList())
			{
				userListBeforeSearch.Add(user);
			}

			if (IsAddParticipantMode)
			{
				RaiseLoadFinishedEvent(false);
			}
		}

		private async Task<IEnumerable<UserSelectionViewModel>> GetAcquaintanceUserList()
		{
			// The server page is 1-based and follows the rows shown. Example: 40 rows shown with
			// page size 20 requests page 3.
			int page = (GetLockedUserVMList().Count() / defaultPageSize) + 1;

			AsyncResult<IEnumerable<UserDirectoryMemberMeta>> result = await repository.ApiService.GetUserDirectoryAcquaintanceMember(userID, page, defaultPageSize);
			if (result.HasError)
			{
				await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_GetAcquaintanceUserList);
				return null;
			}

			if (result.Result == null) return null;

			// The members go through repository.UserListModel.AddOrUpdateList, and each one it
			// returns is wrapped as a row.
			var users = repository.UserListModel.AddOrUpdateList(result.Result.Select(u => UserDirectoryMember.FromMeta(u, this.IsAddParticipantMode)));
			var viewUsers= new List<UserSelectionViewModel>();
			foreach (var user in users)
			{
				var viewUser=new UserSelectionViewModel(user);
				viewUsers.Add(viewUser);
			}

			return viewUsers;
		}

        /// <summary>
        /// Row count before each extra fetch in the search loop, used to spot a fetch that added
        /// nothing.
        /// </summary>
        private int tmpListCount;

        #region Move to block
        /// <summary>
        /// Deletes each selected member that has a GUID, after the user confirms. A failure closes
        /// the progress dialog, shows a message, reopens the dialog and goes on with the next
        /// member.
        /// </summary>
        private async Task RemoveMemberInList()
		{
			var confirm = await AskDeleteUserAsync();
			if (confirm == MessageDialogResult.Negative)  return;

			var progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.PeopleView_Group_RemovingUsers, false);

			var removedUsers = new List<UserSelectionViewModel>();
			foreach (var userVM in GetLockedUserVMList().Where(u => u.IsSelected))
			{
                var dum =userVM.User as UserDirectoryMember;
                if (dum != null)
                {
                    var guid = dum.MemberGuid;
                    if (guid != Guid.Empty)
                    {
                        var result = await repository.ApiService.DeleteUserDirectoryMember(guid.ToString(), userID);
                        if (result.HasError || result.Result == false)
                        {
                            await progressController.CloseAsync();
                            await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_UnableToDeleteMember);

                            progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.PeopleView_Group_RemovingUsers, false);
                        }
                        else
                        {
                            removedUsers.Add(userVM);
                        }
                    }
                }
			}

			// Rows are collected during the loop and removed only afterwards, so the selection
			// being enumerated is not changed while it is read.
			foreach (var user in removedUsers)
			{
				RemoveFromUserList(user);
			}
			// The total drops by the removed rows, so paging does not expect them from the server.
			UsersSearchResultCount -= removedUsers.Count;

			await progressController.CloseAsync();
		}

		/// <summary>
		/// Marks each selected member as blocked rather than friended and saves it. Each failure
		/// gets its own message, and only rows saved successfully leave the list.
		/// </summary>
		private async Task MoveToBlockList()
		{
			var progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.UserDirectory_InProgress, false);

			var movedUsers = new List<UserSelectionViewModel>();
			foreach (var userVM in GetLockedUserVMList().Where(u => u.IsSelected))
			{
				var user = userVM.User as UserDirectoryMember;
				if (null == user || user.MemberGuid == Guid.Empty) continue;

				user.RequestFriendship = false;
				user.RequestBlock = true;

				AsyncResult<bool> result = await repository.ApiService.EditUserDirectoryMember(user.ToUpdateMeta(), userID);

				// Conflict and invalid-ID errors get their own messages; any other error, or a
				// false result, gets the generic move failure.
				if (result.Exception is ConflictException)
				{
					await progressController.CloseAsync();
					await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_EmailAlreadyRegistered);
					progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.UserDirectory_InProgress, false);
				}
				else if (result.Exception is InvalidIDException)
				{
					await progressController.CloseAsync();
					await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_NotAllowedToEdit);
					progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.UserDirectory_InProgress, false);
				}
				else if (result.HasError || result.Result == false)
				{
					await progressController.CloseAsync();
					await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_FailedToMoveUserToBlock);
					progressController = await DialogManager.ShowProgressAsync(this.Title, Strings.UserDirectory_InProgress, false);
				}
				else
				{
					movedUsers.Add(userVM);
				}
			}

			foreach (var user in movedUsers)
			{
				RemoveFromUserList(user);
			}
			UsersSearchResultCount -= movedUsers.Count;

			await progressController.CloseAsync();
		}
		#endregion


		#region API call
		/// <summary>
		/// Sends the member's add form with the profile user's ID; on success the result text is
		/// the new member's GUID.
		/// </summary>
		private async Task<AsyncResult<string>> DoCallAddUserDirectory(UserDirectoryMember user)
		{
			return await repository.ApiService.AddUserDirectoryMember(user.ToAddMeta(), userID);
		}

		/// <summary>
		/// Only the conflict exception is told apart by its cause; every other error shows the
		/// generic adding message.
		/// </summary>
		private async Task DisplayAddErrorMessage(AsyncResult<string> responseResult)
		{
			if (responseResult.Exception is AddUserDirectoryConflictException)
			{
				var ex = responseResult.Exception as AddUserDirectoryConflictException;
				if (ex != null)
				{
					// The server cause is compared case-insensitively. Any cause other than the
					// default one (already an acquaintance) is reported as already blocked.
					string errMsg = (ex.ExceptionData.cause.ToLower() == AddUserDirectoryConflictCause.@default.ToString().ToLower()) ?
													Strings.UserDirectory_Err_EmailAlreadyInAcquaintance : Strings.UserDirectory_Err_EmailAlreadyInBlock;
					await DialogManager.ShowMessageAsync(errMsg);
				}
					
			}
			else
			{
				await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_AddingAcquaintance);
			}
		}

		/// <summary>
		/// Matches the error mapping used by MoveToBlockList, except that the fallback message is
		/// about updating details.
		/// </summary>
		private async Task DisplayEditErrorMessage(AsyncResult<bool> responseResult)
		{
			if (responseResult.Exception is ConflictException)
			{
				await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_EmailAlreadyRegistered);
			}
			else if (responseResult.Exception is InvalidIDException)
			{
				await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_NotAllowedToEdit);
			}
			else
			{
				await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_UpdateUserDetail);
			}
		}

		/// <summary>
		/// Shows Delete and Cancel buttons without animation. The caller stops only on the negative
		/// result.
		/// </summary>
		private async Task<MessageDialogResult> AskDeleteUserAsync()
		{
			MetroDialogSettings metroDialogSettings = new MetroDialogSettings
			{
				AnimateHide = false,
				AnimateShow = false,
				AffirmativeButtonText = Strings.DeleteButtonText,
				NegativeButtonText = Strings.CancelButtonText,
			};
			return await DialogManager.ShowMessageAsync(Strings.UserDirectory_AskDeleteUserInAcquaintanceList, MessageDialogStyle.AffirmativeAndNegative, metroDialogSettings);

		}
		#endregion

		/// <summary>
		/// Loads page one without clearing the search text and without the base activation step
		/// that OnActive adds.
		/// </summary>
		public async Task PrepareList()
		{
			await LoadAcquaintanceMembers();
		}
    }
}
