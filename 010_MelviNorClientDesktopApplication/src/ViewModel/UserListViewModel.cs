/*
 * Loads a paged list of users, optionally filtered by a company and a department, into an
 * observable collection of selection view models. SearchUsers clears the list, asks the API for
 * the total match count and then fetches the first page. LoadMoreUsers fetches the next page,
 * chosen from the number of rows already loaded. Both paths end in AddUsersInList, which
 * recomputes canGetMoreUsers from the stored count and raises the load-finished event, flagged as
 * a first load only for searches.
 */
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
using MelviNor.Client.RestApiClient.MetaData;
using MelviNor.Client.UIFramework;
using MelviNor.Client.UIFramework.Utilities;
using MelviNor.Client.UIFramework.View.Controls.Dialogs;
using MelviNor.Client.Utilities;

namespace MelviNor.Client.Desktop.Application.ViewModel
{
    internal class UserListViewModel : UserListSubViewModel, ISelectable
    {
        /// <summary>
        /// Optional filters passed unchanged to every count request and every page request.
        /// </summary>
        private string companyId;
        private string departmentId;
        protected IRepository repository;
        /// <summary>
        /// Set by AddUsersInList when the reported total exceeds the loaded rows, and cleared at
        /// the start of each search, so paging stays off until the new first page arrives.
        /// </summary>
        protected bool canGetMoreUsers;
        /// <summary>
        /// Used as the page size for every page request and as the divisor that turns the loaded
        /// row count into the next page number.
        /// </summary>
        protected int defaultPageSize = 20;

        public UserListViewModel(IRepository repo, int defaultPageSize, string title, string companyId = null, string departmentId = null)
        {
            this.repository = repo;
            this.defaultPageSize = defaultPageSize;
            this.Title = title;
            this.ShowDeleteOption = false;
            this.ShowOptionForSelectAll = false;
            this.companyId = companyId;
            this.departmentId = departmentId;

            // The collection is created on the dispatcher and registered with a fresh lock object,
            // so WPF bindings accept changes made from the async continuations below.
            this.GetDispatcher().Invoke(() =>
            {
                    this.UserVMList = new ObservableCollection<UserSelectionViewModel>();
                    BindingOperations.EnableCollectionSynchronization(this.UserVMList, new object());
            }, DispatcherPriority.DataBind);
        }

        public async Task SearchUsers(string searchText)
        {
            this.ClearUserList();
            var users = await this.GetUsers(searchText);
            // Null comes from a failed count request, a failed search-token check or a failed page
            // request; the load-finished event is still raised as a first load, but no users are
            // added.
            if (users == null)
            {
                RaiseLoadFinishedEvent(true);
                return;
            }

            this.AddUsersInList(users, true);
        }

        private async Task<IEnumerable<UserSelectionViewModel>> GetUsers(string searchText)
        {
            // The token is taken before any await, and each Check after an await compares against
            // it; a failed check discards the result by returning null.
            var searchState = this.searchState.Create();

            // -1 marks the count as unknown while the request runs.
            this.UsersSearchResultCount = -1;
            this.canGetMoreUsers = false;

            var userCountResult = await this.repository.ApiService.GetUserCount(searchText, companyID: this.companyId, departmentID: this.departmentId);
            if (userCountResult.HasError)
            {
                await TOErrorDialog.ShowError(Title, userCountResult.Exception);
                return null;
            }

            if (!this.searchState.Check(searchState))
            {
                return null;
            }

            // A zero count skips the page request, and the empty list then makes canGetMoreUsers
            // false because 0 > 0 fails.
            if (userCountResult.Result == 0)
            {
                this.UsersSearchResultCount = 0;
                return new List<UserSelectionViewModel>();
            }

            this.UsersSearchResultCount = userCountResult.Result;
            var users = await this.GetUserList(searchText);

            if (!this.searchState.Check(searchState))
            {
                return null;
            }

            return users;
        }

        public bool CanGetMoreUsers() =>
            this.canGetMoreUsers;

        public async Task<bool> LoadMoreUsers(string searchText)
        {
            var users = await this.GetUserList(searchText);
            if (users == null)
            {
                return false;
            }

            this.AddUsersInList(users, false);
            return true;
        }

        private void AddUsersInList(IEnumerable<UserSelectionViewModel> users, bool firstLoad)
        {
            this.AddToUserList(users);
            // Example: a total of 45 with 40 rows loaded gives true; once the third page brings
            // the list to 45 rows, it gives false.
            this.canGetMoreUsers = this.UsersSearchResultCount > this.GetLockedUserVMList().Count();
            RaiseLoadFinishedEvent(firstLoad);
        }

        private async Task<IEnumerable<UserSelectionViewModel>> GetUserList(string searchText)
        {
            // Integer division picks the next page; with a page size of 20, 0 loaded rows gives
            // page 1, 20 gives page 2 and 40 gives page 3.
            int pageId = (this.GetLockedUserVMList().Count() / this.defaultPageSize) + 1;
    
            var getUsersResult = await this.repository.ApiService.GetUsers(searchText, companyID: this.companyId, departmentID: this.departmentId, pageNo: pageId, pageSize: this.defaultPageSize);
            if (getUsersResult.HasError)
            {
                // The await covers only the dispatching of the async lambda, not the dialog
                // itself, so null is returned without waiting for the dialog to close, and
                // LoadMoreUsers then reports false.
                await System.Windows.Application.Current.Dispatcher.BeginInvoke(new Action(async () =>
                {
                    await TOErrorDialog.ShowError(Title,getUsersResult.Exception);
                }));
                return null;
            }

            if (getUsersResult.Result == null)
            {
                return null;
            }

            // Each API record becomes a UserBase and passes through the repository's user list
            // model; the users that model returns, not the raw records, are the ones wrapped in
            // selection view models.
            var list = this.repository.UserListModel.AddOrUpdateList(getUsersResult.Result.Select(u => UserBase.FromMeta(u)));

            var newList = new List<UserSelectionViewModel>();
            foreach (var user in list)
            {
                var userSelectionVM = new UserSelectionViewModel(user);
                newList.Add(userSelectionVM);
            }

            return newList;
        }
    }
}
