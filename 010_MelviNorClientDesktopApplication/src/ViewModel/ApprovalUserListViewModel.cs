/*
 * Lists pending user-directory approval requests for the current user, and lets them be
 * authorized, rejected or blocked. The current user's ID, taken from the profile, is sent with
 * every API call. Activation reloads the list on a background task. The collection is created on
 * the dispatcher with collection synchronization enabled, so that background reload can fill it.
 * The reload fetches the count and then the members, and merges them through the repository's user
 * list model. After any successful action the whole list is reloaded; failures show a message
 * dialog instead.
 */
using log4net;
using MelviNor.Client.Desktop.Application.Model;
using MelviNor.Client.Desktop.Application.Model.Data;
using MelviNor.Client.Desktop.Application.Resources;
using MelviNor.Client.RestApiClient;
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Threading;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.Desktop.Application.Model.Repository;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    class ApprovalUserListViewModel : UserDirectoryListSubViewModel
    {
        protected IRepository repository;

        /// <summary>
        /// ID of the signed-in user, captured once in the constructor and passed to every API call.
        /// </summary>
        protected string userID;

        private bool isExecuting;

        /// <summary>
        /// The collection is created through the dispatcher with binding synchronization on a
        /// private lock object. This lets `LoadPendingApprovalRequest` add items from the
        /// thread-pool task started in `OnActive`.
        /// </summary>
        public ApprovalUserListViewModel(IRepository repo)
        {
            repository = repo;
            Title = Strings.UserDirectory_ApprovalListLabel;
            userID = repo.ProfileModel.UserProfile.ID.ToString();
            GetDispatcher().Invoke(() =>
            {
                UserVMList = new ObservableCollection<UserSelectionViewModel>();
                BindingOperations.EnableCollectionSynchronization(UserVMList, new object());
            }, DispatcherPriority.DataBind);
        }

        /// <summary>
        /// Raises a change notification on every assignment, even when the value is unchanged.
        /// </summary>
        public bool IsExecuting
        {
            get
            {
                return isExecuting;
            }
            set
            {
                isExecuting = value;
                OnPropertyChanged(nameof(IsExecuting));
            }
        }

        /// <summary>
        /// Each command is created on first access and cached. The parameter must be a
        /// `UserSelectionViewModel` wrapping a `UserDirectoryMember`; any other parameter is
        /// ignored.
        /// </summary>
        RelayCommand authorizeCommand;
        public ICommand AuthorizeCommand
        {
            get
            {

                return authorizeCommand ?? (authorizeCommand = new RelayCommand(async p =>
                {
                    var selected = p as UserSelectionViewModel;
                    if(selected == null) return;
                    var user = selected.User as UserDirectoryMember;
                    if (user == null) return;
                    var result = await repository.ApiService.AddUserDirectoryMember(user.ToAddMeta(), userID);
                    // A conflict result shows the already-registered message, and any other error
                    // shows the generic add failure. Only success reloads the list, so the
                    // approved user drops out of the pending list.
                    if (result.Exception is ConflictException)
                    {
                        await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_EmailAlreadyRegistered);
                        return;
                    }
                    else if (result.HasError && !(result.Exception is ConflictException))
                    {
                        await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_AddingAcquaintance);
                        return;
                    }
                    await LoadPendingApprovalRequest();
                   
                }));
            }
        }

        RelayCommand rejectCommand;
        public ICommand RejectCommand
        {
            get
            {

                return rejectCommand ?? (rejectCommand = new RelayCommand(async p =>
                {
                    var selected = p as UserSelectionViewModel;
                    if (selected == null) return;
                    var user = selected.User as UserDirectoryMember;
                    if (user == null) return;
                    // Rejection is keyed by the requester's user ID, not by the member entry. Any
                    // error leaves the list as it was.
                    var result = await repository.ApiService.RejectApprovalRequestUserDirectory(user.RequesterUserId.ToString(), userID);
                    if (result.HasError)
                    {
                        await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_UnableToRejectUser);
                        return;
                    }
                    await LoadPendingApprovalRequest();
                }));
            }
        }

        RelayCommand blockCommand;
        public ICommand BlockCommand
        {
            get
            {

                return blockCommand ?? (blockCommand = new RelayCommand(async p =>
                {
                    var selected = p as UserSelectionViewModel;
                    if (selected == null) return;
                    var user = selected.User as UserDirectoryMember;
                    if (user == null) return;
                    // Follows the same conflict and error handling as authorize, but adds the
                    // member to the blocked list.
                    var result = await repository.ApiService.AddBlockedUserDirectoryMember(user.ToAddMeta(), userID);
                    if (result.Exception is ConflictException)
                    {
                        await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_EmailAlreadyRegistered);
                        return;
                    }
                    else if (result.HasError && !(result.Exception is ConflictException))
                    {
                        await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_AddingBlockedUser);
                        return;
                    }
                    await LoadPendingApprovalRequest();

                }));
            }
        }

        /// <summary>
        /// The reload is started and not awaited, so `base.OnActive` runs at once while loading
        /// continues in the background.
        /// </summary>
        public override void OnActive()
        {
            Task.Run(async () =>
            {
                await LoadPendingApprovalRequest();
            });
            base.OnActive();
        }

        /// <summary>
        /// Clears both this view's list and the shared `UserList` before fetching. If no members
        /// come back, the list stays empty and `IsExecuting` is reset here. Otherwise
        /// `AddUsersInList` resets it after adding the users.
        /// </summary>
        private async Task LoadPendingApprovalRequest()
        {
            this.IsExecuting = true;
            ClearUserList();
            repository.UserListModel.UserList.Clear();
            var users = await GetPendingApprovalRequest();
            if (users == null)
            {
                IsExecuting = false;
                return;
            }
            AddUsersInList(users);

        }

        /// <summary>
        /// Resets the count to 0, then fills it from the server before fetching members. A failed
        /// count shows an error but still goes on to load the list.
        /// </summary>
        private async Task<IEnumerable<UserSelectionViewModel>> GetPendingApprovalRequest()
        {
            this.UsersSearchResultCount = 0;
            await GetPendingApprovalRequestCount();
            return await GetPendingApprovalRequestList();
        }

        public async Task GetPendingApprovalRequestCount()
        {
            var request = await PendingApprovalRequest();
            if (request.HasError)
            {
                await TOErrorDialog.ShowError(this.Title, request.Exception);
                return;
            }
            this.UsersSearchResultCount = request.Result;
        }

        private async Task<AsyncResult<int>> PendingApprovalRequest()
        {
            return await repository.ApiService.GetUserDirectoryApprovalRequestCount(userID);
        }

        private void AddUsersInList(IEnumerable<UserSelectionViewModel> users)
        {
            AddToUserList(users);
            IsExecuting = false;
        }

        private async Task<IEnumerable<UserSelectionViewModel>> GetPendingApprovalRequestList()
        {
            var pUserListResult = await repository.ApiService.GetUserDirectoryApprovalRequestMember(userID);
            if (pUserListResult.HasError)
            {
                await DialogManager.ShowMessageAsync(Strings.UserDirectory_Err_GetPendingApprovalRequestUserList);
                return null;
            }
            if (pUserListResult.Result == null)
            {
                return null;
            }

            // The repository merges the fetched members into its list and returns the entries to
            // wrap. A view model is created for each one.
            var UsersData = repository.UserListModel.AddOrUpdateList(pUserListResult.Result.Select(u => UserDirectoryMember.FromMeta(u, false)));
            List<UserSelectionViewModel> users = new List<UserSelectionViewModel>();

            foreach (var item in UsersData)
            {
                var userSelectionVM = new UserSelectionViewModel(item);
                users.Add(userSelectionVM);
            }
            return users;
        }
    }
}
